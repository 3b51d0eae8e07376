using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Resources;
using System.Data;

namespace Zenrovio.Hia.Audiology.Data
{
	/// <summary>
	/// Builder checks that validate an instrument config against the catalog options.
	/// </summary>
	public interface ILassenInstrumentBuilderData
    {
        #region Methods
		
		/// <summary>
		/// Queries  the Database for the circuit features by circuitFeaturePackageID
		/// </summary>
        /// <param name="circuitFeatureID">the circuit feature package id</param>
        /// <returns>a datareader containing the circuitfeatures according to the circuitFeatureID</returns>
        IDataReader GetCircuitFeaturesByPackage(int circuitFeatureID);

		/// <summary>
		/// Check options against AIC's for validation.
		/// </summary>
		/// <param name="audiologyInstrumentConfig">the audiology instrument config with a circuit feature not null</param>
		/// <returns>A datareader containing the matches of the AIC's to the options rows</returns>
		IDataReader GetHearingInstrumentConfig(AudiologyInstrumentConfig audiologyInstrumentConfig);

        /// <summary>
        /// Returns the aic's deemed ineligible for building
        /// </summary>
        /// <param name="audiologyInstrumentConfig">the incomplete aic</param>
        /// <returns></returns>
        string GetInstrumentConfigError(AudiologyInstrumentConfig audiologyInstrumentConfig);
		#endregion
    }
}
