/*
 * Creates data access objects by name by passing the interface name to the shared
 * ProductCatalogDatabaseAccessEngineering instance, which resolves, creates and initializes the
 * class.
 */
using System;

using Zenrovio.Framework.Data;

namespace Zenrovio.Hia.Engineering.Data
{
    public class EngineeringDataFactory
    {
        #region Constructors

        public EngineeringDataFactory()
        {
        }

        #endregion

        #region Methods

        public Object Create(string interfaceName)
        {
            return ProductCatalogDatabaseAccessEngineering.Instance.CreateClass(interfaceName);
        }
        #endregion
    }
}
