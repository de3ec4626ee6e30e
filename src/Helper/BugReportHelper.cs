/*
 * Decides whether a bug report should be suppressed. A report whose stack trace equals the
 * previous report's is dropped as a duplicate; otherwise its exception is checked against a static
 * list of type and stack-trace-fragment pairs. The last report seen is kept in static state across
 * calls.
 */
using System.Collections.Generic;
using DradeRia.Model.BugReports;

namespace DradeRia.Helper
{
    internal class BugReportHelper
    {
        private static readonly List<KeyValuePair<string, string>> GlobalIgnoredExceptionsList = new();
        private const string IgnoreCodekingStacktracePart = "XDMessaging";
        private static ExceptionInfo? _lastException;

        public static bool IgnoreBugReport(BugReport report, bool killExceptionDuplicates = true)
        {
            if (killExceptionDuplicates)
                if (_lastException != null && _lastException.StackTrace == report.ExceptionInfo.StackTrace)
                    return true;

            // This is stored before the global check, so even a globally ignored exception becomes
            // the reference for the next duplicate test.
            _lastException = report.ExceptionInfo;

            return ShouldExceptionBeIgnoredGlobally(report.ExceptionInfo);
        }

        public static bool ShouldExceptionBeIgnoredGlobally(ExceptionInfo ex)
        {
            // Key must equal the full type name exactly, and Value is a substring the stack trace
            // must contain.
            foreach (var ignoreEx in GlobalIgnoredExceptionsList)
                if (ex.Type == ignoreEx.Key && !string.IsNullOrEmpty(ex.StackTrace))
                    if (ex.StackTrace.Contains(ignoreEx.Value))
                        return true;

            return false;
        }
    }
}
