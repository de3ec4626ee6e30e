// Stand-in for the maker's PritaNix library, which no registry serves: the loading icon that
// WaitingControl shows. Its art is missing, so it is a blank placeholder.
using System.Windows.Controls;

namespace PritaNix.Resources.Images.xaml
{
    public class LoadingIcon : UserControl
    {
    }
}
