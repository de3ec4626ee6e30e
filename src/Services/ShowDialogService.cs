/*
 * Opens the error details window as a modal dialog for a view model. When a parent was given, the
 * dialog is owned by that window and takes its width. With a null parent it opens unowned at its
 * own size.
 */
using System.Windows;
using DradeRia.Model.BugReports;
using DradeRia.Services.Interfaces;
using DradeRia.View.Windows;

namespace DradeRia.Services
{
    public class ShowDialogService : IShowErrorDialogService
    {
        private readonly Window _parent;

        public ShowDialogService(Window parent)
        {
            _parent = parent;
        }
        public void ShowErrorDialog(string type, string source, string message, string stacktrace)
        {
            var window = new ErrorDialogWindow(type, source, message, stacktrace);
            if (_parent != null)
            {
                window.Owner = _parent;
                window.Width = _parent.Width;
            }
            window.ShowDialog();
        }
    }
}
