/*
 * Holds the four exception texts shown in the error details window, and a close command that
 * raises Close for the window to act on.
 */
using System;
using AlbeLix.Commands;
using AlbeLix.ViewModels;

namespace DradeRia.ViewModel
{
    public class ErrorDialogViewModel : BaseViewModel
    {
        /// <summary>
        /// Created on the first read of CloseCommand and reused afterwards.
        /// </summary>
        private RelayCommand _closeCommand;
        public EventHandler Close { get; set; }

        public ErrorDialogViewModel(string type, string source, string message, string stacktrace)
        {
            Type = type;
            Source = source;
            Message = message;
            Stacktrace = stacktrace;
        }

        /// <summary>
        /// Set once in the constructor without change notification, so bindings read them only when
        /// the view loads.
        /// </summary>
        public string Type { get; private set; }
        public string Source { get; private set; }
        public string Message { get; private set; }
        public string Stacktrace { get; private set; }

        public RelayCommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new RelayCommand(o =>
                {
                    Close?.Invoke(this, new EventArgs());
                }));
            }
        }
    }
}
