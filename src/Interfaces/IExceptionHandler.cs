/*
 * Groups handler methods whose signatures match the WPF dispatcher, AppDomain unhandled and
 * first-chance, thread and TaskScheduler unobserved-task exception events, so one object can be
 * attached to all of them.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace DradeRia.Interfaces
{
    public interface IExceptionHandler
    {
        void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e);
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e);
        void Application_ThreadException(object sender, ThreadExceptionEventArgs e);
        void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e);
        void CurrentDomainOnFirstChanceException(object? sender, FirstChanceExceptionEventArgs e);
    }
}
