/*
 * Tests BugReporter.CreateBugReport and the ExceptionInfo helpers. A report is built from an
 * exception, app information, log lines and sender details, and then its inner exception chain is
 * walked for message, type, stack trace and equality. Thrown and CreateReport are internal so that
 * SendBugReportTests can build the same report.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using AlbeLix.Models;
using DradeRia.Model.BugReports;
using Xunit;

namespace DradeRia.Tests
{
    public class BugReportTests
    {
        /// <summary>
        /// Throwing and catching gives the exception a stack trace, which an exception that is only
        /// constructed lacks.
        /// </summary>
        internal static Exception Thrown(Exception ex)
        {
            try { throw ex; }
            catch (Exception caught) { return caught; }
        }

        /// <summary>
        /// AppId is passed as the int 7 and is expected back as the string "7".
        /// </summary>
        internal static BugReport CreateReport(Exception ex) =>
            BugReporter.CreateBugReport(new AppInformation { AppName = "Notes", AppId = 7, VersionString = "1.2", Year = 2026 },
                ex, new List<string> { "first", "second" }, "user@example.com", "u1", "de");

        [Fact]
        public void CreateBugReport_JoinsLogLines_KeepsInnerChain_RestoresUiCulture()
        {
            // The UI culture is set to de-DE before the call and checked after it, so a
            // CreateBugReport that changes the culture and leaves it changed fails; finally puts
            // back the runner's culture either way.
            var before = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
            try
            {
                var report = CreateReport(Thrown(new InvalidOperationException("outer", new ArgumentException("inner"))));

                Assert.Equal("de-DE", Thread.CurrentThread.CurrentUICulture.Name);
                // Each log line is followed by a newline, the last one included.
                Assert.Equal("first" + Environment.NewLine + "second" + Environment.NewLine, report.AppInfo.Log);
                Assert.Equal("7", report.AppInfo.AppId);
                Assert.Equal("System.InvalidOperationException", report.ExceptionInfo.Type);
                Assert.Equal("inner", report.ExceptionInfo.InnerExceptionInfo!.Message);
                // The ArgumentException has no inner exception of its own, so the copied chain
                // stops after one level.
                Assert.Null(report.ExceptionInfo.InnerExceptionInfo.InnerExceptionInfo);
                Assert.Equal("user@example.com", report.Sender.EmailAddress);
                Assert.NotNull(report.ClientOs);
                var text = report.ToString();
                Assert.Contains("Application:Notes", text);
                Assert.Contains("Message: inner", text);

                // A null log list is expected to give an empty Log instead of throwing.
                var noLog = BugReporter.CreateBugReport(new AppInformation(), new Exception("x"), (List<string>)null!, "", "", "de");
                Assert.Equal("", noLog.AppInfo.Log);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
            }
        }

        /// <summary>
        /// Three levels, with an empty message and stack trace in the middle and an empty type at
        /// the bottom, so that each helper must skip empty values.
        /// </summary>
        private static ExceptionInfo Chain() => new ExceptionInfo
        {
            Type = "Outer", Message = "outer", Source = "s", StackTrace = "at Outer",
            InnerExceptionInfo = new ExceptionInfo
            {
                Type = "Middle", Message = "", Source = "s", StackTrace = "",
                InnerExceptionInfo = new ExceptionInfo { Type = "", Message = "innermost", Source = "s", StackTrace = "at Inner" }
            }
        };

        [Fact]
        public void InnermostMessageAndType_SkipEmptyOnes()
        {
            Assert.Equal("innermost", Chain().GetInnerExceptionMessage());
            // The innermost type is empty, so the type falls back one level to "Middle".
            Assert.Equal("Middle", Chain().GetInnerExceptionType());
        }

        [Fact]
        public void CompleteStackTrace_PutsInnermostFirst_AndSkipsEmptyTraces()
        {
            // Traces run from innermost to outermost, the middle's empty trace leaves no blank
            // line, and no newline follows the last.
            Assert.Equal("at Inner" + Environment.NewLine + "at Outer", Chain().GetCompleteStackTrace());
        }

        [Fact]
        public void Equality_ComparesOneLevelOnly()
        {
            var other = Chain();
            other.InnerExceptionInfo = null;

            // Dropping the whole inner chain still leaves the two equal with the same hash, so
            // Equals and GetHashCode look only at the top level; changing Message then breaks
            // equality.
            Assert.Equal(Chain(), other);
            Assert.Equal(Chain().GetHashCode(), other.GetHashCode());
            other.Message = "changed";
            Assert.NotEqual(Chain(), other);
        }
    }
}
