using System.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Resources;

namespace Zenrovio.Hia.Audiology.Data
{
    /// <summary>
    /// Maps between an instrument's catalog configuration fields and its engineering instrument ID.
    /// </summary>
    public interface IAudiologyAdapterData
	{
        #region Methods
        /// <summary>
        /// Given a configuration in char18 format, returns the matching
        /// engineering instrument ID.
        /// </summary>
        /// <param name="ProductFamilyID">
        /// The Product Family ID of the instrument to lookup.
        /// </param>
        /// <param name="StyleID">
        /// The Style ID of the instrument to lookup.
        /// </param>
        /// <param name="PeakOutput">
        /// The Peak Output of the instrument to lookup.
        /// </param>
        /// <param name="Gain">
        /// The Gain of the instrument to lookup.
        /// </param>
        /// <param name="Slope">
        /// The Slope of the instrument to lookup.
        /// </param>
        /// <param name="DesignGroupID">
        /// The DesignGroupID of the instrument to lookup.
        /// </param>
        /// <param name="CircuitFeaturePackageID">
        /// The CircuitFeaturePackageID of the instrument to lookup.
        /// </param>
        /// <returns>An engineering instrument ID.</returns>
        int AudiologyConfigToEngineeringInstrumentID(int ProductFamilyID
                                                   , int StyleID
                                                    , int PeakOutput
                                                    , int Gain
                                                    , string Slope
                                                    , int DesignGroupID
                                                    , int CircuitFeaturePackageID);

        /// <summary>
        /// Given an engineering instrument ID returns the identify fields
        /// </summary>
        /// <param name="EngineeringInstrumentID">
        /// The engineering instrument to lookup.
        /// identify fields.</param>
        /// <returns>The data reader holding the identify fields.</returns>
        IDataReader EngineeringIDToIndentifyFields(int EngineeringInstrumentID);
        #endregion
	}
}
