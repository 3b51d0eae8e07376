using System;
using System.Collections;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Resources;

namespace Zenrovio.Hia.Audiology.Data
{
	/// <summary>
	/// Parameter set queries for one instrument configuration, one query for each kind of set.
	/// </summary>
	public interface IAudiologyParametersData
    {
        #region Methods

        /// <summary>
        /// Version of the manufacturing parameter set chosen for this configuration.
        /// </summary>
        int GetManufacturingParameterSetVersion(AudiologyInstrumentConfig aic);

        /// <summary>
        /// Factory method create and loads a parameter set given the AudiologyInstrumentConfig class
        /// and the parameter set memory index
        /// </summary>
        /// <param name="MemoryIndex">
        /// The index of parameter set to load.
        /// </param>
        /// <param name="ProductFamilyID">Product filament Id of an instrument.</param>
        /// <param name="StyleID">Style ID.</param>
        /// <param name="PeakOutput">Peak output.</param>
        /// <param name="Gain">Gain.</param>
        /// <param name="Slope">The instrument slope.</param>
        /// <param name="DesignGroupID">Design group ID.</param>
        /// <param name="CircuitFeaturePackageID">Circuit feature package ID.></param>
        /// <param name="FWConfigString">Firmware configuration string.</param>
        /// <returns>A string[] array containing data to be used as a parameter set.</returns>
        string[] GetBestFitParameterSet(int MemoryIndex
                                       , int ProductFamilyID
                                       , int StyleID
                                       , int PeakOutput
                                       , int Gain
                                       , string Slope
                                       , int DesignGroupID
                                       , int CircuitFeaturePackageID
                                       , string FWConfigString);

        /// <summary>
        /// Factory method create and loads a branding parameter set given the AudiologyInstrumentConfig class
        /// and the parameter set memory index
        /// </summary>
        /// <param name="ProductFamilyID">Product filament Id of an instrument.</param>
        /// <param name="StyleID">Style ID.</param>
        /// <param name="PeakOutput">Peak output.</param>
        /// <param name="Gain">Gain.</param>
        /// <param name="Slope">The instrument slope.</param>
        /// <param name="DesignGroupID">Design group ID.</param>
        /// <param name="CircuitFeaturePackageID">Circuit feature package ID.></param>
        /// <param name="FWConfigString">Firmware configuration string.</param>
        /// <returns>A string[] array containing data to be used as a parameter set.</returns>
        string[] GetBrandingParameterSet(int ProductFamilyID
                                         , int StyleID
                                         , int PeakOutput
                                         , int Gain
                                         , string Slope
                                         , int DesignGroupID
                                         , int CircuitFeaturePackageID
                                         , string FWConfigString);

        /// <summary>
        /// Factory method create and loads the performance parameter set given the AudiologyInstrumentConfig class.
        /// </summary>
        /// <param name="ProductFamilyID">Product filament Id of an instrument.</param>
        /// <param name="StyleID">Style ID.</param>
        /// <param name="PeakOutput">Peak output.</param>
        /// <param name="Gain">Gain.</param>
        /// <param name="Slope">The instrument slope.</param>
        /// <param name="DesignGroupID">Design group ID.</param>
        /// <param name="CircuitFeaturePackageID">Circuit feature package ID.></param>
        /// <param name="FWConfigString">Firmware configuration string.</param>
        /// <returns>An ArrayList containing a single String (string[]), which is the parameter set array.</returns>
        List<string> GetPerformanceParameterSet(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID, string FWConfigString);

        /// <summary>
        /// Factory method create and loads the compression threshold parameter set given the AudiologyInstrumentConfig class.
        /// </summary>
        /// <param name="ProductFamilyID">Product filament Id of an instrument.</param>
        /// <param name="StyleID">Style ID.</param>
        /// <param name="PeakOutput">Peak output.</param>
        /// <param name="Gain">Gain.</param>
        /// <param name="Slope">The instrument slope.</param>
        /// <param name="DesignGroupID">Design group ID.</param>
        /// <param name="CircuitFeaturePackageID">Circuit feature package ID.></param>
        /// <param name="FWConfigString">Firmware configuration string.</param>
        /// <returns>An ArrayList containing a single String (string[]), which is the parameter set array.</returns>
        List<string> GetCompressionThresholdParameterSet(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID, string FWConfigString);

