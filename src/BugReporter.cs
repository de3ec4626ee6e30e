/*
 * Builds bug reports from an exception plus app, user, log and OS details, shows them in a modal
 * reporter window on the right thread, and posts them as JSON to a server. SetupExceptionHandling
 * attaches an IExceptionHandler to the domain, dispatcher, task-scheduler, WinForms-thread and
 * first-chance exception events; in the startup code shown, that handler calls CreateBugReport and
 * then ShowBugReporterPopup. ShowBugReporterPopup filters reports through BugReportHelper, then
 * shows the window. If showing fails, it sends the report and a second report about that failure
 * silently, then ends the process. SendBugReport is also called by the window's view model when
 * the user submits.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using DradeRia.Helper;
using DradeRia.Interfaces;
using DradeRia.Model;
using DradeRia.Model.BugReports;
using DradeRia.View.Windows;
using AlbeLix.Components.Net;
using AlbeLix.Helper;
using AlbeLix.Models;
using CytaLin.Commons.Interfaces;

namespace DradeRia
{
    public class BugReporter
    {
        /// <summary>
        /// Captures the exception details while the thread's UI culture is en-GB, so the stack
        /// trace text is formatted the same regardless of the user's UI culture; the saved culture
        /// is put back afterwards. log, userMail, userId, language and installationId go unchanged
        /// into Sender and AppInfo.
        /// </summary>
        public static BugReport CreateBugReport(AppInformation appInformation, Exception exception, string log, string userMail, string userId, string language, string? installationId = null)
        {
            #region Ensure StackTrace Format
            CultureInfo bak = Thread.CurrentThread.CurrentUICulture;
            // Only CurrentUICulture is switched; CurrentCulture, which drives number and date
            // formatting, is left as it was.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("en-GB");
            #endregion
            BugReport bugReport = new BugReport
            {
                ExceptionInfo = new ExceptionInfo(exception),
                Sender = new Sender(userMail, userId),
                AppInfo = new AppInfo(appInformation, log, language, installationId),
                ClientOs = WindowsVersionHelper.GetClientOsInfo()
            };
            Thread.CurrentThread.CurrentUICulture = bak;
            return bugReport;
        }

        /// <summary>
        /// Joins the lines with AppendLine, one line terminator after each, and delegates to the
        /// string overload; a null or empty list gives an empty log. Example: ["a", "b"] becomes
        /// "a" + NewLine + "b" + NewLine.
        /// </summary>
        public static BugReport CreateBugReport(AppInformation appInformation, Exception exception, List<String> logs, string userMail, string userId, string language, string? installationId = null)
        {
            StringBuilder sb = new StringBuilder();
            if (logs != null && logs.Count > 0)
            {
                foreach (var logLine in logs)
                {
                    sb.AppendLine(logLine);
                }
            }

            return CreateBugReport(appInformation, exception, sb.ToString(), userMail, userId, language, installationId);
        }

        /// <summary>
        /// Makes a report for a new exception that reuses the same Sender, AppInfo and ClientOs
        /// objects as the old report, so a change to one of those shows on both; it is used to
        /// report a failure of the reporter itself.
        /// </summary>
        private static BugReport UpdateBugReport(BugReport oldBugReport, Exception exception)
        {
            return new BugReport
            {
                ExceptionInfo = new ExceptionInfo(exception),
                Sender = oldBugReport.Sender,
                AppInfo = oldBugReport.AppInfo,
                ClientOs = oldBugReport.ClientOs
            };
        }

        /// <summary>
        /// Sends the bug report to the server
        /// </summary>
        /// <param name="bugReport"></param>
        internal static int SendBugReport(BugReport bugReport)
        {
            // The whole report travels as JSON in a single form field named message, posted as
            // form data by UploadValues.
            string bugReportJson = JsonSerializer.Serialize(bugReport);
            // The BUGREPORTER_URL environment variable can redirect uploads; without it the
            // built-in default endpoint is used.
            string url = Environment.GetEnvironmentVariable("BUGREPORTER_URL") ?? "https://api.bugreports.example/bugreporter/reportJson";
            NameValueCollection myNameValueCollection = new NameValueCollection();

            myNameValueCollection.Add("message", bugReportJson);

            using (WebClientGzip myWebClient = new WebClientGzip())
            {
                // The user-agent header carries the app name, version and promo tag, with a fixed
                // placeholder when PromoTag is null.
                myWebClient.Headers.Add("x-abs-useragent", UserAgentHelper.CreateUserAgentHeaderValue(bugReport.AppInfo.Name,
                    bugReport.AppInfo.VersionNumber, bugReport.AppInfo.PromoTag ?? "nopromotagavailable"));

                byte[] result = myWebClient.UploadValues(url, "POST", myNameValueCollection);
                // The body is decoded as ASCII; any non-ASCII bytes become question marks, which
                // does not affect the checks below.
                var resultsString = Encoding.ASCII.GetString(result);

                // Body text matching common PHP error output means the server script itself
                // failed, so it is thrown as a BugReporterException instead of being mapped to a
                // result code.
                if (resultsString.Contains("Parse error: ") ||
                    resultsString.Contains("Fatal error") ||
                    resultsString.Contains("Warning: include("))
                {
                    throw new BugReporterException("PHP PROBLEM while calling API: " + resultsString);
                }

                // Result codes: -1 when the untrimmed body starts with "blocked" in any case, 0
                // when the trimmed body equals "true" in any case, and 1 for anything else.
                // Example: " TRUE\n" gives 0, "Blocked by filter" gives -1, "false" gives 1.
                if (resultsString.ToLower().StartsWith("blocked"))
                    return -1;
                else
                    return resultsString.ToLower().Trim().Equals("true") ? 0 : 1;
            }
        }

        /// <summary>
        /// Shows and executes the bug reporter window
        /// </summary>
        /// <param name="bugReport"></param>
        /// <param name="logger"></param>
        /// <param name="killExceptionDuplicates"></param>
        /// <param name="showErrorMessage"></param>
        /// <param name="exitAfterBugReport"></param>
        /// <param name="askHowToContinue"></param>
        /// <param name="forceCenterScreen"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public static async Task ShowBugReporterPopup(BugReport bugReport, ICytaLin? logger = null,
            bool killExceptionDuplicates = true, bool showErrorMessage = true, bool exitAfterBugReport = false,
            bool askHowToContinue = true, bool forceCenterScreen = false, string? title = null)
        {
            // Reports that BugReportHelper says to ignore, given killExceptionDuplicates, end here
            // without any window or upload.
            if (BugReportHelper.IgnoreBugReport(bugReport, killExceptionDuplicates))
                return;
            try
            {
                if (Application.Current != null)
                {
                    // WPF windows must be created on their dispatcher's thread, so calls from
                    // other threads are marshalled with BeginInvoke and awaited until the action,
                    // and with it the modal dialog, has finished.
                    if (Application.Current.Dispatcher.CheckAccess())
                    {
                        ShowBugReporterPopupInternal(bugReport, logger, showErrorMessage, exitAfterBugReport,
                        askHowToContinue, forceCenterScreen,  title);

                    }
                    else
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ShowBugReporterPopupInternal(bugReport, logger, showErrorMessage, exitAfterBugReport,
                            askHowToContinue, forceCenterScreen,  title);
                        }));
                    }
                }
                else
                {
                    // Without an Application, the window can still be shown if this thread already
                    // owns a dispatcher and runs in STA, as WPF UI requires; FromThread returns
                    // null for a thread that has no dispatcher.
                    logger?.Info("Application.Current is null in BugReporter");
                    var dispatcher = System.Windows.Threading.Dispatcher.FromThread(Thread.CurrentThread);
                    if (dispatcher != null && dispatcher.Thread != null && dispatcher.Thread.GetApartmentState() == ApartmentState.STA)
                    {
                        ShowBugReporterPopupInternal(bugReport, logger, showErrorMessage, exitAfterBugReport,
                        askHowToContinue, forceCenterScreen, title);
                    }
                    else if(exitAfterBugReport)
                    {
                        // No window can be shown here; the process exits with code 0 only when
                        // exitAfterBugReport asks for it, otherwise the call just returns.
                        Environment.Exit(0);
                    }

                }
            }
            catch (Exception e)
            {
                // When showing the window fails, the original report and a report about this
                // failure are both sent without user interaction, each with a "SILENT: " message
                // prefix. A failure in this path is only logged, and the process then ends with
                // FailFast, unless BugReportHelper filters out the second report, whose early
                // return skips FailFast.
                try
                {
                    logger?.Error("BugReporter threw an exception showing popup", e);
                    // The prefix is written into the caller's own report object.
                    bugReport.ExceptionInfo.Message = "SILENT: " + bugReport.ExceptionInfo.Message;
                    SendBugReport(bugReport);
                    var bugReporterBugReport = UpdateBugReport(bugReport, e);
                    bugReporterBugReport.ExceptionInfo.Message = "SILENT: " + bugReporterBugReport.ExceptionInfo.Message;
                    if (BugReportHelper.IgnoreBugReport(bugReporterBugReport, killExceptionDuplicates))
                        return;
                    SendBugReport(bugReporterBugReport);
                }
                catch (Exception e1)
                {
                    logger?.Error("BugReporter threw an exception sending report after showing popup has failed", e1);
                }

                Environment.FailFast("BugReporter threw an exception sending report after showing popup has failed");

            }
        }

        /// <summary>
        /// Shows the reporter window modally. The calling thread blocks in ShowDialog until the
        /// view model raises Close. Afterwards the process exits with code 0 when
        /// exitAfterBugReport is set.
        /// </summary>
        private static void ShowBugReporterPopupInternal(BugReport bugReport, ICytaLin logger, bool showErrorMessage,
            bool exitAfterBugReport,
            bool askHowToContinue, bool forceCenterScreen, string? title = null)
        {
            // do nothing when in designer; a throwaway element exists only to query design mode.
            if (DesignerProperties.GetIsInDesignMode(new FrameworkElement()))
            {
                return;
            }

            BugReporterWindow window = new BugReporterWindow(logger, bugReport, showErrorMessage, exitAfterBugReport,
                askHowToContinue, title);

            // The window is centred on the main window only when an Application and its main window
            // exist, that window is loaded, is not this window, and centring is not forced.
            // Otherwise the XAML CenterScreen setting applies.
            if (Application.Current?.MainWindow != null && !Application.Current.MainWindow.Equals(window)
                                                       && Application.Current.MainWindow.IsLoaded && !forceCenterScreen)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                window.Owner = Application.Current.MainWindow;
            }

            window.ShowDialog();
            if (exitAfterBugReport)
                Environment.Exit(0);
        }

        /// <summary>
        /// Registers the handler for five exception sources. FirstChanceException fires for every
        /// exception when it is thrown, including ones that are caught later, so its handler sees
        /// far more than unhandled errors. Handlers are only added, so calling this twice makes
        /// each handler run twice per event.
        /// </summary>
        public static void SetupExceptionHandling(Application application, IExceptionHandler handler)
        {
            #region handling for main thread

            AppDomain.CurrentDomain.UnhandledException += handler.CurrentDomain_UnhandledException;
            application.Dispatcher.UnhandledException += handler.Dispatcher_UnhandledException;

            #endregion

            #region handling for other threads

            TaskScheduler.UnobservedTaskException += handler.TaskScheduler_UnobservedTaskException;
            System.Windows.Forms.Application.ThreadException += handler.Application_ThreadException;
            #endregion

            AppDomain.CurrentDomain.FirstChanceException += handler.CurrentDomainOnFirstChanceException;

        }
    }
}
