using System;
using System.Data;
using System.IO;
using Zenrovio.Hia.Audiology.Communications.Services;
using Zenrovio.Hia.Audiology.Data;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// Implementation of the handling of Manufacturer Changes to the programming sessions given an instrument has been detected.
    /// </summary>
    public class ManufacturerUpdateService : IManufacturerUpdateService, IDisposable
    {
        /// <summary>
        /// The config path is read once, when the object is created.
        /// </summary>
        private readonly string _overrideDefaultLocation = SDKAppSettings.ConfigPath;
        private const string _overrideFileName = "DoNotApplyMFRBrand.config";

        /// <summary>
        /// Is the ProductLineID 0?
        /// </summary>
        /// <param name="productLineID">The ProductLineID</param>
        /// <returns>True if the ProductLineID is 0, false otherwise.</returns>
        public bool IsProductLineBlank(int productLineID)
        {
            // Zero is treated as blank; it is separate from -1, which marks a failed catalog
            // lookup.
            return productLineID == 0;
        }

        /// <summary>
        /// Try to get a ProductLineID from the ProductCatalog given a /// <see cref="LookupDataForProductLineID"/>
        /// </summary>
        /// <param name="lookupData">The /// <see cref="LookupDataForProductLineID"/> to use to lookup from the ProductCatalog</param>
        /// <returns>The ProductLineID or -1 when the lookup fails.</returns>
        public int GetProductLineIdFromProductCatalog(LookupDataForProductLineID lookupData)
        {
            // A new factory and data object are created on every call.
            AudiologyDataFactory factory = new AudiologyDataFactory();
            IProductSelectionData audiologyProductSelectionData =
                (IProductSelectionData) factory.Create("IProductSelectionData");
            // The result is returned as is; -1 means the lookup failed, as tested by
            // IsProductLineIDValid.
            int result = audiologyProductSelectionData.GetProductLineID(lookupData);
            return result;
        }

        /// <summary>
        /// Is the ProductLineID valid?
        /// </summary>
        /// <param name="productLineID">The ProductLineID number</param>
        /// <returns>True if the ProductLineID is valid, false otherwise.</returns>
        public bool IsProductLineIDValid(int productLineID)
        {
            // Only -1 counts as invalid, so 0 (blank) and other values pass this check.
            bool isValid = productLineID != -1;

            return isValid;
        }


        /// <summary>
        /// Does ProductLineData exist, given an ProductLineID number?
        /// </summary>
        /// <param name="productLineID">The id number to look up</param>
        /// <returns>True if the ProductLineData CAN be found in sql, false otherwise.</returns>
        public bool DoesProductLineDataExist(int productLineID)
        {
            AudiologyDataFactory factory = new AudiologyDataFactory();
            IAudiologyNamingData audiologyNamingData = (IAudiologyNamingData)factory.Create("IAudiologyNamingData");

            bool result = false;

            // The data exists if the reader returns at least one row; the reader is disposed
            // either way.
            using (IDataReader reader = audiologyNamingData.LookupMasterProductLineForProductLineInclude(productLineID))
            {
                if (reader.Read())
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        ///  Are we overriding the changes made for Manufacturer Brand changes.
        /// </summary>
        public bool OverrideChangeManufacturer
        {
            // Checked in order, stopping at the first that is found: a file in the root of C:,
            // then the file in the config path, then the DoNotApplyMFRBrand app setting.
            get
            {
                // Check if the file exists in the provided file name (or full file path).
                bool result = File.Exists(Path.Combine(@"c:\", _overrideFileName));

                if (!result)
                {
                    result = File.Exists(OverrideFileName);

                    if (!result)
                    {
                        // A missing setting leaves the result false; otherwise the value must be
                        // "true", ignoring case and surrounding spaces.
                        string overridevalue = SDKAppSettings.GetAppSettingFromAnywhere("DoNotApplyMFRBrand");
                        if (overridevalue != null)
                        {
                        result = overridevalue.ToLowerInvariant().Trim() == "true" ;
                    }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// The full path of the override file name.
        /// </summary>
        public string OverrideFileName
        {
            // Combines the config path captured at construction with the fixed file name.
            get { return Path.Combine(_overrideDefaultLocation , _overrideFileName); }
        }

        /// <summary>
        /// The disposer
        /// </summary>
        public void Dispose()
        {
            // Nothing special legacy instruments are not supported.   
        }
    }
}
