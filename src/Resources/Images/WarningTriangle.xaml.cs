/*
 * Code-behind for a XAML user control that only loads its markup.
 */
using System.Windows.Controls;

namespace DradeRia.Resources.Images
{
    public partial class WarningTriangle : UserControl
    {
        public WarningTriangle() => InitializeComponent();
    }
}
