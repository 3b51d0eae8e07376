/*
 * Builds hearing instrument objects and answers product questions about them. Each create method
 * turns its input into an AudiologyInstrumentConfig, or the other way into an identity MDA, and
 * uses the config's ProductFamilyID to pick an IInstrumentBuilder through CreateInstrumentBuilder.
 * That builder then does the real construction. Before it builds, the builder gets a parameter
 * caching flag when it supports one. The same class reads product selection data to list the
 * receiver matrices a product offers, and keeps a lock-guarded static cache of memory counts per
 * circuit feature package. It also checks whether two instruments or firmware configurations
 * match, or can be fitted together binaurally.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    using Zenrovio.Hia.Audiology.Data;
    using Zenrovio.Hia.Audiology.Definition;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Xml;

    /// <summary>
    /// Class to build all Audiology Instrument Managed Software products
    /// </summary>
    public partial class AudiologyInstrumentBuilder
    {
        /// <summary>
        /// The number of memories for circuit feature package i ds
        /// </summary>
        public static Dictionary<int, int> _numberOfMemoriesForCircuitFeaturePackageIDs;

        /// <summary>
        /// limit the builder cache
        /// </summary>
        public static void LimitBuilderCache() => _limitBuilderCache = true;

        /// <summary>
        /// Creates the instrument.
        /// </summary>
        /// <param name="audiologyInstrumentConfig">The audiology instrument configuration.</param>
        /// <param name="firmwareDefinitionType"></param>
        /// <returns>Zenrovio.Hia.Audiology.Instrument.AudiologyInstrumentBase</returns>
        public static IAudiologyInstrument CreateInstrument(Hia.Audiology.Definition.AudiologyInstrumentConfig audiologyInstrumentConfig, Zenrovio.Framework.FirmwareDefinitionType firmwareDefinitionType)
        {
            // Streaming definitions use the overload that takes a firmware configuration, passed
            // as null here. That runs the builder's single-argument CreateInstrument with
            // keepMemoryDataSynced left at true, so caching stays off. Every other definition type
            // goes down the firmware-data path.
            if (firmwareDefinitionType == Zenrovio.Framework.FirmwareDefinitionType.Streaming)
            {
                return CreateInstrument(audiologyInstrumentConfig, null);
            }

            return CreateInstrumentWithFirmwareData(audiologyInstrumentConfig);
        }

        /// <summary>
        /// Creates the instrument with firmware data.
        /// </summary>
        /// <param name="audiologyInstrumentConfig">The audiology instrument configuration.</param>
        /// <returns>Zenrovio.Hia.Audiology.Instrument.AudiologyInstrumentBase</returns>
        public static IAudiologyInstrument CreateInstrumentWithFirmwareData(Hia.Audiology.Definition.AudiologyInstrumentConfig audiologyInstrumentConfig)
        {
            // No caching flag is set on this path, so the builder keeps whatever
            // UseParameterCaching value it already has.
            IInstrumentBuilder builder = CreateInstrumentBuilder(audiologyInstrumentConfig.ProductFamilyID);
            var instrument = builder.CreateInstrumentWithFirmwareData(audiologyInstrumentConfig);
            return instrument;
        }

        /// <summary>
        /// Creates the instrument.
        /// </summary>
        /// <param name="audiologyInstrumentConfig">The audiology instrument configuration.</param>
        /// <param name="firmwareConfig">The firmware configuration.</param>
        /// <param name="keepMemoryDataSynced">if set to <c>true</c> [keep memory data synced].</param>
        /// <returns>Zenrovio.Hia.Audiology.Instrument.AudiologyInstrumentBase</returns>
        public static IAudiologyInstrument CreateInstrument(Hia.Audiology.Definition.AudiologyInstrumentConfig audiologyInstrumentConfig, Hia.Audiology.Definition.IFirmwareConfiguration firmwareConfig = null, bool keepMemoryDataSynced = true)
        {
            IInstrumentBuilder builder = CreateInstrumentBuilder(audiologyInstrumentConfig.ProductFamilyID);

            // Only builders that implement ICachingInstrumentBuilder get the flag. Caching is on
            // exactly when the caller does not need memory data kept in sync. With the default of
            // true, UseParameterCaching becomes false.
            ICachingInstrumentBuilder cachingBuilder = builder as ICachingInstrumentBuilder;
            if (cachingBuilder != null)
            {
                cachingBuilder.UseParameterCaching = !keepMemoryDataSynced;
            }

            IAudiologyInstrument instrument;
            // A null firmware configuration picks the builder's config-only overload. Otherwise
            // the firmware configuration is passed through as well.
            if (firmwareConfig == null)
            {
                instrument = builder.CreateInstrument(audiologyInstrumentConfig);
            }
            else
            {
                instrument = builder.CreateInstrument(audiologyInstrumentConfig, firmwareConfig);
            }

            return instrument;
        }

        /// <summary>
        /// Creates the instrument from inner read.
        /// </summary>
        /// <param name="audiologyInstrumentConfig">The audiology instrument configuration.</param>
        /// <param name="innerInstrument">The inner instrument.</param>
        /// <param name="keepMemoryDataSynced">if set to <c>true</c> [keep memory data synced].</param>
        /// <returns>Zenrovio.Hia.Audiology.Instrument.AudiologyInstrumentBase</returns>
        public static IAudiologyInstrument CreateInstrumentFromRead(Hia.Audiology.Definition.AudiologyInstrumentConfig audiologyInstrumentConfig, object innerInstrument, bool keepMemoryDataSynced = true)
        {
            // The inner-instrument path needs both the identity and the config, so the identity is
            // derived from the config first.
            IAudiologyIdentityMda identity = ConvertAudiologyInstrumentConfigToAudiologyInstrumentIdentity(audiologyInstrumentConfig);

            return AudiologyInstrumentBuilder.CreateInstrumentWithInnerInstrument(identity, audiologyInstrumentConfig, innerInstrument, keepMemoryDataSynced);
        }

        /// <summary>
        /// Creates the instrument.
        /// </summary>
        /// <param name="identity">The audiology identity.</param>
        /// <param name="fittingMda">The fitting MDA.</param>
        /// <param name="firmwareConfig">The firmware configuration.</param>
        /// <param name="keepMemoryDataSynced">if set to <c>true</c> [keep memory data synced].</param>
        /// <returns>Zenrovio.Hia.Audiology.Instrument.AudiologyInstrumentBase</returns>
        public static IAudiologyInstrument CreateInstrument(IAudiologyIdentityMda identity, IFittingMda fittingMda, Hia.Audiology.Definition.IFirmwareConfiguration firmwareConfig, bool keepMemoryDataSynced = true)
        {
            // The identity and the fitting MDA together produce the config. Its ProductFamilyID
            // chooses the builder, and the config is also passed to that builder next to the
            // original identity and fitting MDA.
            Hia.Audiology.Definition.AudiologyInstrumentConfig audCfg = ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(identity, fittingMda);
            IInstrumentBuilder builder = AudiologyInstrumentBuilder.CreateInstrumentBuilder(audCfg.ProductFamilyID);

            ICachingInstrumentBuilder cachingBuilder = builder as ICachingInstrumentBuilder;
            if (cachingBuilder != null)
            {
                cachingBuilder.UseParameterCaching = !keepMemoryDataSynced;
            }
            
            IAudiologyInstrument instrument = builder.CreateInstrument(identity, fittingMda, audCfg, firmwareConfig);
            ((AudiologyInstrumentBase)instrument).SetIdentityMDA(identity);
            return instrument;
        }

        /// <summary>
        /// Creates the instrument.
        /// </summary>
        /// <param name="identity">The audiology identity.</param>
        /// <param name="keepMemoryDataSynced">if set to <c>true</c> [keep memory data synced].</param>
        /// <returns>Zenrovio.Hia.Audiology.Instrument.AudiologyInstrumentBase</returns>
        public static IAudiologyInstrument CreateInstrument(IAudiologyIdentityMda identity, bool keepMemoryDataSynced = true)
        {
            // Only the identity is converted here, with no fitting MDA. The builder then gets just
            // the resulting config.
            var audCfg = ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(identity);
            IInstrumentBuilder builder = CreateInstrumentBuilder(audCfg.ProductFamilyID);

            var cachingBuilder = builder as ICachingInstrumentBuilder;
            if (cachingBuilder != null)
            {
                cachingBuilder.UseParameterCaching = !keepMemoryDataSynced;
            }

            var instrument = builder.CreateInstrument(audCfg);
            ((AudiologyInstrumentBase)instrument).SetIdentityMDA(identity);
            return instrument;
        }

        /// <summary>
        /// Both MDA strings are XML text. Each is encoded as UTF-8 into a memory stream, parsed,
        /// and then handed to the identity/fitting overload with memory data kept synced, which
        /// means no parameter caching.
        /// </summary>
        public static IAudiologyInstrument CreateInstrumentFromNextGenDeserialization(IFirmwareConfiguration firmwareConfigurationFromNextGen, String audiologyIdentityMdaFromNextGen, String fittingMdaFromNextGen)
        {
            XmlReader xmrIdentityMda = XmlReader.Create(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(audiologyIdentityMdaFromNextGen)));
            // The as cast gives null when the parsed identity does not implement
            // IAudiologyIdentityMdaV1, and that value is passed on unchanged.
            IAudiologyIdentityMdaV1 identity = AudiologyIdentityMdaBase.CreateFromXml(xmrIdentityMda) as IAudiologyIdentityMdaV1;

            XmlReader xmrFittingMda = XmlReader.Create(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(fittingMdaFromNextGen)));
            // In the same way, fittingMda is null when the parsed object is not an IFittingMdaV1.
            IFittingMdaV1 fittingMda = FittingMdaBase.CreateFromXml(xmrFittingMda) as IFittingMdaV1;

            return CreateInstrument(identity, fittingMda, firmwareConfigurationFromNextGen, true);
        }

        /// <summary>
        /// Creates the instrument from inner read.
        /// </summary>
        /// <param name="identity">The audiology identity.</param>
        /// <param name="innerInstrument">The inner instrument.</param>
        /// <param name="keepMemoryDataSynced">if set to <c>true</c> [keep memory data synced].</param>
        /// <returns>Zenrovio.Hia.Audiology.Instrument.AudiologyInstrumentBase</returns>
        public static IAudiologyInstrument CreateInstrumentFromRead(IAudiologyIdentityMda identity, object innerInstrument, bool keepMemoryDataSynced = true)
        {
            // Unlike the config overload, the config here is derived from the identity, and then
            // the same inner-instrument creation is used.
            var audCfg = ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(identity);

            return CreateInstrumentWithInnerInstrument(identity, audCfg, innerInstrument, keepMemoryDataSynced);
        }

        /// <summary>
        /// RICs the supports receiver gain change.
        /// </summary>
        /// <param name="identity">The audiology identity.</param>
        /// <returns>whether or not the instrument supports receiver gain change</returns>
        public static bool SupportsReceiverGainChange(IAudiologyIdentityMda identity)
        {
            // A null identity returns false.
            var retVal = false;

            if (identity != null)
            {
                // The identity must implement IAudiologyIdentityMdaV1, or this cast throws.
                var productFamilyID = ((IAudiologyIdentityMdaV1)identity).ProductFamilyId;
                var styleID = (Style)((IAudiologyIdentityMdaV1)identity).StyleId;
                var pf = (ProductFamily)productFamilyID;
                var pfg = pf.GetProductFamilyGroup();

                // The four BTE channel families listed below always return true, whatever the
                // style. Any other family returns true only if its group is MondrianCis or
                // FormosaOtis and its style is RIC. A FormosaOtis family in any non-RIC style
                // returns false.
                switch (pf)
                {
                    case ProductFamily.BTE2ChannelRic:
                    case ProductFamily.BTE2ChannelD2:
                    case ProductFamily.BTE3ChannelRic:
                    case ProductFamily.BTE3ChannelD2:
                        retVal = true;
                        break;
                    default:
                        {
                            if (pfg == ProductFamilyGroup.MondrianCis || pfg == ProductFamilyGroup.FormosaOtis)
                            {
                                if (styleID == Style.RIC)
                                {
                                    retVal = true;
                                }
                            }
                        }
                        break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the available RIC matrices.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="style">The style.</param>
        /// <param name="circuitFeaturePackage">The circuit feature package.</param>
        /// <param name="inspireCatalogID">The inspire catalog ID.</param>
        /// <param name="currentMatrixInAid">The current matrix in aid.</param>
        /// <param name="currentRcvrTypeInAid">The current RCVR type in aid.</param>
        /// <param name="instrumentCatalogID"></param>
        /// <returns>
        /// List of matrices, used to populate the potential number of RIC receivers
        /// </returns>
        public static Dictionary<RICReceiverMatrix, bool> GetAvailableRICMatrices(ProductFamily productFamily, Style style, CircuitFeaturePackageID circuitFeaturePackage, int inspireCatalogID, Matrix currentMatrixInAid, RICReceiverTypeEnum currentRcvrTypeInAid, int instrumentCatalogID = -1)
        {
            // Formosa products drop one gain value further down, so the group is found once,
            // before the loop.
            var productFamilyGroup = productFamily.GetProductFamilyGroup();
            bool isFormosa = productFamilyGroup == ProductFamilyGroup.FormosaOtis;
            var retVal = new Dictionary<RICReceiverMatrix, bool>();
            AudiologyDataFactory audDataFactory = new AudiologyDataFactory();
            IProductSelectionData prodSelectData = (IProductSelectionData)audDataFactory.Create("IProductSelectionData");
            DataTable matricesByProduct = prodSelectData.GetMatricesByProduct((int)productFamily, (int)style, (int)circuitFeaturePackage, inspireCatalogID);
            // When the inspire catalog yields no rows, the query is run again with the instrument
            // catalog. A value of -1, the default, turns this retry off.
            if ((matricesByProduct.Rows.Count == 0) && (instrumentCatalogID != -1))
            {
                matricesByProduct = prodSelectData.GetMatricesByProduct((int)productFamily, (int)style, (int)circuitFeaturePackage, instrumentCatalogID);
            }

            foreach (DataRow row in matricesByProduct.Rows)
            {
                var peakOutput = Convert.ToInt32(row["PEAKOUTPUT"], CultureInfo.InvariantCulture);
                var gain = Convert.ToInt32(row["GAIN"], CultureInfo.InvariantCulture);

                // Every Formosa row with gain 71 is dropped, whatever its peak output.
                if (isFormosa && gain == 71)
                {
                    // skip altrawhp/cicvthp matrix for formosa
                    continue;
                }

                var matrixTemp = new Matrix(peakOutput, gain, row["SLOPE"]);
                var rcvrTemp = new RICReceiverMatrix(matrixTemp);

                // SPECIFICATIONATTRIBUTE decides the receiver type. DBNull gives Standard, 1 gives
                // HighPower, and any other value gives Long.
                if (row["SPECIFICATIONATTRIBUTE"] is System.DBNull)
                {
                    rcvrTemp.RICRcvrType = RICReceiverTypeEnum.Standard;
                }
                else if (Convert.ToInt32(row["SPECIFICATIONATTRIBUTE"], CultureInfo.InvariantCulture) == 1)
                {
                    rcvrTemp.RICRcvrType = RICReceiverTypeEnum.HighPower;
                }
                else
                {
                    rcvrTemp.RICRcvrType = RICReceiverTypeEnum.Long;
                }

                // The dictionary serves as an ordered list. Every value is true, and keys are
                // added in the order the query returns the rows.
                retVal.Add(rcvrTemp, true);
            }

            // The matrix currently in the aid is added when it is missing, so the list always
            // offers the present setting.
            if (currentMatrixInAid != null)
            {
                bool inAidMatrixInList = false;
                foreach (RICReceiverMatrix containedMatrix in retVal.Keys)
                {
                    if (containedMatrix == currentMatrixInAid)
                    {
                        inAidMatrixInList = true;
                        break;
                    }
                }

                // if the matrix is not in the list place it appropriately.
                if (!inAidMatrixInList)
                {
                    // A Standard type is not trusted as given. It is worked out again from the
                    // matrix through Corrections before the entry is inserted, while any other
                    // type is kept.
                    if (currentRcvrTypeInAid == RICReceiverTypeEnum.Standard)
                    {
                        currentRcvrTypeInAid = Corrections.GetReceiverTypeFromMatrix(currentMatrixInAid);
                    }

                    // InsertMatrix returns a new dictionary, which replaces the one built above.
                    retVal = InsertMatrix(retVal, currentMatrixInAid, currentRcvrTypeInAid);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Copies the keys into a new dictionary and places the new entry before the first item
        /// whose Output is greater than matrix.Output. For outputs 110, 120 and 130, a new output
        /// of 125 ends up between 120 and 130, and an output of 135 is appended at the end. The
        /// input dictionary is left unchanged.
        /// </summary>
        private static Dictionary<RICReceiverMatrix, bool> InsertMatrix(Dictionary<RICReceiverMatrix, bool> matrices, Matrix matrix, RICReceiverTypeEnum receiverType)
        {
            bool inserted = false;
            var ordered = new Dictionary<RICReceiverMatrix, bool>();
            var newValue = new RICReceiverMatrix(matrix, receiverType);
            foreach (var item in matrices.Keys)
            {
                if (!inserted && matrix.Output < item.Output)
                {
                    ordered.Add(newValue, true);
                    inserted = true;
                }

                ordered.Add(item, true);
            }

            // Equal counts mean the loop never inserted the new entry, because no existing output
            // was larger, so it goes at the end.
            if (matrices.Count == ordered.Count)
            {
                ordered.Add(newValue, true);
            }

            return ordered;
        }

        /// <summary>
        /// Gets the available matrices.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="style">The style.</param>
        /// <param name="circuitFeaturePackage">The circuit feature package.</param>
        /// <param name="catalogID">The inspire catalog ID.</param>
        /// <param name="currentMatrixInAid">The current matrix in aid.</param>
        /// <returns>List of matrices, used to populate the potential number of RIC receivers</returns>
        public static Dictionary<Matrix, bool> GetAvailableMatrices(ProductFamily productFamily, Style style, CircuitFeaturePackageID circuitFeaturePackage, int catalogID, Matrix currentMatrixInAid)
        {
            // Unlike GetAvailableRICMatrices, this method runs one query with no fallback catalog,
            // returns plain Matrix keys, and assigns no receiver types.
            var productFamilyGroup = productFamily.GetProductFamilyGroup();
            var isFormosa = productFamilyGroup == ProductFamilyGroup.FormosaOtis;
            var retVal = new Dictionary<Matrix, bool>();

            AudiologyDataFactory audDataFactory = new AudiologyDataFactory();
            IProductSelectionData prodSelectData = (IProductSelectionData)audDataFactory.Create("IProductSelectionData");
            DataTable matricesByProduct = prodSelectData.GetMatricesByProduct((int)productFamily, (int)style, (int)circuitFeaturePackage, catalogID);
            foreach (DataRow row in matricesByProduct.Rows)
            {
                int peakOutput = Convert.ToInt32(row["PEAKOUTPUT"], CultureInfo.InvariantCulture);
                int gain = Convert.ToInt32(row["GAIN"], CultureInfo.InvariantCulture);

                if (isFormosa && gain == 71)
                {
                    // skip altrawhp/cicvthp matrix for formosa
                    continue;
                }

                var matrixTemp = new Matrix(peakOutput, gain, row["SLOPE"]);

                // For the US and Canada catalogs on MondrianBTERIC, three peak output/gain pairs
                // are left out: 120/60, 123/60 and 130/70. && binds tighter than ||, so each pair
                // is tested as one unit.
                if ((catalogID == (int)CatalogGroup.US || catalogID == (int)CatalogGroup.Canada) && productFamily == ProductFamily.MondrianBTERIC && (peakOutput == 120 && gain == 60 || peakOutput == 123 && gain == 60 || peakOutput == 130 && gain == 70))
                {
                    continue;
                }
                else
                {
                    retVal.Add(matrixTemp, true);
                }
            }

            if (currentMatrixInAid != null)
            {
                bool inAidMatrixInList = false;
                foreach (Matrix containedMatrix in retVal.Keys)
                {
                    // Membership is decided by comparing ToString text, so two matrices whose
                    // string forms match count as the same.
                    if (containedMatrix.ToString() == currentMatrixInAid.ToString())
                    {
                        inAidMatrixInList = true;
                        break;
                    }
                }

                // if the matrix is not in the list place it appropriately.
                if (!inAidMatrixInList)
                {
                    var inserted = false;
                    var ordered = new Dictionary<Matrix, bool>();
                    foreach (var item in retVal.Keys)
                    {
                        // Here the insertion order follows Gain, not Output. For gains 50, 60 and
                        // 70, a current gain of 65 goes before 70. A current gain above every
                        // listed gain makes the counts equal, so it is appended.
                        if (!inserted && currentMatrixInAid.Gain < item.Gain)
                        {
                            ordered.Add(currentMatrixInAid, true);
                            inserted = true;
                        }

                        ordered.Add(item, true);
                    }

                    if (retVal.Count == ordered.Count)
                    {
                        ordered.Add(currentMatrixInAid, true);
                    }

                    retVal = ordered;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the # of memories from configuration.
        /// </summary>
        /// <param name="audConfig">The aud configuration.</param>
        /// <returns>count of memories</returns>
        public static int GetNumberOfMemoriesFromConfig(Hia.Audiology.Definition.AudiologyInstrumentConfig audConfig)
        {
            int numMems = 0;
            // The lock covers the lazy creation of the cache, the lookup and the add. Concurrent
            // callers therefore query the database at most once per package ID.
            lock (_numberOfMemoriesForCircuitFeaturePackageIDs_Lock)
            {
                if (AudiologyInstrumentBuilder._numberOfMemoriesForCircuitFeaturePackageIDs == null)
                {
                    _numberOfMemoriesForCircuitFeaturePackageIDs = new Dictionary<int, int>();
                }

                // A package ID that is already cached returns its stored count without reading the
                // database.
                if (_numberOfMemoriesForCircuitFeaturePackageIDs.ContainsKey(audConfig.CircuitFeaturePackageID))
                {
                    numMems = _numberOfMemoriesForCircuitFeaturePackageIDs[audConfig.CircuitFeaturePackageID];
                }
                else
                {
                    AudiologyDataFactory audDataFactory = new AudiologyDataFactory();
                    ILassenInstrumentBuilderData dataFacade = audDataFactory.Create("ILassenInstrumentBuilderData") as ILassenInstrumentBuilderData;

                    var featureEnumList = new List<CircuitFeatures>();

                    using (IDataReader cfpDataReader = dataFacade.GetCircuitFeaturesByPackage(audConfig.CircuitFeaturePackageID))
                    {
                        try
                        {
                            while (cfpDataReader.Read())
                            {
                                // The first column of each row holds a circuit feature ID, and it
                                // is cast straight to CircuitFeatures.
                                int circuitFeatureId = cfpDataReader.GetInt32(0);
                                featureEnumList.Add((CircuitFeatures)circuitFeatureId);
                            }
                        }
                        finally 
                        { 
                            // The reader is closed in finally even when a read throws, and it is
                            // then disposed by the using block.
                            cfpDataReader.Close(); 
                        }
                    }

                    // The checks go from the highest count down, so a package listing both
                    // TwoMemory and FourMemory yields 4. A package with none of the four features
                    // yields 0.
                    if (featureEnumList.Contains(CircuitFeatures.FourMemory))
                    {
                        numMems = 4;
                    }
                    else if (featureEnumList.Contains(CircuitFeatures.ThreeMemory))
                    {
                        numMems = 3;
                    }
                    else if (featureEnumList.Contains(CircuitFeatures.TwoMemory))
                    {
                        numMems = 2;
                    }
                    else if (featureEnumList.Contains(CircuitFeatures.OneMemory))
                    {
                        numMems = 1;
                    }

                    // Zero is cached as well, so later calls for a package with no memory feature
                    // do not query the database again.
                    _numberOfMemoriesForCircuitFeaturePackageIDs.Add(audConfig.CircuitFeaturePackageID, numMems);
                }
            }

            return numMems;
        }

        /// <summary>
        /// Are instruments identical
        /// </summary>
        /// <param name="sessionIdentityMDA">old</param>
        /// <param name="sessionFirmwareConfig">old</param>
        /// <param name="identityMDA">new</param>
        /// <param name="firmwareConfig">new</param>
        /// <returns>true if instruments are idenitical</returns>
        public static bool AreInstrumentsIdentical(IAudiologyIdentityMda sessionIdentityMDA, IFirmwareConfiguration sessionFirmwareConfig, IAudiologyIdentityMda identityMDA, IFirmwareConfiguration firmwareConfig)
        {
            // Any null argument gives false instead of throwing. The new identity is checked
            // against the session identity, and the new firmware configuration against the session
            // one. Both checks must pass.
            if (sessionIdentityMDA != null &&
                identityMDA != null &&
                sessionFirmwareConfig != null &&
                firmwareConfig != null &&
                identityMDA.IsIdentityCompatible(sessionIdentityMDA) &&
                firmwareConfig.IsCompatibleWith(sessionFirmwareConfig))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true, with both upgrade flags false, when config1 says the two configurations
        /// can be fitted together. Otherwise it returns false. Upgrade flags are set only when the
        /// family-set out value is true. config1 throws NullReferenceException if it is null.
        /// </summary>
        public static bool BinauralFittingCompatibility(IFirmwareConfiguration config1, IFirmwareConfiguration config2, out bool inst1NeedsUpgrade, out bool inst2NeedsUpgrade)
        {
            inst1NeedsUpgrade = false;
            inst2NeedsUpgrade = false;
            bool isCompatible = true;
            bool familySet = false;
            if (!config1.IsCompatibleForFittingTogether(config2, out familySet))
            {
                if (familySet)
                {
                    // CompareTo decides which side is older. A negative result marks instrument 1
                    // for upgrade, a positive result marks instrument 2, and zero marks neither,
                    // even though the result is still incompatible.
                    inst1NeedsUpgrade = config1.CompareTo(config2) < 0;
                    inst2NeedsUpgrade = config1.CompareTo(config2) > 0;
                }

                isCompatible = false;
            }

            return isCompatible;
        }
    }
}
