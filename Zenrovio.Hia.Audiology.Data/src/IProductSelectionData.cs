using Zenrovio.Hia.Audiology.Definition;
using System.Collections.Generic;
using System.Data;

namespace Zenrovio.Hia.Audiology.Data
{
    /// <summary>
    /// Methods for retrieving Audiology Instrument data for use in Product Selection
    /// </summary>
    public interface IProductSelectionData
    {
        /// <summary>
        /// Retrieves all Audiology Instrument data, including all mappings, for initial construction of all product information in memory for use with Product Selection methods.
        /// </summary>
        /// <param name="catalogID">Apollo sound board catalog ID.</param>
        /// <param name="audInstGroupIDs">List of Audiology InstrumentGroup IDs</param>
        /// <returns>Returns all Audiology Instrument data, including all mappings.</returns>
        IDataReader GetProductGroupsAndItems(int catalogID, int[] audInstGroupIDs);

        /// <summary>
        /// Retrieves all Audiology Instrument data, including all mappings, for initial construction of all product information in memory for use with Product Selection methods.
        /// </summary>
        /// <param name="catalogID">Apollo sound board catalog ID.</param>
        /// <returns>Returns all Audiology Instrument data, including all mappings.</returns>
        IDataReader GetProductGroupsAndItems_ShowAll(int catalogID);

        /// <summary>
        /// Retrieves all Audiology Instruments that can be associated with a given ProductItem (a.k.a. Hearing Device Family).
        /// </summary>
        /// <param name="catalogID">Apollo sound board catalog ID.</param>
        /// <param name="productItemID">The ProductItem that can be associated with Audiology Instruments.</param>
        /// <param name="audInstGroupIDs">List of Audiology InstrumentGroup IDs</param>
        /// <returns>Returns a DataTable of Audiology Instrument instances that can be associated with a given ProductItem (a.k.a. Hearing Device Family).</returns>
        DataTable GetAllInstrumentsPerProductItem(int catalogID, int productItemID, int[] audInstGroupIDs);

        /// <summary>
        /// Retrieves all Audiology Instruments that can be associated with a given ProductItem (a.k.a. Hearing Device Family).
        /// </summary>
        /// <param name="catalogID">Apollo sound board catalog ID.</param>
        /// <param name="productItemID">The ProductItem that can be associated with Audiology Instruments.</param>
        /// <returns>Returns a DataTable of Audiology Instrument instances that can be associated with a given ProductItem (a.k.a. Hearing Device Family).</returns>
        DataTable GetAllInstrumentsPerProductItem_ShowAll(int catalogID, int productItemID);

        /// <summary>
        /// Retrieves all Audiology InstrumentGroups.
        /// </summary>
        /// <param name="catalogID">Apollo sound board catalog ID.</param>
        /// <returns>Returns a DataTable of Audiology Instrument Groups.</returns>
        DataTable GetAllInstruments(int catalogID);

        /// <summary>
        /// This retrieves mappings of all circuit features associated with a circuit feature package.
        /// </summary>
        /// <returns>DataTable of all circuit feature package mappings.</returns>
        DataTable GetCircuitFeatureToCircuitFeaturePackageMap();

        /// <summary>
        /// Retrieves all design groups that can be associated with a given configuration of product item, product group, style, peak output, gain, slope and circuit feature package.
        /// </summary>
        /// <param name="productLineID">Unique identifier for a Product Line. A Product Line is an aggregate group of custom hearing devices. IE: Niso, Omega, etc.  These are considered product groups due to their ability to be branded a certain way (differntiating a hearing care professional's practice).</param>
        /// <param name="productFamilyID">Unique identifier for a Product Family. A Product Family is an aggregate group of custom hearing devices that share the same technology and hard ware characteristics, IE: Muse iQ and Muse iQ HiRes.</param>
        /// <param name="styleID">Unique identifier for a Style. Style represents a style of hearing device. IE: CIC, ITC, and BTE 312 or 13, aka small, medium and large.</param>
        /// <param name="peakOutput">The peak output, or "prD".</param>
        /// <param name="gain">Decibels amplified. IE: if a value of 10 is entered, this instrument will produce a 10 dB boost in response to sound.</param>
        /// <param name="slope">Slope on the Gain audiogram: NONE, Normal, High, Positive, Negative, Notched</param>
        /// <param name="circuitFeaturePackageID">Unique identifier for a circuit feature package. A circuit feature package represents a set of circuit feature options available within this product family for making an instrument at the underlying hardware level.</param>
        /// <returns>Returns a DataTable of Audiology Instrument design groups that can be associated with an instrument that matches a set of given specifications.</returns>
        IDataReader GetDesignGroupsPerSingleConfiguration(int productLineID, int productFamilyID, int styleID, int peakOutput, int gain, string slope, int circuitFeaturePackageID);

