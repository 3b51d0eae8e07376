using System;
using log4net.Core;

namespace Zenrovio.Framework.Logging
{
    /// <summary>
    /// This enumerated type defines the different levels that the IBasicLog class can log a 
    /// message. It is a simplification of the LogLevel class of the base logging facility.
    /// </summary>
    public enum BasicLogLevel
    {
        /// <summary>
        /// The levels are ordered from most verbose to Off.
        /// </summary>
        Trace, 
        Debug, 
        Info,
        Warn,
        Error,
        Fatal,
        /// <summary>
        /// Off turns logging off entirely.
        /// </summary>
        Off
    }

    /// <summary>
    /// The basic log is a streamlined facility designed to provide a baseline level
    /// of logging support to our applications. The BasLog communicates with our regular
    /// logging infrastructure, but provides the ability to be easily used in standalone
    /// applications, as well as providing a basic interface that can easily be partitioned
    /// using dependency injection techniques. Although the BasicLog has references to the attributes
    /// of the normal Logger class, they are NOT the target for target for reading ( set ) only! but they
    /// are Read/Write we will be referencing (get)
    /// </summary>
    public interface IBasicLog
    {

        #region Assert

        /// <summary>
        /// This method checks a condition, and if the condition is false, it logs 
        /// the assertion as a fatal condition.
        /// </summary>
        /// <param name="condition">bool condition</param>
        /// <param name="message">object message</param>
        void Assert(bool condition, object message);
        #endregion

        #region ThrowError

        /// <summary>
        /// This method logs the exception at the Error level before returning.
        /// Log name: Error
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="exception">exception</param>
        void ThrowError(Exception exception);
        #endregion

        #region ThrowFatal

        /// <summary>
        /// This method logs the exception at the Fatal level before returning.
        /// Log name: Fatal
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="exception">exception</param>
        void ThrowFatal(Exception exception);
        #endregion

		#region Debug

		/// <summary>
		/// Log a message object with the DEBUG (or IO_DEBUG) Level.
		/// Example: log.Debug(string message);
		/// </summary>
		/// <param name="message">The message object to log.</param>
        void Debug(object message);

		/// <summary>
		/// Log a complete exception with the DEBUG (or IO_DEBUG) Level.
		/// </summary>
		/// <param name="message">The message object to log.</param>
		/// <param name="t">The exception to log, including its stack trace.</param>
		void Debug(object message, Exception t);
		#endregion

		#region Trace

		/// <summary>
		/// Log a message object with the Trace (or IO_TRACE) level.
		/// </summary>
		/// <param name="message">The message object to log.</param>
		void Trace(object message);

		/// <summary>
		/// Log a complete exception with the Trace (or IO_TRACE) level.
		/// </summary>
		/// <param name="message">The message object to log.</param>
		/// <param name="t">The exception to log, including its stack trace.</param>
		void Trace(object message, Exception t);
		#endregion

        #region SwallowedExceptionDebug

        /// <summary>
        /// This method is used to log a debug exception, with handling of the whichFrame
        /// value being set to zero.
        /// </summary>
        /// <param name="whichFrame">The frame of the stack to report the exception from.</param>
        /// <param name="message">The debug message.</param>
        /// <param name="t">The exception to log.</param>
        void SwallowedExceptionDebug(int whichFrame, object message, Exception t);

        /// <summary>
        /// This method is used to log a debug exception, with handling of the whichFrame
        /// value being set to zero.
        /// </summary>
        /// <param name="whichFrame">The frame of the stack to report the exception from.</param>
        /// <param name="message">The debug message.</param>
        void SwallowedExceptionDebug(int whichFrame, object message);

        /// <summary>
        /// Logs a swallowed exception at debug level with no message of its own.
        /// </summary>
        /// <param name="whichFrame">The frame of the stack to report the exception from.</param>
        void SwallowedExceptionDebug(int whichFrame);

        #endregion

        #region Info

        /// <summary>
        /// Log a message object with the Info level.
        /// </summary>
        /// <param name="message">The message object to log.</param>
        /// <remarks>
        /// <para>
        /// This method first checks if this logger is <c>INFO</c>
        /// enabled by comparing the level of this logger with the
        /// <see cref="log4net.Core.Level.Info">Info</see> level. If
        /// this logger is <c>INFO</c> enabled, then it converts the
        /// message object (passed as parameter) to a string by
        /// invoking the appropriate
        /// <see cref="log4net.ObjectRenderer.IObjectRenderer"/>.
        /// It then proceeds to call all the registered appenders
        /// in this logger and also higher in the hierarchy depending on
        /// the value of the additivity flag.
        /// </para>
        /// <para><b>WARNING</b> Note that passing an <see cref="Exception" />
        /// to this method will print the name of the <see cref="Exception" />
        /// but no stack trace. To print a stack trace use the
        /// <see cref="Info(object, Exception)"/> form instead.
        /// </para>
        /// </remarks>
        void Info(object message);

        /// <summary>
        /// Log an exception (throwable) with the Info level.
        /// </summary>
        /// <param name="message">The message object to log.</param>
        /// <param name="t">The exception to log, including its stack trace.</param>
        void Info(object message, Exception t);
        #endregion

        #region Warn

