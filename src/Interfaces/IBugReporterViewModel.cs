/*
 * Describes what a bug-reporter window binds to. It offers commands to send the report, send and
 * shut down, show the error, and close afterwards, plus the BugReport model. It also exposes
 * progress, mail and error flags, and Visibility values that decide which buttons and descriptions
 * appear.
 */
using System.Windows;
using System.Windows.Input;
using DradeRia.Model.BugReports;

namespace DradeRia.Interfaces
{
    public interface IBugReporterViewModel
    {
        //Command s
        ICommand SendReportCommand { get; }
        ICommand SendReportAndShutdownCommand { get; }
        ICommand ShowErrorMessageCommand { get; }
        ICommand CloseAfterErrorShownCommand { get; }

        //Model
        BugReport BugReport { get; }

        //View Support
        bool ShowProgressBar { get; }
        string? MailAdress { get; }
        string ApplicationTitle { get; } //Dont set manually
        bool ShowErrorMessage { get; }
        bool ExitAfterBugReport { get; }
        bool ErrorOccuredSendingBug { get; } // Dont set manually

        bool AskHowToContinue { get; }

        //Buttons
        Visibility ShowErrorMessageButtonVisibility { get; }
        Visibility ContinueButtonVisibility { get; }
        Visibility ShutdownButtonVisibility { get; }
        Visibility ContinueDescriptionVisibility { get; }
    }
}
