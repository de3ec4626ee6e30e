/*
 * Code-behind for the error details view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace DradeRia.View.Controls
{
    public partial class ErrorDialogControl : UserControl
    {
        public ErrorDialogControl()
        {
            InitializeComponent();
        }
    }
}
