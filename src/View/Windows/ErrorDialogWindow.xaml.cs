/*
 * Modal window that shows an exception's type, source, message and stack trace through an
 * ErrorDialogViewModel, and closes when the view model raises Close.
 */
using System;
using System.Windows;
using DradeRia.ViewModel;

namespace DradeRia.View.Windows
{
    public partial class ErrorDialogWindow : Window
    {
        public ErrorDialogWindow(string type, string source, string message, string stacktrace)
        {
            var dataContext = new ErrorDialogViewModel(type, source, message, stacktrace);
            dataContext.Close += Close;
            DataContext = dataContext;
            InitializeComponent();
        }

        /// <summary>
        /// Handler for the view model's Close event; it calls the parameterless Window.Close
        /// overload, not itself.
        /// </summary>
        void Close(object sender, EventArgs eventArgs)
        {
            Close();
        }
    }
}
