/*
 * Code-behind for a waiting indicator view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace DradeRia.View.Controls
{
    public partial class WaitingControl : UserControl
    {
        public WaitingControl()
        {
            InitializeComponent();
        }
    }
}
