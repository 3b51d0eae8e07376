using System;
using System.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Resources;

using Zenrovio.Framework.Data;

namespace Zenrovio.Hia.Audiology.Data
{
	/// <summary>
	/// This interface allows Infomatix access to the database of options.
	/// </summary>
	public interface IAudiologyOptionSelectionData : IGenericData
    {
        #region Methods

        /// <summary>
        /// Returns the fully qualified lookup information for a single option
        /// </summary>
        /// <param name="optionID">
        /// The option ID of the instrument option to lookup.
        /// </param>
        /// <returns>
        /// A data reader containing the instruments option lookup information.
        /// </returns>
        IDataReader GetSingleOption(int optionID);

        /// <summary>
        /// Returns the fully qualified lookup information for a given 
        /// option.  The option is a combination of the catalog item and the
        /// design group.
        /// </summary>
        /// <param name="catalogItemID">
        /// The identifier of the instrument catalog item
        /// to lookup.
        /// </param>
        /// <param name="designGroupID">
        /// The identifier of the instruments design
        /// group.
        /// </param>
        /// <param name="workOrderType">Work Order Type</param>
        /// <returns>
        /// A data reader containing the instruments options.
        /// </returns>
        DataSet GetOptionSelectionData(int catalogItemID, int designGroupID, DateTime createdDate, bool includeInternalUseOptions, int workOrderType, int remakeGroupIDToUnion);

        /// <summary>
        /// Returns the fully qualified lookup information a single option's
        /// base64 image
        /// </summary>
        /// <param name="optionID">
        /// The identifier of the instruments option to lookup.
        /// </param>
        /// <returns>
        /// A data reader containing the instruments option base64 image.
        /// </returns>
        IDataReader GetOptionBase64Image(int optionID);

        /// <summary>
        /// Returns the fully qualified lookup information for a given 
        /// option.  The option is a combination of the catalog item and the
        /// design group.
        /// </summary>
        /// <param name="optionValueIDs">
        /// comma-delimited string of values (case sensitive) to search the optionbases table for
        /// eg, 'Large = T, Short = T'
        /// </param>
        /// <returns>
        /// A data reader containing the instruments options.
        /// </returns>
        DataTable GetOptionPropertyImages(string optionValueIDs);
        
        /// <summary>
        /// Returns the fully qualified lookup information for a given 
        /// circuit features package.  The package is an collection of 
        /// circuit features supported by a set of hearing instruments.
        /// </summary>
        /// <param name="circuitFeaturePackageID">
        /// The identifier of the instruments circuit feature
        /// package.
        /// </param>
        /// <returns>
        /// A data reader containing the instruments circuit features.
        /// </returns>
        IDataReader GetCircuitFeaturesWithinCircuitFeaturePackage(int circuitFeaturePackageID);

        /// <summary>
        /// Returns the fully qualified lookup information for a given 
        /// feature group.
        /// </summary>
        /// <param name="groupID">
        /// The identifier of the instruments feature group.
        /// </param>
        /// <returns>
        /// A data reader containing the instruments option.
        /// </returns>
        IDataReader GetOptionsForGroup(int groupID);
        
        /// <summary>
        /// Returns an option given its abbrieviation
        /// </summary>
        /// <param name="optionAbbreviation">
        /// The abbreviation of the instrument option to lookup.
        /// </param>
        /// <returns>
        /// A data reader containing the instruments option lookup information.
        /// </returns>
        IDataReader GetOptionByOptionAbbreviation(string optionAbbreviation);       
        
        ////<summary>
        ////Returns all the options in the database
        ////</summary>
        ////<returns>
        ////An datareader containing all the options in the database
        ////</returns>
        IDataReader GetAllOptions(); 

        /// <summary>
        /// Returns the options in a list sorted by the positions from the database.
        /// </summary>
        /// <param name="commaSeparatedListOfAbbreviations">
        /// The list of option abbreviations to be sorted  
        /// </param>
        /// <returns>Returns the options in a list sorted by the positions from the database.</returns>
        DataTable SortListOfOptions(string commaSeparatedListOfAbbreviations);

        ////<summary>
        ////Factory method to get Part number from DB
        ////</summary>
        ////<param name="aiConfig">the audiology Instrument Config</param>
        ////<param name="caseColorOptionID">the case color option Id</param>
        ////<returns>A string to be used as the part number</returns>
        string GetPartNumber(AudiologyInstrumentConfig aiConfig, int caseColorOptionID);    

        ////<summary>
        ////Factory method to get an IDataReader given the optionIDs
        ////</summary>
        ////<param name="commaSeparatedOptionIDList">the optionIDList separated by commas </param>
        ////<returns>A datareader to contain the query on the Circuit Featues</returns>
        IDataReader GetCircuitFeatureIDsFromOptionIDs(string commaSeparatedOptionIDList);

        ////<summary>
        ////Factory Method to get the CircuitFeaturePackageID from an  array of circuitfeaturesIDs
        ////</summary>
        ////<param name="circuitFeatureIDs"> integer array of circuitFeatureID </param>
        ////<returns>CircuitFeaturePackageID </returns>
        IDataReader GetCircuitFeaturePackageIDFromCircuitFeatureIDs(int[] circuitFeatureIDs);  

        ////<param name="mappedCircuitFeaturePackageID">the circuit Feature Package id</param>
        ////<param name="productFamilyID">the Product Family ID of the instrument</param> 
        ////<param name="styleID">the StyleID of the instrument</param> 
        ////<returns>Translates CircuitFeaturePackage from the OptionLookup table</returns>
        int TranslateCircuitFeaturePackageFromOptionLookup(int productFamilyID, int styleID, int mappedCircuitFeaturePackageID);
              

        ////<summary>
        ////Factory method to get default options
        ////</summary>
        ////<param name="ProductFamilyID">The product family ID of the instrument</param>
        ////<param name="StyleID">the style ID of the instrument</param>
        ////<param name="PeakOutput">the peak output of the instrument</param>
        ////<param name="Gain">the gain of the instrument</param>
        ////<param name="Slope">the slope of the instrument</param>
        ////<returns></returns>
        DataSet GetDefaultOptions(int ProductFamilyID, 
                                    int StyleID, 
                                   int PeakOutput, 
                                   int Gain, 
                                   string Slope);

        #endregion
    }
}
