using System;
using System.Globalization;
using System.Windows;
using DradeRia;
using DradeRia.Model;
using AlbeLix.Models;

namespace AlriRen
{
    public partial class App : Application
    {
        /// <summary>
        /// Subscribes the bug reporter to every unhandled error, then raises one example error on
        /// the dispatcher, so that the bug reporter opens; closing it, the last window, ends the
        /// application.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var appInformation = new AppInformation
            {
                AppName = "AlriRen",
                VersionString = typeof(App).Assembly.GetName().Version.ToString()
            };
            BugReporter.SetupExceptionHandling(this, new DefaultExceptionHandler(ex =>
            {
                _ = BugReporter.ShowBugReporterPopup(BugReporter.CreateBugReport(appInformation, ex, "", "", "",
                    CultureInfo.CurrentUICulture.Name));
                return true;
            }));
            Dispatcher.BeginInvoke(new Action(() => throw new InvalidOperationException("Example error")));
        }
    }
}