        /// <summary>
        /// Factory method create and loads the creation parameter set given the AudiologyInstrumentConfig class.
        /// </summary>
        /// <param name="ProductFamilyID">Product filament Id of an instrument.</param>
        /// <param name="StyleID">Style ID.</param>
        /// <param name="PeakOutput">Peak output.</param>
        /// <param name="Gain">Gain.</param>
        /// <param name="Slope">The instrument slope.</param>
        /// <param name="DesignGroupID">Design group ID.</param>
        /// <param name="CircuitFeaturePackageID">Circuit feature package ID.></param>
        /// <param name="FWConfigString">Firmware configuration string.</param>
        /// <returns>An ArrayList containing Strings (string[]), each of which is a parameter set array.</returns>
        List<string> GetCreationParameters(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID, string FWConfigString);

        /// <summary>
        /// Factory method create and loads the branding parameter set given the AudiologyInstrumentConfig class.
        /// </summary>
        /// <param name="ProductFamilyID">Product filament Id of an instrument.</param>
        /// <param name="StyleID">Style ID.</param>
        /// <param name="PeakOutput">Peak output.</param>
        /// <param name="Gain">Gain.</param>
        /// <param name="Slope">The instrument slope.</param>
        /// <param name="DesignGroupID">Design group ID.</param>
        /// <param name="CircuitFeaturePackageID">Circuit feature package ID.></param>
        /// <param name="FWConfigString">Firmware configuration string.</param>
        /// <returns>An ArrayList containing Strings (string[]), each of which is a parameter set array.</returns>
        List<string> GetBrandingParameters(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID, string FWConfigString);


        /// <summary>
        /// Factory method create and loads the full on gain parameter set given the AudiologyInstrumentConfig class.
        /// </summary>
        /// <param name="ProductFamilyID">Product filament Id of an instrument.</param>
        /// <param name="StyleID">Style ID.</param>
        /// <param name="PeakOutput">Peak output.</param>
        /// <param name="Gain">Gain.</param>
        /// <param name="Slope">The instrument slope.</param>
        /// <param name="DesignGroupID">Design group ID.</param>
        /// <param name="CircuitFeaturePackageID">Circuit feature package ID.></param>
        /// <param name="FWConfigString">Firmware configuration string.</param>
        /// <returns>An ArrayList containing Strings (string[]), each of which is a parameter set array.</returns>
        List<string> GetFullOnGainParameters(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID, string FWConfigString);

        /// <summary>
        /// Factory method create and loads the ship setting parameter set given the AudiologyInstrumentConfig class.
        /// </summary>
        /// <param name="ProductFamilyID">Product filament Id of an instrument.</param>
        /// <param name="StyleID">Style ID.</param>
        /// <param name="PeakOutput">Peak output.</param>
        /// <param name="Gain">Gain.</param>
        /// <param name="Slope">The instrument slope.</param>
        /// <param name="DesignGroupID">Design group ID.</param>
        /// <param name="CircuitFeaturePackageID">Circuit feature package ID.></param>
        /// <param name="FWConfigString">Firmware configuration string.</param>
        /// <returns>An ArrayList containing Strings (string[]), each of which is a parameter set array.</returns>
        List<string> GetShipSettingParameters(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID, string FWConfigString);

        /// <summary>
        /// Factory method create and loads the DFOG creation parameter set given the AudiologyInstrumentConfig class.
        /// </summary>
        /// <param name="ProductFamilyID">Product filament Id of an instrument.</param>
        /// <param name="StyleID">Style ID.</param>
        /// <param name="PeakOutput">Peak output.</param>
        /// <param name="Gain">Gain.</param>
        /// <param name="Slope">The instrument slope.</param>
        /// <param name="DesignGroupID">Design group ID.</param>
        /// <param name="CircuitFeaturePackageID">Circuit feature package ID.></param>
        /// <param name="FWConfigString">Firmware configuration string.</param>
        /// <returns>An ArrayList containing Strings (string[]), each of which is a parameter set array.</returns>
        List<string> GetDFOGCreationParameters(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID, string FWConfigString);
        #endregion

        /// <summary>
        /// returns a list of non roxanne instruments that have parameter sets
        /// </summary>
        /// <returns></returns>
        Hashtable GetNonRoxoInstrumentsThatHaveParameterSets();
	}
}
