using System;
using System.Runtime.ExceptionServices;

namespace Zenrovio.Hia
{
    /// <summary>
    /// This static class contains extension methods that can be called to deal with exceptions inside
    /// of tasks.  Tasks are great about putting the exceptions into the AggregateException.  But in
    /// some cases it can be useful to get the top level exception out of the aggregateException, so
    /// you don't have to go iterating through the thing.
    /// </summary>
    public static class ExceptionExtensions
    {

        /// <summary>
        /// This method takes an exception and checks to see if it is an AggregateException.  If it is, and there is
        /// only one inner exception to the AggregateException, then this method gets unwrapped and checked again, until
        /// it either isn't an aggregate exception, or there is more than one inner exception to the aggregate exception.
        /// </summary>
        /// <param name="exception">The exceptions that you want to unwrap.</param>
        /// <returns>Either the input exception if the input wasn't an aggregate exception, or if the input was an aggregate exception,
        /// returns the exception that it wrapped.</returns>
        public static Exception UnwrapAggregateException(this Exception exception)
        {
            // Only an AggregateException with exactly one inner exception is unwrapped; zero or
            // several inner exceptions leave it as is.
            AggregateException agException = exception as AggregateException;
            if (agException != null)
            {
                if (agException.InnerExceptions.Count == 1)
                {
                    // Recursion peels nested single-item aggregates, e.g.
                    // Aggregate(Aggregate(IOException)) returns the IOException.
                    return UnwrapAggregateException(agException.InnerException);
                }
            }

            return exception;
        }

        /// <summary>
        /// This method takes an exception, unwraps the aggregateException, and re-throws the original exception.
        /// </summary>
        /// <param name="exception"></param>
        public static void UnwrapAndThrowAggregateException(this Exception exception)
        {
            // A null exception is ignored rather than thrown, so callers may pass a possibly-null
            // Task.Exception directly.
            if(exception == null)
            {
                return;
            }

            AggregateException agException = exception as AggregateException;
            if(agException != null)
            {
                if(agException.InnerExceptions.Count == 1)
                {
                    // This call always throws when it reaches the capture below, so the outer
                    // capture is not reached for single-inner aggregates.
                    UnwrapAndThrowAggregateException(agException.InnerException);
                }
            }

            // ExceptionDispatchInfo keeps the original stack trace instead of resetting it as a
            // plain throw would.
            ExceptionDispatchInfo.Capture(exception).Throw();
        }

        /// <summary>
        /// Walks only the InnerException chain; inner exceptions of an AggregateException beyond
        /// the first are not searched.
        /// </summary>
        public static bool ContainsExceptionOfType(this Exception topLevelException, Type expectedType)
        {
            for (Exception exception = topLevelException; exception != null; exception = exception.InnerException)
            {
                if (expectedType.IsInstanceOfType(exception))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the outermost exception in the chain assignable to T, or null when none matches.
        /// </summary>
        public static T GetExceptionOfType<T>(this Exception topLevelException) where T : Exception
        {
            for (Exception exception = topLevelException; exception != null; exception = exception.InnerException)
            {
                if (exception is T result)
                {
                    return result;
                }
            }
            return null;
        }

    }
}
