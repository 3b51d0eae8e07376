using System;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// How exceptions thrown by the handlers of a dispatched event are treated.
    /// </summary>
    public enum ExceptionPolicyID
    {
        /// <summary>Exceptions from handlers are not caught and reach the raiser.</summary>
        NoCatch
    }

    /// <summary>
    /// Marks an event with the exception policy its dispatch follows.
    /// </summary>
    [AttributeUsage(AttributeTargets.Event | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class DispatchingAttribute : Attribute
    {
        public DispatchingAttribute(ExceptionPolicyID exceptionPolicy)
        {
            ExceptionPolicy = exceptionPolicy;
        }

        public ExceptionPolicyID ExceptionPolicy { get; private set; }
    }
}
