/*
 * Passes each exception to a single delegate supplied at construction and ignores its bool result.
 * Dispatcher exceptions are marked handled, and AppDomain unhandled ones are run on the WPF
 * application's dispatcher thread. Unobserved task exceptions are marked observed and their inner
 * exceptions are passed one by one. First-chance exceptions only go to the optional logger.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using DradeRia.Interfaces;
using CytaLin.Commons.Interfaces;

namespace DradeRia.Model
{
    public class DefaultExceptionHandler : IExceptionHandler
    {
        private readonly Func<Exception, bool> _action;
        public ICytaLin Logger { get; set; }

        public DefaultExceptionHandler(Func<Exception, bool> action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action), "No ShowBugReporter delegate provided");
            _action = action;
        }

        public void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            _action.Invoke(e.Exception);
        }

        public void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var ex = (Exception) e.ExceptionObject;
            // Dispatcher.Invoke blocks the faulting thread until the delegate returns; this needs
            // Application.Current to be non-null.
            Application.Current.Dispatcher.Invoke(() => { _ = _action.Invoke(ex); });
        }

        public void CurrentDomainOnFirstChanceException(object? sender, FirstChanceExceptionEventArgs e)
        {
            Logger?.Debug(e.Exception);
        }

        public void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            _action.Invoke(e.Exception);
        }

        public void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            e.SetObserved();
            // Each direct inner exception of the AggregateException goes to the delegate, and
            // returning true marks all of them handled so Handle does not rethrow.
            e.Exception.Handle(ex =>
            {
                _action.Invoke(ex);
                return true;
            });
        }
    }
}
