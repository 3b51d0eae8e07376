using System;
using System.Windows.Threading;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// Provide abstract interface for classes providing the BeginInvoke method.
    /// </summary>
    public interface IBeginInvoke
    {
        /// <summary>
        /// Gets whether the caller must call Invoke when calling an
        /// instance method of a control.
        /// </summary>
        bool InvokeRequired { get; }
        /// <summary>
        /// Asynchronously executes a method in the UI thread of the Dispatcher object this
        /// control is associated with.
        /// </summary>
        /// <param name="method">Delegate to invoke.</param>
        /// <returns>BeginInvoke call result.</returns>
        IAsyncResult BeginInvoke(Action method);

        /// <summary>
        /// Asynchronously executes a method in the UI thread of the Dispatcher object this
        /// control is associated with.
        /// </summary>
        /// <param name="method">Delegate to invoke.</param>
        /// <param name="arg">Arguments</param>
        /// <typeparam name="T">Argument type</typeparam>
        /// <returns>BeginInvoke call result.</returns>
        IAsyncResult BeginInvoke<T>(Action<T> method, T arg);

        /// <summary>
        /// Asynchronously executes a method in the UI thread of the Dispatcher object this
        /// control is associated with.
        /// </summary>
        /// <param name="method">Delegate to invoke.</param>
        /// <param name="arg1">First Argument</param>
        /// <param name="arg2">Second Argument</param>
        /// <typeparam name="T1">First Argument type</typeparam>
        /// <typeparam name="T2">Second Argument type</typeparam>
        /// <returns>BeginInvoke call result.</returns>
        IAsyncResult BeginInvoke<T1, T2>(Action<T1, T2> method, T1 arg1, T2 arg2);

        /// <summary>
        /// Asynchronously executes a method in the UI thread of the Dispatcher object this
        /// control is associated with.
        /// </summary>
        /// <param name="method">Delegate to invoke.</param>
        /// <param name="arg1">First Argument</param>
        /// <param name="arg2">Second Argument</param>
        /// <param name="arg3">Third Arguments</param>
        /// <typeparam name="T1">First Argument type</typeparam>
        /// <typeparam name="T2">Second Argument type</typeparam>
        /// <typeparam name="T3">Third Argument type</typeparam>
        /// <returns>BeginInvoke call result.</returns>
        IAsyncResult BeginInvoke<T1, T2, T3>(Action<T1, T2, T3> method, T1 arg1, T2 arg2, T3 arg3);

        /// <summary>
        /// Asynchronously executes a method in the UI thread of the Dispatcher object this
        /// control is associated with.
        /// </summary>
        /// <param name="priority">DispatcherPriority of work</param>
        /// <param name="action">Delegate to invoke.</param>
        /// <returns>BeginInvoke call result.</returns>
        DispatcherOperation BeginInvokeWithPriority(DispatcherPriority priority, Action action);

        /// <summary>
        /// Immediately executes all Dispatcher work up to and including all messages
        /// in the message queue with a priority of Send - Send must have been pumped
        /// to invoke work threaded with either ID or Invoke calls.
        /// </summary>
        void PumpMessages();
    }
}
