/*
 * Modal window that hosts the bug reporter control with a BugReporterViewModel as data context.
 * The view model receives a ShowDialogService parented on this window, so error details open over
 * it. Its Close event closes this window, which lets ShowDialog return in BugReporter.
 */
using System;
using System.Windows;
using DradeRia.Model.BugReports;
using DradeRia.Services;
using DradeRia.ViewModel;
using AlbeLix.Helper;
using CytaLin.Commons.Interfaces;

namespace DradeRia.View.Windows
{
    public partial class BugReporterWindow : Window
    {
        public BugReporterWindow(ICytaLin logger, BugReport bugReport, bool showErrorMessage, bool exitAfterBugReport,
            bool askHowToContinue, string? title = null)
        {
            // This starting size lasts until BugReporterControl raises Loaded. Resize then hands
            // the window and control to WindowHelper.ResizeToContent.
            Width = int.MaxValue;
            Height = int.MaxValue;

            var dataContext =
                new BugReporterViewModel(logger, new ShowDialogService(this))
                {
                    BugReport = bugReport,
                    ShowErrorMessage = showErrorMessage,
                    ExitAfterBugReport = exitAfterBugReport,
                    AskHowToContinue = askHowToContinue,
                };
            dataContext.Close += VmClose;
            DataContext = dataContext;
            // The data context is set before InitializeComponent, so bindings find it as soon as
            // the XAML loads.
            InitializeComponent();
            if (title != null)
                Title = title;
        }

        void VmClose(object sender, EventArgs eventArgs)
        {
            Close();
        }

        private void Resize()
        {
            WindowHelper.ResizeToContent(this, BugReporterControl, true);
        }

        private void BugReporterControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            Resize();
        }
    }
}
