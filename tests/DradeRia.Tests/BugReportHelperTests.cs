/*
 * Checks that BugReportHelper.IgnoreBugReport drops a report only when it repeats the report
 * checked just before it, and that killExceptionDuplicates set to false turns this off.
 */
using System;
using DradeRia.Helper;
using DradeRia.Model.BugReports;
using Xunit;

namespace DradeRia.Tests
{
    public class BugReportHelperTests
    {
        private static BugReport Report(string stackTrace) =>
            new BugReport { ExceptionInfo = new ExceptionInfo { Type = "T", StackTrace = stackTrace } };

        [Fact]
        public void DropsOnlyARepeatOfTheReportJustBefore()
        {
            // The same report first passes and then is dropped, so the check keeps state between
            // calls; fresh Guid stack traces keep reports from other tests from counting as the
            // one before.
            string a = Guid.NewGuid().ToString(), b = Guid.NewGuid().ToString();

            Assert.False(BugReportHelper.IgnoreBugReport(Report(a)));
            Assert.True(BugReportHelper.IgnoreBugReport(Report(a)));
            Assert.False(BugReportHelper.IgnoreBugReport(Report(b)));
            // Trace: a passes, a is dropped, b passes, then a passes again, because only the
            // previous report (b) is compared, not all earlier ones.
            Assert.False(BugReportHelper.IgnoreBugReport(Report(a)));
            Assert.False(BugReportHelper.IgnoreBugReport(Report(a), killExceptionDuplicates: false));
        }
    }
}
