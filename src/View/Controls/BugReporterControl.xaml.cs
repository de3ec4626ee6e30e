/*
 * Code-behind for the reporter's main view, adding a bool SizeToContent dependency property that
 * XAML can set or bind.
 */
using System.Windows;
using System.Windows.Controls;
using DradeRia.ViewModel;

namespace DradeRia.View.Controls
{
    public partial class BugReporterControl : UserControl
    {
        public BugReporterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so the default is false and changes run no callback.
        /// </summary>
        public static readonly DependencyProperty SizeToContentProperty =
            DependencyProperty.Register(nameof(SizeToContent), typeof(bool),
                typeof(BugReporterControl));

        public bool SizeToContent
        {
            get => (bool)GetValue(SizeToContentProperty);
            set => SetValue(SizeToContentProperty, value);
        }
    }
}
