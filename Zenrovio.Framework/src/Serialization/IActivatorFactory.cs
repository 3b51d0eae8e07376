namespace Zenrovio.Framework.Serialization
{
    using System;

    /// <summary>
    /// A factory used to encapsulate the 'new' directive. Many IoC containers use the 
    /// Activator to instantiate Objects, while this approach works for most applications,
    /// this can lead to problems when targeting Medibuss devices that do not have support
    /// (e.g., the AirLink) for dynamic instantiation. 
    /// 
    /// this interface is intended to be used as an alternative to the Activator (hence the 'factory'
    /// name).
    /// </summary>
    public interface IActivatorFactory
    {
        /// <summary>
        /// The type of objects that will be instantiated by this factory
        /// (in this case the type will initially be IGpbSerializable).
        /// </summary>
        Type TargetType { get; }
        
        /// <summary>
        /// This method is used by a an IoC container to create an instance
        /// of a class as defined by CreateActivator.
        /// </summary>
        /// <param name="args">
        /// An array of objects that are the parameters to the constructor. This
        /// array of objects must match the types (in object oriented form) and 
        /// the sequence (as ordered from the constructor) of the public constructor 
        /// for this class.  Note that many object oriented languages overload the constructors
        /// such that if an argument is not included (meaning that there is no overload to fill 
        /// that need, the compiler may not provide this on the client side.
        /// </param>
        /// <returns>
        /// An instance of the IGpbSerializable object of interest.
        /// </returns>        
        object CreateInstance(params object[] args);
    }
}
