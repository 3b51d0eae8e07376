using System;
using System.Diagnostics;
using System.Reflection;
using log4net.Core;

namespace Zenrovio.Framework.Logging
{
    /// <summary>
    /// The IBasicLog wrapper that BasicLogManager hands out for a log4net logger. The standard levels
    /// come from log4net's LogImpl; trace goes through LogImplExtensions.
    /// </summary>
    internal class BasicLogImpl : LogImpl, IBasicLog
    {
        public BasicLogImpl(ILogger logger)
            : base(logger)
        {
        }

        public void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Fatal(message);
            }
        }

        public void ThrowError(Exception exception)
        {
            Error(exception.Message, exception);
        }

        public void ThrowFatal(Exception exception)
        {
            Fatal(exception.Message, exception);
        }

        public void Trace(object message)
        {
            LogImplExtensions.Trace(this, message);
        }

        public void Trace(object message, Exception t)
        {
            LogImplExtensions.Trace(this, message, t);
        }

        public bool IsTraceEnabled
        {
            get { return LogImplExtensions.IsTraceEnabled(this); }
        }

        public void SwallowedExceptionDebug(int whichFrame)
        {
            // One frame more, for this overload itself.
            SwallowedExceptionDebug((whichFrame < 1 ? 1 : whichFrame) + 1, string.Empty, null);
        }

        public void SwallowedExceptionDebug(int whichFrame, object message)
        {
            // One frame more, for this overload itself.
            SwallowedExceptionDebug((whichFrame < 1 ? 1 : whichFrame) + 1, message, null);
        }

        /// <summary>
        /// whichFrame counts stack frames from this method, so 1 is the caller; 0 would name this
        /// method and is taken as 1.
        /// </summary>
        public void SwallowedExceptionDebug(int whichFrame, object message, Exception t)
        {
            if (!IsDebugEnabled)
            {
                return;
            }

            MethodBase method = new StackFrame(whichFrame < 1 ? 1 : whichFrame).GetMethod();
            string location = method == null ? "Unknown" : (method.DeclaringType == null ? method.Name : method.DeclaringType.FullName + "." + method.Name);
            Debug("Swallowed exception in " + location + ": " + message, t);
        }
    }
}
