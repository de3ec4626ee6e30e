/*
 * Tests BugReporter.SendBugReport over real HTTP against an HttpListener on a free loopback port,
 * named through the BUGREPORTER_URL environment variable. Each send runs the server side on a task
 * that takes one request, keeps its form fields and the x-abs-useragent header, and answers with a
 * given text. The test then checks the number that SendBugReport made of that text.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using DradeRia.Model;
using DradeRia.Model.BugReports;
using Xunit;

namespace DradeRia.Tests
{
    /// <summary>
    /// Sends through the library to a listener on 127.0.0.1 that BUGREPORTER_URL points at.
    /// </summary>
    public class SendBugReportTests : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Built with the BugReportTests helper so that the report carries a real stack trace.
        /// </summary>
        private readonly BugReport _report = BugReportTests.CreateReport(BugReportTests.Thrown(new InvalidOperationException("boom")));
        private NameValueCollection _form;
        private string _userAgent;

        public SendBugReportTests()
        {
            int port = FreePort();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            // The variable is process-wide, so Dispose clears it again after each test.
            Environment.SetEnvironmentVariable("BUGREPORTER_URL", $"http://127.0.0.1:{port}/bugreporter/reportJson");
        }

        public void Dispose()
        {
            _listener.Close();
            Environment.SetEnvironmentVariable("BUGREPORTER_URL", null);
        }

        /// <summary>
        /// Binding to port 0 makes the system choose an unused port; the probe is stopped so that
        /// the port is free for the listener or, in the refusal test, left with nobody listening.
        /// </summary>
        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private int SendAnswering(string answer)
        {
            // The server task starts before the send, and GetContext blocks until the request
            // arrives.
            var served = Task.Run(() =>
            {
                HttpListenerContext context = _listener.GetContext();
                using (var reader = new StreamReader(context.Request.InputStream))
                    _form = HttpUtility.ParseQueryString(reader.ReadToEnd());
                _userAgent = context.Request.Headers["x-abs-useragent"];
                byte[] bytes = Encoding.ASCII.GetBytes(answer);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            });
            try
            {
                return BugReporter.SendBugReport(_report);
            }
            finally
            {
                // The wait runs even when the send throws; it ensures _form and _userAgent are
                // filled before the asserts and fails the test if no request arrived within 10
                // seconds.
                Assert.True(served.Wait(10000));
            }
        }

        [Fact]
        public void SendsTheReportAsJsonInFieldMessage_WithTheUserAgentHeader()
        {
            Assert.Equal(0, SendAnswering("true"));
            // The field "message" must hold exactly the System.Text.Json serialization of the
            // report.
            Assert.Equal(JsonSerializer.Serialize(_report), _form["message"]);
            Assert.Contains("Notes", _userAgent);
        }

        [Fact]
        public void ReadsTheAnswer()
        {
            // For these answers: " TRUE " gives 0, so the answer is trimmed and read without
            // regard to case; the "blocked" text gives -1; "false" gives 1; an error page throws
            // BugReporterException.
            Assert.Equal(0, SendAnswering(" TRUE "));
            Assert.Equal(-1, SendAnswering("blocked: too many reports"));
            Assert.Equal(1, SendAnswering("false"));
            Assert.Throws<BugReporterException>(() => SendAnswering("<b>Fatal error</b>: in api.php"));
        }

        [Fact]
        public void RefusedConnectionPropagates()
        {
            // No listener is on a freshly freed port, so the connection is refused, and the
            // WebException is expected to come out unwrapped.
            Environment.SetEnvironmentVariable("BUGREPORTER_URL", $"http://127.0.0.1:{FreePort()}/bugreporter/reportJson");
            Assert.Throws<WebException>(() => BugReporter.SendBugReport(_report));
        }
    }
}
