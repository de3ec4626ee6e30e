/*
 * Bundles the exception, sender, application and client OS details of one bug report. It renders
 * them as text by joining each part's ToString in that order. ReportVersion is fixed at 3.
 */
using System.Text;
using AlbeLix.Models;

namespace DradeRia.Model.BugReports
{
    public class BugReport
    {
        public BugReport()
        {
        }

        public BugReport(ExceptionInfo ex, Sender sender, AppInfo appInfo, ClientOS clientOs)
        {
            ExceptionInfo = ex;
            Sender = sender;
            AppInfo = appInfo;
            ClientOs = clientOs;
        }

        public Sender Sender { get; set; }
        public AppInfo AppInfo { get; set; }
        public ExceptionInfo ExceptionInfo { get; set; }
        public ClientOS ClientOs { get; set; }
        public int ReportVersion => 3;

        /// <summary>
        /// Every part is dereferenced, so a report built with the empty constructor throws here
        /// until all four parts are set.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine(ExceptionInfo.ToString());
            sb.AppendLine(Sender.ToString());
            sb.AppendLine(AppInfo.ToString());
            sb.AppendLine(ClientOs.ToString());

            return sb.ToString();
        }
    }
}