        /// <summary>
        /// Retrieves all fitting range rules that match a given category and gain.
        /// </summary>
        /// <param name="fittingRangeCategory"> Standard.</param>
        /// <param name="gain">The gain rating for a given audiologyInstrument</param>
        /// <returns>Returns a DataTable of fitting range rules</returns>
        IDataReader GetStandardFittingRange(FittingRangeRuleCategory fittingRangeCategory, int gain);

        /// <summary>
        /// Retrieves all warranty durations for a given audiology instrument.
        /// </summary>
        /// <param name="hearingInstrumentID">The Hearing Instrument ID that can be associated with warranty durations.</param>
        /// <returns>Returns a DataTable of warranty durations for a given audiology instrument.</returns>
        IDataReader GetWarrantyDurations(int hearingInstrumentID);

        /// <summary>
        /// Creates or retrieves the matching product line ID for an instrument based on Manufacturer IDs and Branding IDs
        /// </summary>
        /// <param name="lookupData">Contains the ManufacturerID, BrandID, OrganizationBrandingID, and OrganizationManufacturerID.</param>
        /// <returns>Returns the ProductLineID that matches the lookupData.</returns>
        int GetProductLineID(LookupDataForProductLineID lookupData);

        /// <summary>
        /// Retrieves the first available AudiologyInstrumentGroupID for a given Audiology Instrument Configuration.
        /// </summary>
        /// <param name="config">A hearing system agnostic configuration of controls on an Audiology Instrument.</param>        
        /// <param name="catalogID">Apollo sound board catalog ID.</param>
        /// <returns>Returns the first matching AudiologyInstrumentGroupID.</returns>
        List<int> GetAudiologyInstrumentGroupIDFromConfig(AudiologyInstrumentConfig config, int catalogID);

        /// <summary>
        /// Retrieves the matching product mfg matrix for which match configuration exactly productFamilyID styleID circuitFeaturePackage actionType AND currencyCode
        /// </summary>
        /// <param name="productFamilyID">Unique identifier for a Product Family. A Product Family is an aggregate group of custom hearing devices that share the same technology and hard ware characteristics, IE: Muse iQ and Muse iQ HiRes.</param>
        /// <param name="styleID">Unique identifier for a Style. Style represents a style of hearing device. IE: CIC, ITC, and BTE 312 or 13, aka small, medium and large.</param>
        /// <param name="circuitFeaturePackage">The circuit feature packages.</param>
        /// <param name="catalogID">Apollo sound board catalog ID.</param>
        /// <returns>A DataTable containing the matching matrices</returns>
        DataTable GetMatricesByProduct(int productFamilyID, int styleID, int circuitFeaturePackage, int catalogID);

        /// <summary>
        /// Retrieves the HearingInstrumentID that matches the supplied AudiologyInstrumentConfig.
        /// </summary>
        /// <param name="config">A hearing system agnostic configuration of controls on an Audiology Instrument.</param>
        /// <returns>The HearingInstrument ID matching the supplied AudiologyInstrumentConfig.</returns>
        int GetHearingInstrumentIDFromConfig(AudiologyInstrumentConfig config);

        /// <summary>
        /// Retrieves the AudiologyInstrumentID that matches the supplied AudiologyInstrumentConfig.
        /// </summary>
        /// <param name="config">A hearing system agnostic configuration of controls on an Audiology Instrument.</param>
        /// <returns>The AudiologyInstrument ID matching the supplied AudiologyInstrumentConfig.</returns>
        int GetAudiologyInstrumentIDFromConfig(AudiologyInstrumentConfig config);

        /// <summary>
        /// Retrieves the AudiologyInstrumentConfig for a given AudiologyInstrumentID.
        /// </summary>
        /// <param name="audiologyInstrumentID">Audiology Instrument ID</param>
        /// <param name="catalogID">Apollo sound board catalog ID.</param>
        /// <returns>The Audiology Instrument Config that matches the AudiologyInstrumentID.</returns>
        AudiologyInstrumentConfig GetAudiologyInstrumentConfigFromAudiologyInstrumentID(int audiologyInstrumentID, int catalogID);

        /// <summary>
        /// This retrieves all Product Selection filter sections and filter items.
        /// </summary>
        /// <returns>A single DataSet containing all Product Selection filter sections and items.</returns>
        DataSet GetFilterSectionsAndItems(int catalogID);

        /// <summary>
        /// Retrieves all Audiology Instrument data, including all mappings, for initial construction of all product information in memory for use with Product Selection methods.
        /// </summary>
        /// <param name="catalogID">Apollo sound board catalog ID.</param>
        /// <param name="audInstGroupIDs">This array of audiology instrument group ID's is used as an additional filter on the results.</param>
        /// <returns>Returns all Audiology Instrument data, including all mappings.</returns>
        DataTable GetProductInitialSelectionData(int catalogID, int[] audInstGroupIDs);
    }
}
