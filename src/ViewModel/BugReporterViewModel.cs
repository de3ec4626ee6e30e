/*
 * Drives the bug reporter window. It holds the report and the editable contact address, and
 * derives button visibility from the ShowErrorMessage, ExitAfterBugReport and AskHowToContinue
 * flags. Sending runs BugReporter.SendBugReport on a background task. The result is handled back
 * on the caller's synchronization context: a failure sets an error flag, a success shuts the
 * application down or raises Close for the window. Error details open through the injected dialog
 * service. The window sets the report and flags once, in an object initializer, before binding.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using DradeRia.Interfaces;
using DradeRia.Model.BugReports;
using DradeRia.Services.Interfaces;
using AlbeLix.Commands;
using AlbeLix.Helper;
using AlbeLix.Models;
using AlbeLix.ViewModels;
using CytaLin.Commons.Interfaces;

namespace DradeRia.ViewModel
{
    public class BugReporterViewModel : BaseViewModel, IBugReporterViewModel
    {
        private bool _showProgressBar;
        internal ICytaLin Logger;
        private string _mailAdress;
        private BugReport _bugReport;
        private string _applicationTitle;
        private bool _showErrorMessage;
        private bool _exitAfterBugReport;
        private bool _askHowToContinue;
        private bool _errorOccuredSendingBug;

        /// <summary>
        /// Null only with the parameterless constructor; then the show-error button stays collapsed
        /// and ShowError does nothing.
        /// </summary>
        private readonly IShowErrorDialogService? _errorDialogService;

        /// <summary>
        /// Raised to ask the hosting window to close; the window subscribes to it.
        /// </summary>
        public EventHandler Close { get; set; }
        public ICommand SendReportCommand { get; private set; }
        public ICommand SendReportAndShutdownCommand { get; private set; }
        public ICommand ShowErrorMessageCommand { get; private set; }
        public ICommand CloseAfterErrorShownCommand { get; private set; }

        /// <summary>
        /// the thrown Exception with all variables set
        /// </summary>
        public BugReport BugReport
        {
            get => _bugReport;
            // Assigning a report copies its sender address into MailAdress and builds
            // ApplicationTitle from name, year and version; the year is skipped when empty or "0".
            // Example: Name "X", Year "0", VersionNumber "V" gives "X V". With an empty name the
            // title keeps its earlier value. No change notification is raised for BugReport
            // itself.
            internal set
            {
                _bugReport = value;
                MailAdress = _bugReport?.Sender?.EmailAddress;
                if(!string.IsNullOrEmpty(BugReport?.AppInfo?.Name))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(BugReport.AppInfo.Name);
                    if(!string.IsNullOrEmpty(BugReport?.AppInfo?.Year) && BugReport?.AppInfo?.Year != "0")
                    {
                        sb.Append(" " + BugReport.AppInfo.Year);
                    }
                    if(!string.IsNullOrEmpty(BugReport?.AppInfo?.VersionNumber))
                    {
                        sb.Append(" " + BugReport.AppInfo.VersionNumber);
                    }

                    ApplicationTitle = sb.ToString();
                }
            }
        }

        /// <summary>
        /// determines if the progressbar is displayed, the sending of the bug will be done in background
        /// </summary>
        public bool ShowProgressBar
        {
            get => _showProgressBar;
            internal set
            {
                _showProgressBar = value;
                InvokePropertyChanged();
            }
        }

        /// <summary>
        /// the mail address of the user;
        /// defaults to the address of the sender of the bug report
        /// </summary>
        public string MailAdress
        {
            get => _mailAdress;
            // The user may edit this address; SendReport writes it back into the report's Sender
            // before uploading.
            set
            {
                _mailAdress = value;
                InvokePropertyChanged();
            }
        }
        /// <summary>
        /// contains the application name, the version and maybe the year
        /// </summary>
        public string ApplicationTitle
        {
            get => _applicationTitle;
            private set
            {
                _applicationTitle = value;
                InvokePropertyChanged();
            }
        }
        /// <summary>
        /// determines if the error message behind the exception can be shown;
        /// defaults to false;
        /// </summary>
        public bool ShowErrorMessage
        {
            get => _showErrorMessage;
            set
            {
                _showErrorMessage = value;
                InvokePropertyChanged();
                // The show-error button's visibility depends on this flag, so its binding is
                // refreshed too.
                InvokePropertyChanged(nameof(ShowErrorMessageButtonVisibility));
            }
        }

        public bool ExitAfterBugReport
        {
            get => _exitAfterBugReport;
            set
            {
                _exitAfterBugReport = value;
                InvokePropertyChanged();
                // The three visibilities read both ExitAfterBugReport and AskHowToContinue, so
                // each of the two setters refreshes all three.
                InvokePropertyChanged(nameof(ContinueButtonVisibility));
                InvokePropertyChanged(nameof(ShutdownButtonVisibility));
                InvokePropertyChanged(nameof(ContinueDescriptionVisibility));
            }
        }

        public bool AskHowToContinue
        {
            get => _askHowToContinue;
            set
            {
                _askHowToContinue = value;
                InvokePropertyChanged();
                InvokePropertyChanged(nameof(ContinueButtonVisibility));
                InvokePropertyChanged(nameof(ShutdownButtonVisibility));
                InvokePropertyChanged(nameof(ContinueDescriptionVisibility));
            }
        }
        
        public Visibility ShowErrorMessageButtonVisibility
        {
            get
            {
                // Collapsed unless the flag is set, a report exists and a dialog service was
                // injected.
                if (!ShowErrorMessage || BugReport == null || _errorDialogService == null)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// With ExitAfterBugReport set, only the shutdown button shows. Otherwise continue always
        /// shows, and AskHowToContinue adds the shutdown button and the continue description.
        /// Example: Exit false, Ask false gives continue only; Exit false, Ask true gives continue,
        /// shutdown and description.
        /// </summary>
        public Visibility ContinueButtonVisibility
        {
            get
            {
                if (ExitAfterBugReport)
                    return Visibility.Collapsed;

                return  Visibility.Visible;
            }
        }

        public Visibility ShutdownButtonVisibility
        {
            get
            {
                if (ExitAfterBugReport || AskHowToContinue)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        public Visibility ContinueDescriptionVisibility
        {
            get
            {
                if (ExitAfterBugReport || !AskHowToContinue)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Set to true after a failed or rejected send; nothing here sets it back to false.
        /// </summary>
        public bool ErrorOccuredSendingBug
        {
            get => _errorOccuredSendingBug;
            private set
            {
                _errorOccuredSendingBug = value;
                InvokePropertyChanged();
            }
        }

        /// <summary>
        /// Leaves the commands null, with no logger and no dialog service.
        /// </summary>
        public BugReporterViewModel()
        {
        }

        public BugReporterViewModel(ICytaLin? logger, IShowErrorDialogService errorDialogService)
        {
            Logger = logger;
            _errorDialogService = errorDialogService;
            InitCommands();
        }

        /// <summary>
        /// Both send commands can run only while a report is set.
        /// </summary>
        private void InitCommands()
        {
            SendReportCommand = new RelayCommand(SendReport, CanSendReport);
            SendReportAndShutdownCommand = new RelayCommand(SendReportAndCloseApp, CanSendReport);
            ShowErrorMessageCommand = new RelayCommand(ShowError);
            CloseAfterErrorShownCommand = new RelayCommand(CloseAfterError);

        }

        /// <summary>
        /// Shuts the application down with exit code -1 when ExitAfterBugReport is set, then raises
        /// Close for the window.
        /// </summary>
        private void CloseAfterError(object o)
        {
            if (ExitAfterBugReport) 
                Application.Current?.Shutdown(-1);

            Close?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Shows the inner exception's type and message with the complete stack trace. Nothing
        /// happens when there is no report or no exception info.
        /// </summary>
        private void ShowError(object o)
        {
            ExceptionInfo info = BugReport?.ExceptionInfo;
            if (info != null)
                _errorDialogService?.ShowErrorDialog(
                                info.GetInnerExceptionType(), info.Source,
                                info.GetInnerExceptionMessage(), info.GetCompleteStackTrace());
        }

        private bool CanSendReport(object obj)
        {
            return BugReport != null;
        }

        /// <summary>
        /// The plain send command closes the app after a successful send only when
        /// ExitAfterBugReport is set; the shutdown variant always does.
        /// </summary>
        private void SendReport(object o)
        {
            SendReport( ExitAfterBugReport);

        }

        private void SendReportAndCloseApp(object o)
        {
            SendReport(true);
        }

        private void SendReport(bool closeApp)
        {
            // Starts as a failure value; only a server answer of "true" sets it to 0.
            int result = -1;
            ShowProgressBar = true;
            // The edited address is written into the report before the background send serializes
            // it.
            BugReport.Sender.EmailAddress = MailAdress;
            // The upload runs off the calling thread, so the window stays responsive while the
            // progress bar shows.
            System.Threading.Tasks.Task.Factory.StartNew(
                () =>
                {
                    result = BugReporter.SendBugReport(BugReport);
                })
                .ContinueWith((t) =>
                {
                    // This continuation runs on the synchronization context captured when
                    // SendReport was called, so it can update bound properties and Application.
                    // Any non-zero result counts as failure, both -1 for a blocked report and 1
                    // for other answers. Only a thrown exception is logged.
                    ShowProgressBar = false;
                    if (t.IsFaulted || result != 0)
                    {
                        if (t.Exception != null && t.Exception.InnerException != null)
                        {
                            Logger?.Error(t.Exception.InnerException);
                        }
                        ErrorOccuredSendingBug = true;
                    }
                    else
                    {
                        // A successful send either ends the application with exit code -1 or just
                        // closes the window.
                        if (closeApp)
                        {
                            Application.Current?.Shutdown(-1);
                        }
                        else
                        {
                            Close?.Invoke(this, new EventArgs());
                        }
                    }
                }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
