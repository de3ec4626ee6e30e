using System.Windows;

namespace AlriRen
{
    public partial class App : Application {}
}
