using System.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Resources;

namespace Zenrovio.Hia.Audiology.Data
{
	/// <summary>
	/// This interface allows Infomatix access to the Product Catalog naming conventions
	/// in the database.
	/// </summary>
	public interface IAudiologyNamingData
    {
        #region Methods

        /// <summary>
        /// Given a circuit features identifier, returns the fully qualified
        /// circuit features lookup information.
        /// </summary>
        /// <param name="circuitFeaturePackageID">
        /// The circuit features identifier of the instrument to lookup.
        /// </param>
        /// <returns>
        /// A data reader containing the instruments circuit features lookup information.
        /// </returns>
        IDataReader LookupCircuitFeaturesForOnePackage(int circuitFeaturePackageID);

        /// <summary>
        /// Given a product catalog line information identifier, returns the fully qualified
        /// product line information lookup information.
        /// </summary>
        /// <param name="productLineIncludeID">
        /// The IDATE identifier of the instrument to lookup.
        /// </param>
        /// <returns>
        /// A data reader containing the instruments PRODUCTLINES lookup information.
        /// </returns>
        IDataReader LookupMasterProductLineForProductLineInclude(int productLineIncludeID);

        /// <summary>
        /// Given a product catalog line information identifier, returns the fully qualified
        /// untranslated catalog name lookup information.
        /// </summary>
        /// <param name="productLineIncludeID">
        /// The product line include identifier of the instrument to lookup.
        /// </param>
        /// <returns>
        /// A data reader containing the instruments CatalogName lookup information.
        /// </returns>
        IDataReader LookupUntranslatedCatalogNameForProductLineInclude(int productLineIncludeID);

        /// <summary>
        /// Given a catalog ID, returns the fully qualified untranslated catalog name lookup information.
        /// </summary>
        /// <param name="catalogID">
        /// The catalog ID of the instrument to lookup.
        /// </param>
        /// <returns>
        /// A data reader containing the instruments CatalogName lookup information.
        /// </returns>
        IDataReader LookupUntranslatedCatalogNameForCatalogID(int catalogID);

        /// <summary>
        /// Given a design group identifier, returns the fully qualified
        /// design group lookup information.
        /// </summary>
        /// <param name="designGroupID">
        /// The design group identifier of the instrument to lookup.
        /// </param>
        /// <returns>
        /// A data reader containing the instruments DESIGNGROUPPOS lookup information.
        /// </returns>
        IDataReader LookupDesignGroupName(int designGroupID);

        /// <summary>
        /// Given a product family identifier, returns the fully qualified
        /// product family lookup information.
        /// </summary>
        /// <param name="productFamilyID">
        /// The product family identifier of the instrument to lookup.
        /// </param>
        /// <returns>
        /// A data reader containing the instruments product family lookup information.
        /// </returns>
        IDataReader LookupProductFamilyName(int productFamilyID); 

        /// <summary>
        /// Given a product line identifier, returns the fully qualified
        /// product line lookup information.
        /// </summary>
        /// <param name="masterProductLineID">
        /// The master product line identifier of the instrument to lookup.
        /// </param>
        /// <returns>
        /// A data reader containing the instruments product line lookup information.
        /// </returns>
        IDataReader LookupMasterProductLineName(int masterProductLineID);
        
        /// <summary>
        /// Given a char18/aude configuration, returns the fully qualified
        /// power rating lookup information.
        /// </summary>
        /// <param name="productFamilyID">
        /// The product family identifier of the instrument to lookup.
        /// </param>
        /// <param name="peakOutput">
        /// The PeakOutput of the instrument to lookup.
        /// </param>
        /// <param name="gain">
        /// The Gain of the instrument to lookup.
        /// </param>
        /// <param name="slope">
        /// The Slope of the instrument to lookup.
        /// </param>
        /// <param name="style">
        /// The Style Id of the instrument to lookup.
        /// </param>
        /// <param name="productLine">
        /// The ProductLine Id of the instrument to lookup.
        /// </param>
        /// <returns>
        /// A data reader containing the instruments power rating lookup information.
        /// </returns>
        IDataReader LookupPowerRating(int productFamilyID,
                    int peakOutput,
                    int gain,
                    string slope,
                    int style,
                    int productLine);
        
        /// <summary>
        /// Given a char18/aude configuration, returns the fully qualified
        /// big picture images lookup information.
        /// </summary>
        /// <param name="config">
        /// The char18 configuration of the instrument to lookup.
        /// </param>
        /// <param name="hearingInstrumentID">
        /// The hearing instrument ID of the instrument to lookup.
        /// </param>
        /// <param name="designGroupID">
        /// The design group ID of the instrument to lookup.
        /// </param>
        /// <param name="circuitFeaturePackageID">
        /// The circuit feature of the instrument to lookup.
        /// </param>
        /// <param name="sideOfImage">
        /// The side of the instrument to lookup.
        /// </param>
        /// <returns>
        /// A data reader containing the instruments big picture lookup information.
        /// </returns>
        IDataReader GetHearingInstrumentPictureLarge(AudiologyInstrumentConfig config, 
                                                int hearingInstrumentID,
                                                int designGroupID,
                                                int circuitFeaturePackageID,
                                                Side sideOfImage);

        /// <summary>
        /// Given a char18/aude configuration, returns the fully qualified
        /// small picture images lookup information.
        /// </summary>
        /// <param name="config">
        /// The char18 configuration of the instrument to lookup.
        /// </param>
        /// <param name="hearingInstrumentID">
        /// The hearing instrument ID of the instrument to lookup.
        /// </param>
        /// <param name="designGroupID">
        /// The design group ID of the instrument to lookup.
        /// </param>
        /// <param name="circuitFeaturePackageID">
        /// The circuit feature of the instrument to lookup.
        /// </param>
        /// <param name="sideOfImage">
        /// The side of the instrument to lookup.
        /// </param>
        /// <returns>
        /// A data reader containing the instruments small picture lookup information.
        /// </returns>
        IDataReader GetHearingInstrumentPictureSmall(AudiologyInstrumentConfig config, 
            int hearingInstrumentID,
            int designGroupID,
            int circuitFeaturePackageID,
            Side sideOfImage);

        /// <summary>
        /// Given a min product family and style identifier, returns the fully qualified
        /// product tooling drawing images lookup information.
        /// </summary>
        /// <param name="productFamily">
        /// The product family identifier of the instrument to lookup.
        /// </param>
        /// <param name="style">
        /// The style identifier of the instrument to lookup.
        /// </param>
        /// <param name="sideOfImage">
        /// The side of the mold to lookup.
        /// </param>
        /// <returns>
        /// A data reader containing the instruments product tooling images lookup information.
        /// </returns>
        IDataReader GetEarmoldPictureData(int productFamily,
                                          int style,
                                          Side sideOfImage);

        /// <summary>
        /// Given an option key, returns the fully qualified
        /// product tooling drawing images lookup information.
        /// </summary>
        /// <param name="optionKey">
        /// The option key of the mold to lookup.
        /// </param>
        /// <returns>
        /// A data reader containing the instruments product tooling images lookup information.
        /// </returns>
        IDataReader GetEarmoldPictureData(int optionKey);

        #endregion
	}
}
