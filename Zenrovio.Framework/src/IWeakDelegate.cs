namespace Zenrovio.Framework
{
    using System;
    using System.Reflection;

    /// <summary>
    /// This delegate is used to invoke a derived member of an object
    /// that implements the IWeakDelegate interface
    /// </summary>
    public delegate void DynamicInvoker(object[] args);

    /// <summary>
    /// Generic list of events that are of interest in the utilization of 
    /// threading
    /// </summary>
    public interface IWeakDelegate
    {
        /// <summary>
        /// Used to get the type of the delegate that implements the weakDelegate interface.
        /// </summary>
        /// <returns>System.Type</returns>
        Type GetDelegateType();

        /// <summary>
        /// Returns the types of the parameters to the delegate.
        /// </summary>
        /// <returns>Returns the types of the parameters to the delegate.</returns>		
        ParameterInfo[] GetParameters();

        /// <summary>
        /// This method is used to invoke the delegate directly.
        /// </summary>
        void DynamicInvoke(object[] args);
    }
}