        /// <summary>
        /// Log a message object with the Warn level.
        /// </summary>
        /// <param name="message">The message object to log.</param>
        /// <remarks>
        /// <para>
        /// This method first checks if this logger is <c>WARN</c>
        /// enabled by comparing the level of this logger with the
        /// <see cref="log4net.Core.Level.Warn">Warn</see> level. If
        /// this logger is <c>WARN</c> enabled, then it converts the
        /// message object (passed as parameter) to a string by
        /// invoking the appropriate
        /// <see cref="log4net.ObjectRenderer.IObjectRenderer"/>.
        /// It then proceeds to call all the registered appenders
        /// in this logger and also higher in the hierarchy depending on
        /// the value of the additivity flag.
        /// </para>
        /// <para><b>WARNING</b> Note that passing an <see cref="Exception" />
        /// to this method will print the name of the <see cref="Exception" />
        /// but no stack trace. To print a stack trace use the
        /// <see cref="Warn(object, Exception)"/> form instead.
        /// </para>
        /// </remarks>
        void Warn(object message);

        /// <summary>
        /// Log an exception (throwable) with the Warn level.
        /// </summary>
        /// <param name="message">The message object to log.</param>
        /// <param name="t">The exception to log, including its stack trace.</param>
        void Warn(object message, Exception t);
        #endregion

		#region Error

		/// <summary>
		/// Log a message object with the ERROR level.
		/// </summary>
		/// <param name="message">The message object to log.</param>
		/// <remarks>
		/// <para>
		/// This method first checks if this logger is <c>ERROR</c>
		/// enabled by comparing the level of this logger with the
		/// <see cref="log4net.Core.Level.Error">ERROR</see> level. If
		/// this logger is <c>ERROR</c> enabled, then it converts the
		/// message object (passed as parameter) to a string by
		/// invoking the appropriate
		/// <see cref="log4net.ObjectRenderer.IObjectRenderer"/>.
		/// It then proceeds to call all the registered appenders
		/// in this logger and also higher in the hierarchy depending on
		/// the value of the additivity flag.
		/// </para>
		/// <para><b>WARNING</b> Note that passing an <see cref="Exception" />
		/// to this method will print the name of the <see cref="Exception" />
		/// but no stack trace. To print a stack trace use the
		/// <see cref="Error(object, Exception)"/> form instead.
		/// </para>
		/// </remarks>
		void Error(object message);

		/// <summary>
		/// Log an exception (throwable) with the Error level.
		/// </summary>
		/// <param name="message">The message object to log.</param>
		/// <param name="t">The exception to log, including its stack trace.</param>
		void Error(object message, Exception t);
		#endregion

		#region Fatal

		/// <summary>
		/// Log a message object with the FATAL level.
		/// </summary>
		/// <param name="message">The message object to log.</param>
		/// <remarks>
		/// <para>
		/// This method first checks if this logger is <c>FATAL</c>
		/// enabled by comparing the level of this logger with the
		/// <see cref="log4net.Core.Level.Fatal">FATAL</see> level. If
		/// this logger is <c>FATAL</c> enabled, then it converts the
		/// message object (passed as parameter) to a string by
		/// invoking the appropriate
		/// <see cref="log4net.ObjectRenderer.IObjectRenderer"/>.
		/// It then proceeds to call all the registered appenders
		/// in this logger and also higher in the hierarchy depending on
		/// the value of the additivity flag.
		/// </para>
		/// <para><b>WARNING</b> Note that passing an <see cref="Exception" />
		/// to this method will print the name of the <see cref="Exception" />
		/// but no stack trace. To print a stack trace use the
		/// <see cref="Fatal(object, Exception)"/> form instead.
		/// </para>
		/// </remarks>
		void Fatal(object message);

		/// <summary>
		/// Log an exception (throwable) with the Fatal level.
		/// </summary>
		/// <param name="message">The message object to log.</param>
		/// <param name="t">The exception to log, including its stack trace.</param>
		void Fatal(object message, Exception t);
		#endregion

        #region Level Enabling Indicators (derived from underlying Logger...)
		/// <summary>
		/// Check whether debug is enabled 
		/// </summary>
		bool IsDebugEnabled
		{
			get;
		}

        /// <summary>
        /// Is this logger instance enabled for the TRACE level?
        /// </summary>
        bool IsTraceEnabled
        {
            get;
        }

        /// <summary>
        /// Is this logger instance enabled for the INFO level?
        /// </summary>
        bool IsInfoEnabled
		{
			get;
		}

        /// <summary>
        /// Is this logger instance enabled for the WARN level?
        /// </summary>
        bool IsWarnEnabled
        {
			get;
		}

		/// <summary>
		/// Is this logger instance enabled for the ERROR level?
		/// </summary>
		bool IsErrorEnabled
		{
			get;
		}

        /// <summary>
        /// Is this logger instance enabled for the FATAL level?
        /// </summary>
        bool IsFatalEnabled
        {
			get;
		}

		#endregion
		
		#region Misc
		/// <summary>
		/// Given that this interface is defined to use the CommonLogger concept, we wanted
		/// to give an additional layer of abstraction in the event that we "leak" CommonLogger
		/// instantiation.
		/// </summary>
		ILogger Logger
		{
			// Exposes the log4net ILogger underneath, for callers that need more than this
			// interface provides.
			get;
		}
		#endregion

	}
}
