/*
 * Tests DefaultExceptionHandler by calling its event handlers directly with constructed event args
 * rather than raising real events. The handler routes exceptions to a delegate that records them
 * in _routed. Its logger records Debug calls, and its Info and Error throw, so any use of them
 * fails the test.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using CytaLin.Commons.Interfaces;
using DradeRia.Model;
using Xunit;

namespace DradeRia.Tests
{
    public class DefaultExceptionHandlerTests
    {
        private class DebugLogger : ICytaLin
        {
            public readonly List<Exception> Debugged = new List<Exception>();
            public void Debug(Exception exception) => Debugged.Add(exception);
            public void Info(string message) => throw new InvalidOperationException(message);
            public void Error(string message, Exception exception) => throw new InvalidOperationException(message);
            public void Error(Exception exception) => throw new InvalidOperationException();
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so _routed and the logger start empty every
        /// time.
        /// </summary>
        private readonly List<Exception> _routed = new List<Exception>();
        private readonly DebugLogger _logger = new DebugLogger();
        private readonly DefaultExceptionHandler _handler;

        public DefaultExceptionHandlerTests()
        {
            _handler = new DefaultExceptionHandler(ex => { _routed.Add(ex); return true; }) { Logger = _logger };
        }

        [Fact]
        public void UnobservedTaskException_RoutesEachInnerException_AndMarksItObserved()
        {
            Exception a = new InvalidOperationException("a"), b = new ArgumentException("b");
            // The aggregate holds two exceptions, and the test expects each inner one to be routed
            // in order, never the aggregate itself.
            var args = new UnobservedTaskExceptionEventArgs(new AggregateException(a, b));

            _handler.TaskScheduler_UnobservedTaskException(null!, args);

            Assert.Equal(new[] { a, b }, _routed);
            // Marking the exception observed lets the task scheduler treat it as handled instead
            // of escalating it.
            Assert.True(args.Observed);
        }

        [Fact]
        public void ThreadException_ReachesTheDelegate()
        {
            var ex = new InvalidOperationException("thread");
            _handler.Application_ThreadException(null!, new ThreadExceptionEventArgs(ex));
            Assert.Equal(new[] { ex }, _routed);
        }

        [Fact]
        public void FirstChanceException_GoesOnlyToTheLoggersDebug()
        {
            var ex = new InvalidOperationException("caught later");
            // First-chance events fire for every throw, including ones caught later, so they are
            // expected only at the logger's Debug level and must not reach the delegate.
            _handler.CurrentDomainOnFirstChanceException(null, new FirstChanceExceptionEventArgs(ex));
            Assert.Equal(new[] { ex }, _logger.Debugged);
            Assert.Empty(_routed);
        }
    }
}
