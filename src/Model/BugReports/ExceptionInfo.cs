/*
 * Captures an exception and its chain of inner exceptions as plain strings so the chain can be
 * stored, compared and printed. The constructor recurses down InnerException, building a linked
 * list through InnerExceptionInfo. The helper methods walk that list to find the innermost message
 * or type, or to join all the stack traces. Equality and hashing look only at this level's type,
 * message, source and stack trace.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace DradeRia.Model.BugReports
{
    public class ExceptionInfo : IEquatable<ExceptionInfo>
    {
        public ExceptionInfo() //for serialization only
        {
        }

        public ExceptionInfo(Exception ex)
        {
            Message = ex.Message;
            Source = ex.Source!;
            try
            {
                // Demystify rewrites the stack trace into a more readable form; if it throws, the
                // raw trace is kept instead.
                StackTrace = ex.Demystify().StackTrace;
            } catch (Exception)
            {
                StackTrace = ex.StackTrace!;
            }

            Type = ex.GetType().ToString();

            if (ex.InnerException != null) InnerExceptionInfo = new ExceptionInfo(ex.InnerException);
        }

        public string Type { get; set; }
        public string Message { get; set; }
        public string Source { get; set; }
        public string StackTrace { get; set; }
        public ExceptionInfo? InnerExceptionInfo { get; set; }

        public override string ToString()
        {
            var report = new StringBuilder();
            report.AppendLine("Type: " + Type + Environment.NewLine);
            report.AppendLine("Message: " + Message + Environment.NewLine);
            report.AppendLine("Source: " + Source + Environment.NewLine);
            report.AppendLine("StackTrace: " + StackTrace);

            if (InnerExceptionInfo != null) report.AppendLine(InnerExceptionInfo.ToString());

            return report.ToString();
        }

        /// <summary>
        /// Walks to the deepest inner exception and returns the last non-empty message found on the
        /// way. For example, outer "A", inner "" and innermost "C" give "C". With no inner
        /// exceptions it returns this Message.
        /// </summary>
        public string GetInnerExceptionMessage()
        {
            var message = Message;
            var outerException = this;
            while (outerException.InnerExceptionInfo != null)
            {
                outerException = outerException.InnerExceptionInfo;
                if (!string.IsNullOrEmpty(outerException.Message))
                    message = outerException.Message;
            }

            return message;
        }

        /// <summary>
        /// Same walk as GetInnerExceptionMessage, applied to Type.
        /// </summary>
        public string GetInnerExceptionType()
        {
            var type = Type;
            var outerException = this;
            while (outerException.InnerExceptionInfo != null)
            {
                outerException = outerException.InnerExceptionInfo;
                if (!string.IsNullOrEmpty(outerException.Type))
                    type = outerException.Type;
            }

            return type;
        }


        public string GetCompleteStackTrace()
        {
            var stackTrace = new StringBuilder();

            var outerException = this;
            stackTrace.Append(StackTrace);

            while (outerException.InnerExceptionInfo != null)
            {
                outerException = outerException.InnerExceptionInfo;
                if (!string.IsNullOrEmpty(outerException.StackTrace))
                    stackTrace.Insert(0, outerException.StackTrace + Environment.NewLine);
            }

            return stackTrace.ToString().Trim();
        }

        public override bool Equals(object? obj)
        {
            if (!(obj is ExceptionInfo)) return false;
            return Equals((ExceptionInfo) obj);
        }

        public bool Equals(ExceptionInfo? other)
        {
            if (other == null) return false;
            // InnerExceptionInfo is not compared, so two chains that differ only below this level
            // count as equal.
            return Type.Equals(other.Type) &&
                   Message.Equals(other.Message) &&
                   Source.Equals(other.Source) &&
                   StackTrace.Equals(other.StackTrace);
        }


        public override int GetHashCode()
        {
            // Uses the FNV offset basis and prime, multiplying and then XOR-ing in each non-null
            // field in the same order Equals compares them.
            var hash = unchecked((int) 2166136261);
            if (Type is not null)
                hash = hash * 16777619 ^ Type.GetHashCode();
            if (Message is not null)
                hash = hash * 16777619 ^ Message.GetHashCode();
            if (Source is not null)
                hash = hash * 16777619 ^ Source.GetHashCode();
            if (StackTrace is not null)
                hash = hash * 16777619 ^ StackTrace.GetHashCode();

            return hash;
        }
    }
}
