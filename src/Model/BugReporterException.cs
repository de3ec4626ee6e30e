/*
 * Plain Exception subclass that gives callers a distinct type to catch, with message-only and
 * message-plus-inner constructors.
 */
using System;

namespace DradeRia.Model
{
    public class BugReporterException : Exception
    {
        public BugReporterException(string message) : base(message)
        {
        }

        public BugReporterException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
