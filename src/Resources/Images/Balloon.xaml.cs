/*
 * Code-behind for an image user control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace DradeRia.Resources.Images
{
	public partial class Balloon : UserControl
    {
        public Balloon()
        {
            InitializeComponent();
        }
    }
}
