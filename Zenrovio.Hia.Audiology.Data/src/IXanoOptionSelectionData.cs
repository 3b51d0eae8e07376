using Zenrovio.Framework.Data;
using Zenrovio.Hia.Audiology.Definition;
using System.Data;

namespace Zenrovio.Hia.Audiology.Data {
    /// <summary>
    /// Definition of the XANO option selection data contract
    /// </summary>
    public interface IXanoOptionSelectionData : IGenericData {
        /// <summary>
        /// Gets an option object by its option ID
        /// </summary>
        /// <param name="optionID">The option identifier</param>
        /// <returns>an IDataReader object containing the record</returns>
        IDataReader GetSingleOption(int optionID);

        /// <summary>
        /// Gets a value containing the option selection data for the style, color and size
        /// </summary>
        /// <param name="catalogId">The catalog identifier</param>
        /// <param name="hearingAidConfigurationId">The hearing aid type identifier</param>
        /// <returns>a dataset containing the option selection data</returns>
        DataSet GetOptionSelectionData(int catalogId, int hearingAidConfigurationId);

        /// <summary>
        /// Gets the option image by its option ID
        /// </summary>
        /// <param name="optionID">The option identifier</param>
        /// <returns>an IDataReader object containing the image record</returns>
        IDataReader GetOptionBase64Image(int optionID);

        /// <summary>
        /// Gets a data table containing the option images for the specified option value ids
        /// </summary>
        /// <param name="optionValueIDs">A comma delimited list of option value IDs</param>
        /// <returns>a data table of option property images</returns>
        DataTable GetOptionPropertyImages(string optionValueIDs);

        /// <summary>
        /// Get the circuit features within a circuit feature package
        /// </summary>
        /// <param name="circuitFeaturePackageID">The circuit feature package identifier</param>
        /// <returns>a datareader with the circuit features based on the circuit feature package id</returns>
        IDataReader GetCircuitFeaturesWithinCircuitFeaturePackage(int circuitFeaturePackageID);

        /// <summary>
        /// Gets the options for a group by the group ID
        /// </summary>
        /// <param name="groupID">The option group identifier</param>
        /// <returns>an IDataReader object containing a list of options in the group</returns>
        IDataReader GetOptionsForGroup(int groupID);

        /// <summary>
        /// Gets an option record by option abbreviation
        /// </summary>
        /// <param name="optionAbbreviation">The option abbreviation</param>
        /// <returns>an IDataReader object containing a single option</returns>
        IDataReader GetOptionByOptionAbbreviation(string optionAbbreviation);

        /// <summary>
        /// Gets all options specified in Apollo's RG_option table
        /// </summary>
        /// <returns>an IDataReader object containing all the options from the RG_Option table</returns>
        IDataReader GetAllOptions();

        /// <summary>
        /// Sorts a list of options by their defined option order.
        /// </summary>
        /// <param name="commaSeparatedListOfAbbreviations">Any comma separated list of option abbreviations.</param>
        /// <returns>DataTable with a list of the sorted options.</returns>
        DataTable SortListOfOptions(string commaSeparatedListOfAbbreviations);

        /// <summary>
        /// Gets the part number for an instrument configuration by the audiology instrument group ID that is not available
        /// in the AudiologyInstrumentConfig model
        /// </summary>
        /// <param name="aiConfig">The audiology instrument configuration</param>
        /// <param name="caseColorOptionID">The case color option identifier</param>
        string GetPartNumber(AudiologyInstrumentConfig aiConfig, int caseColorOptionID);

        /// <summary>
        /// Returns the circuit feature IDs for a comma separated list of option IDs.
        /// </summary>
        /// <param name="commaSeparatedOptionIDList">Any comma separated list of option IDs.</param>
        IDataReader GetCircuitFeatureIDsFromOptionIDs(string commaSeparatedOptionIDList);

        /// <summary>
        /// Returns a datareader of distinct circuit feature package options based upon the array list of circuit feature IDs.
        /// </summary>
        /// <remarks>NOTE: the quantity of each option, can vary depending upon the circuient feature.  It may return
        /// one or more records of an option based upon the amount of circuit features it contains</remarks>
        /// <param name="circuitFeatureIDs">Array of circuit feature IDs to locate within the circuit feature package options.</param>
        /// <returns>IDataReader of matching circuit feature package options</returns>
        IDataReader GetCircuitFeaturePackageIDFromCircuitFeatureIDs(int[] circuitFeatureIDs);

        /// <summary>
        /// Given a productFamilyID and styleID group mapping, translates the old default option circuit feature package ID to
        /// a new circuit feature package ID.  If not found or non-existent mapping, returns the same value passed in.
        /// </summary>
        /// <param name="productFamilyID">The product family ID to locate.</param>
        /// <param name="styleID">The style ID to locate.</param>
        /// <param name="mappedCircuitFeaturePackageID">The circuit feature package ID to translate.</param>
        int TranslateCircuitFeaturePackageFromOptionLookup(int productFamilyID, int styleID, int mappedCircuitFeaturePackageID);

        /// <summary>
        /// Gets the default options based upon the product family, style, case color, gain, peak output and slope
        /// </summary>
        /// <param name="ProductFamilyID">The product family identifier</param>
        /// <param name="StyleID">The style identifier</param>
        /// <param name="PeakOutput">The peak output</param>
        /// <param name="Gain">The gain</param>
        /// <param name="Slope">The slope</param>
        /// <returns>a data set containing the default options within a Dataset named Options</returns>
        DataSet GetDefaultOptions(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope);
    }
}
