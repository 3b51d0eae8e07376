/*
 * Builds a cloud service provider by loading an assembly file at runtime, creating an instance of
 * a named class from it, and handing off to that class's own CreateServiceProvider. The
 * constructor only stores the path, class name and log. Each CreateServiceProvider call repeats
 * the file check and creates a new factory instance. Every failure (a missing file, an unknown
 * class, a class without the required interface, a null provider, or any thrown exception) is
 * logged and returned as null, so callers must check for null rather than catch.
 */
using log4net;
using Zenrovio.Hia.Cloud.Data;
using System;
using System.IO;
using System.Reflection;

namespace Zenrovio.Inspire.Cloud
{
    /// <summary>
    /// Loads a ICloudServiceProviderFactory from an external assembly
    /// </summary>
    public class ExternalAssemblyCloudServiceProviderFactory : ICloudServiceProviderFactory
    {
        /// <summary>
        /// Log
        /// </summary>
        private readonly ILog _log;

        /// <summary>
        /// Path of the assembly to load from
        /// </summary>
        private readonly string _assemblyPath;

        /// <summary>
        /// Class name of the factory to use
        /// </summary>
        private readonly string _factoryClass;


        /// <summary>
        /// Constructs the factory
        /// </summary>
        /// <param name="assemblyPath">Path to load assembly from</param>
        /// <param name="factoryClass">Name of class to use for the factory</param>
        /// <param name="log">Log to use</param>
        public ExternalAssemblyCloudServiceProviderFactory(string assemblyPath, string factoryClass, ILog log)
        {
            // These checks run before any field is set and reject only null, so empty strings are
            // accepted here and fail later, when File.Exists reports no such file.
            if(assemblyPath == null)
            {
                throw new ArgumentNullException(nameof(assemblyPath));
            }

            if(factoryClass == null)
            {
                throw new ArgumentNullException(nameof(factoryClass));
            }

            if(log == null)
            {
                throw new ArgumentNullException(nameof(log));
            }

            _assemblyPath = assemblyPath;
            _factoryClass = factoryClass;
            _log = log;
        }


        /// <see cref="ICloudServiceProviderFactory.CreateServiceProvider"/>
        public ICloudServiceProvider CreateServiceProvider()
        {
            try
            {
                if(!File.Exists(_assemblyPath))
                {
                    _log.Warn(FormattableString.Invariant($"Could not find assembly at path '{_assemblyPath}'"));
                    return null;
                }

                // The second argument true makes the class-name lookup case-insensitive.
                // CreateInstance returns null when the assembly has no type of that name, and the
                // next check turns that into a logged null result.
                object factoryInstance = Assembly.LoadFile(_assemblyPath).CreateInstance(_factoryClass, true);
                if(factoryInstance == null)
                {
                    _log.Warn(FormattableString.Invariant($"Could not construct new instance of '{_factoryClass}'. Object was null"));
                    return null;
                }

                // The as cast yields null instead of throwing when the class lacks the interface,
                // which gives this case its own warning, separate from the missing-class one.
                ICloudServiceProviderFactory factory = factoryInstance as ICloudServiceProviderFactory;
                if(factory == null)
                {
                    _log.Warn(FormattableString.Invariant($"Class '{_factoryClass}' does not implement the required interface '{typeof(ICloudServiceProviderFactory).FullName}'"));
                    return null;
                }

                ICloudServiceProvider provider = factory.CreateServiceProvider();
                if(provider == null)
                {
                    _log.Warn(FormattableString.Invariant($"Call to {nameof(CreateServiceProvider)} returned null."));
                    return null;
                }

                _log.Info(FormattableString.Invariant($"Created new service provider '{provider.GetType().FullName}' from factory '{_factoryClass}' in assembly '{_assemblyPath}'"));
                return provider;
            }
            catch(Exception ex)
            {
                // Exceptions from loading the file, constructing the factory or calling its
                // CreateServiceProvider all end here and are reported as a null provider.
                _log.Error(FormattableString.Invariant($"Could not load service provider from {_assemblyPath}. {ex.Message}"));
                return null;
            }
        }


    }
}
