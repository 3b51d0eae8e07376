/*
 * Two factories create data objects by interface name, each delegating to a database access
 * singleton, and their ConfigPath properties return an empty string. AudiologyDataFactoryException
 * carries factory errors, optionally wrapping the cause.
 */
using System;

using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Resources;
using Zenrovio.Hia;
using Zenrovio.Framework.Data;

namespace Zenrovio.Hia.Audiology.Data
{
    public class XanoDataFactory
    {
        public XanoDataFactory() { }

        public object Create(string interfaceName)
        {
            // The singleton is built on first use, so this call can also throw the errors raised
            // while reading configuration and loading the provider assembly.
            return XanoDatabaseAccess.Instance.CreateClass(interfaceName);
        }

        public string ConfigPath
        {
            get { return string.Empty;  }
        }
    }

    public class AudiologyDataFactory
    {
        public AudiologyDataFactory() { }

        public object Create(string interfaceName)
        {
            return ProductCatalogDatabaseAccess.Instance.CreateClass(interfaceName);
        }

        public string ConfigPath
        {
            get { return string.Empty; }
       }
    }

    public class AudiologyDataFactoryException : AudiologyException
    {
        public AudiologyDataFactoryException(string exceptionText) : base(exceptionText) { }
        public AudiologyDataFactoryException(string exceptionText, Exception innerException) : base(exceptionText, innerException) { }
    }
}
