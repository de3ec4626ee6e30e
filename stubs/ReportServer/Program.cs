// Stand-in for the report server that BugReporter.SendBugReport posts to, which can't be had: a
// console program listening on 127.0.0.1 at the port given as its argument (8765 without one).
// For a POST to /bugreporter/reportJson it reads the JSON report from form field "message",
// prints one line for it and answers "true", or "false" for a body that holds no report; the
// answer is gzipped when the request accepts gzip.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

namespace ReportServer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"Listening on http://127.0.0.1:{port}/bugreporter/reportJson");

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                if (request.HttpMethod != "POST" || request.Url!.AbsolutePath != "/bugreporter/reportJson")
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    continue;
                }

                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                Answer(context, Report(HttpUtility.ParseQueryString(body)["message"]) ? "true" : "false");
            }
        }

        /// <summary>
        /// Prints application, version, sender's address, exception type and message of the
        /// report; false when the text is no report.
        /// </summary>
        private static bool Report(string? json)
        {
            try
            {
                using JsonDocument report = JsonDocument.Parse(json ?? "");
                JsonElement app = report.RootElement.GetProperty("AppInfo");
                JsonElement exception = report.RootElement.GetProperty("ExceptionInfo");
                Console.WriteLine($"{app.GetProperty("Name")} {app.GetProperty("VersionNumber")} " +
                                  $"from {report.RootElement.GetProperty("Sender").GetProperty("EmailAddress")}: " +
                                  $"{exception.GetProperty("Type")}: {exception.GetProperty("Message")}");
                return true;
            }
            catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException)
            {
                return false;
            }
        }

        private static void Answer(HttpListenerContext context, string answer)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(answer);
            if ((context.Request.Headers["Accept-Encoding"] ?? "").Contains("gzip"))
            {
                var compressed = new MemoryStream();
                using (var gzip = new GZipStream(compressed, CompressionLevel.Optimal))
                    gzip.Write(bytes, 0, bytes.Length);
                bytes = compressed.ToArray();
                context.Response.AddHeader("Content-Encoding", "gzip");
            }

            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
