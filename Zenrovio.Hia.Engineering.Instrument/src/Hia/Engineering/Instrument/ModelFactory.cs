/*
 * Builds instrument models from catalog data and hands them out behind one wrapper type. Create
 * chooses one of three paths from the config's Type. Each path resolves a platform-firmware
 * revision ID from firmware identity fields and loads the model implementation through
 * CommonEngineeringInstrumentFunctions.LoadAssembly. It then fills a ModelData from scalar rows
 * and per-frequency measurement sets read through IModelFactoryData, stamps receiver, revision and
 * acoustic plumbing item on that data, and passes the firmware data to the model. The result is
 * returned inside a ModelHelper, which forwards the IModel, IModelCalculation and
 * IModelInitialization calls to the wrapped sub-model and re-raises its change events as its own.
 * The overload with out parameters also binds the engineering instrument and loads an acoustic
 * parameter translator wired to the same wrapper and firmware data.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.Serialization.Formatters.Soap;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware;
using System.Data.Common;
using System.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// Every member is static and keeps no fields. Each catalog lookup creates a fresh data-access
    /// object from EngineeringDataFactory, so calls do not share lookup objects.
    /// </summary>
    public class ModelFactory
    {
        /// <summary>
        /// Creates the specified engineering instrument config.
        /// </summary>
        /// <param name="engineeringInstrumentConfig">The engineering instrument config.</param>
        /// <param name="firmwareData">The firmware data.</param>
        /// <param name="engineeringInstrument">The engineering instrument.</param>
        /// <param name="iModel">The i model.</param>
        /// <param name="iAcousticParameterTranslator">The i acoustic parameter translator.</param>
		public static void Create(IEngineeringInstrumentConfig engineeringInstrumentConfig, IFirmwareData firmwareData, EngineeringInstrument engineeringInstrument, out IModel iModel, out IAcousticParameterTranslator iAcousticParameterTranslator)
        {
            // The inner overload returns a ModelHelper, so iModel is the wrapper rather than the
            // loaded sub-model. The cast below succeeds because ModelHelper implements
            // IModelInitialization, and the helper forwards the instrument to the sub-model.
            iModel = Create(engineeringInstrumentConfig, firmwareData);

            IModelInitialization iModelInitialization = (IModelInitialization)iModel;
            iModelInitialization.SetEngineeringInstrument(engineeringInstrument);

            int platformFirmwareRevisionID = -1;
            // This overload reads firmwareData.FirmwareConfig directly, with no fallback to the
            // config's own FirmwareConfig. Both firmwareData and its FirmwareConfig must therefore
            // be non-null here, even on the electrical and acoustic paths that tolerated a null
            // firmwareData inside the inner Create. The same revision ID is resolved a second time
            // because the translator is selected by it.
            platformFirmwareRevisionID = 
                GetPlatformFirmwareRevisionIDFromIdentity( 
                firmwareData.FirmwareConfig.FirmwareID, 
                firmwareData.FirmwareConfig.FirmwareDatabaseVersion, 
                firmwareData.FirmwareConfig.PlatformID, 
                firmwareData.FirmwareConfig.PlatformVersion);
            // GetPlatformFirmwareRevisionIDFromIdentity returns -1 when the catalog has no match.
            // Any negative value stops here before a translator is loaded, leaving both out
            // parameters unusable to the caller because the exception propagates.
            if (platformFirmwareRevisionID < 0)
            {
                throw new UnableToFindInstrumentInProductCatalogException("Unable to locate matching PlatformFirmwareRevisionID for the firmware");
            }

            // The translator is picked by the revision ID paired with 'Id' alone. Where the model
            // loads pass 'Version' and a model revision, this call passes two empty strings. Its
            // text is formatted with the invariant culture so machine settings cannot change the
            // matched value.
            iAcousticParameterTranslator = (IAcousticParameterTranslator)CommonEngineeringInstrumentFunctions.LoadAssembly(
                "AcousticParameterTranslator.Config",
                "AcousticParameterTranslator.xsd",
                "PlatformFirmwareRevisions",
                "PlatformFirmwareRevision",
                "Id",
				platformFirmwareRevisionID.ToString(CultureInfo.InvariantCulture),
                string.Empty,
                string.Empty,
                null);

            // The translator receives the firmware data first and then the wrapper, not the
            // sub-model, so its model calls pass through ModelHelper.
            IAcousticParameterTranslatorInitialization iAcousticParameterTranslatorInitialization =
                (IAcousticParameterTranslatorInitialization)iAcousticParameterTranslator;
            iAcousticParameterTranslatorInitialization.SetFirmwareData(firmwareData);
            iAcousticParameterTranslatorInitialization.SetModel(iModel);
        }

        /// <summary>
        /// Create the proper model (either electrical or acoustic) based on the input 
        /// IEngineeringInstrumentConfig, constructs the complete IModel and returns it.
        /// </summary>
        /// <param name="engineeringInstrumentConfig"></param>
        /// <returns></returns>
        public static IModel Create(IEngineeringInstrumentConfig engineeringInstrumentConfig, IFirmwareData firmwareData)
        {
            int platformFirmwareRevisionID = -1;
            EngineeringInstrumentConfigElectricalModel engineeringInstrumentConfigElectricalModel = null;
            EngineeringInstrumentConfigAcousticModel engineeringInstrumentConfigAcousticModel = null;
            EngineeringInstrumentConfigManufacturableAcousticModel engineeringInstrumentConfigManufacturableAcousticModel = null;
            Zenrovio.Hia.Engineering.Firmware.FirmwareConfig firmwareConfig = null;
            IModel iModel = null;
            IModelInitialization iModelInitialization = null;
            ModelData modelData = null;

            // Each case casts the config to its concrete class. A Type value that does not match
            // the object's actual class throws InvalidCastException before any catalog access.
            switch (engineeringInstrumentConfig.Type)
            {
                case EngineeringInstrumentConfigType.ElectricalModel:
                    engineeringInstrumentConfigElectricalModel = (EngineeringInstrumentConfigElectricalModel)engineeringInstrumentConfig;

                    // Firmware identity comes from the live firmwareData when it carries a
                    // FirmwareConfig, otherwise from the copy stored in the config. This path
                    // therefore works with firmwareData null, and that null is still passed on to
                    // SetFirmwareData below.
                    if (firmwareData != null 
                        && firmwareData.FirmwareConfig != null )
                    {
                        firmwareConfig = firmwareData.FirmwareConfig;
                    }
                    else
                    {
                        firmwareConfig = engineeringInstrumentConfigElectricalModel.FirmwareConfig;
                    }

                    // The four identity fields select one platform-firmware revision row, and that
                    // row's ID keys both the model load and the translator load.
                    platformFirmwareRevisionID = GetPlatformFirmwareRevisionIDFromIdentity(
                        firmwareConfig.FirmwareID,
                        firmwareConfig.FirmwareDatabaseVersion,
                        firmwareConfig.PlatformID, 
                        firmwareConfig.PlatformVersion
                        );
                    if (platformFirmwareRevisionID < 0)
                    {
                        throw new UnableToFindInstrumentInProductCatalogException("Unable to locate matching PlatformFirmwareRevisionID for the firmware");
                    }

                    // The implementation is chosen by two keys: the revision ID paired with 'Id'
                    // and the config's ModelRevisionId paired with 'Version'. Both are formatted
                    // with the invariant culture.
                    iModel = (IModel)CommonEngineeringInstrumentFunctions.LoadAssembly("Model.config", 
                      "Model.xsd", "PlatformFirmwareRevisions", "PlatformFirmwareRevision", "Id",
					  platformFirmwareRevisionID.ToString(CultureInfo.InvariantCulture), "Version", 
					  engineeringInstrumentConfigElectricalModel.ModelRevisionId.ToString(CultureInfo.InvariantCulture), null);

                    iModelInitialization = (IModelInitialization)iModel;
                    // Electrical data uses the five-argument LoadModelData, which takes no part
                    // packages, reads the electrical-use-case measurement sets and appends a fixed
                    // conversion curve at the end.
                    modelData = LoadModelData(
                        firmwareConfig.FirmwareID,
						firmwareConfig.FirmwareDatabaseVersion.ToString(CultureInfo.InvariantCulture),
                        firmwareConfig.PlatformID,
						firmwareConfig.PlatformVersion.ToString(CultureInfo.InvariantCulture),
                        engineeringInstrumentConfigElectricalModel.ModelRevisionId
                        );

                    // SetModelData runs before the plumbing item is set. The item is then applied
                    // to the same ModelData instance already handed to the model.
                    iModelInitialization.SetModelData(modelData);
                    // Electrical models get the fixed item from SetNullAcousticPlumbingItem
                    // instead of searching the available items.
                    SetNullAcousticPlumbingItem(modelData);
                    iModelInitialization.SetFirmwareData(firmwareData);
                    break;

                case EngineeringInstrumentConfigType.AcousticModel:
                    engineeringInstrumentConfigAcousticModel = (EngineeringInstrumentConfigAcousticModel)engineeringInstrumentConfig;

                    // This uses the same fallback as the electrical case: the live firmware config
                    // is preferred, and the config's stored one is used otherwise.
                    if (firmwareData != null
                        && firmwareData.FirmwareConfig != null)
                    {
                        firmwareConfig = firmwareData.FirmwareConfig;
                    }
                    else
                    {
                        firmwareConfig = engineeringInstrumentConfigAcousticModel.FirmwareConfig;
                    }

                    platformFirmwareRevisionID = GetPlatformFirmwareRevisionIDFromIdentity(
                        firmwareConfig.FirmwareID,
                        firmwareConfig.FirmwareDatabaseVersion,
                        firmwareConfig.PlatformID, 
                        firmwareConfig.PlatformVersion);
                    // This is the same -1 check as the electrical path; only the exception text
                    // differs.
                    if (platformFirmwareRevisionID < 0)
                    {
                        throw new UnableToFindInstrumentInProductCatalogException("Unable to locate matching HybridID for the firmware");
                    }

                    // The model is selected the same way as in the electrical case, using the
                    // acoustic config's ModelRevisionId as the 'Version' key.
                    iModel = (IModel)CommonEngineeringInstrumentFunctions.LoadAssembly("Model.config", "Model.xsd", "PlatformFirmwareRevisions", "PlatformFirmwareRevision", "Id",
					  platformFirmwareRevisionID.ToString(CultureInfo.InvariantCulture), "Version", engineeringInstrumentConfigAcousticModel.ModelRevisionId.ToString(CultureInfo.InvariantCulture), null);

                    iModelInitialization = (IModelInitialization)iModel;
                    // Acoustic data also filters measurement sets by the config's part package
                    // IDs, which are copied into an int array. A null ModelPartPackageIds list
                    // throws while this argument is built, outside LoadModelData's try block.
                    modelData = LoadModelData(
                        firmwareConfig.FirmwareID, 
						firmwareConfig.FirmwareDatabaseVersion.ToString(CultureInfo.InvariantCulture), 
                        firmwareConfig.PlatformID, 
						firmwareConfig.PlatformVersion.ToString(CultureInfo.InvariantCulture), 
                        engineeringInstrumentConfigAcousticModel.ModelRevisionId, 
                        ArrayListToIntArray(engineeringInstrumentConfigAcousticModel.ModelPartPackageIds));

                    iModelInitialization.SetModelData(modelData);
                    // Receiver and model revision are stamped on the data after it is attached.
                    // The receiver is resolved from the same part package IDs used to filter the
                    // sets.
                    modelData.SetReceiver(GetReceiverIDFromPartPackages(engineeringInstrumentConfigAcousticModel.ModelPartPackageIds));
                    modelData.SetModelRevision(engineeringInstrumentConfigAcousticModel.ModelRevisionId);
                    SetNullAcousticPlumbingItem(modelData);
                    iModelInitialization.SetFirmwareData(firmwareData);
                    break;

                case EngineeringInstrumentConfigType.ManufacturableAcousticModel:
                    engineeringInstrumentConfigManufacturableAcousticModel = (EngineeringInstrumentConfigManufacturableAcousticModel)engineeringInstrumentConfig;

                    // This path is driven only by EngineeringInstrumentId. The model revision
                    // comes from the catalog, not from the config, and GetModelRevision throws
                    // UnableToFindInstrumentInProductCatalogException for an unknown instrument ID
                    // before any model is loaded.
                    int modelRevisionID = GetModelRevision(engineeringInstrumentConfigManufacturableAcousticModel.EngineeringInstrumentId);

                    // There is no fallback here: firmwareData and its FirmwareConfig must be
                    // non-null in this case, or a NullReferenceException results.
                    platformFirmwareRevisionID = GetPlatformFirmwareRevisionIDFromIdentity(
                        firmwareData.FirmwareConfig.FirmwareID, 
                        firmwareData.FirmwareConfig.FirmwareDatabaseVersion, 
                        firmwareData.FirmwareConfig.PlatformID, 
                        firmwareData.FirmwareConfig.PlatformVersion
                        );
                    if (platformFirmwareRevisionID < 0)
                    {
                        throw new UnableToFindInstrumentInProductCatalogException("Unable to locate matching HybridID for the firmware");
                    }

                    iModel = (IModel)CommonEngineeringInstrumentFunctions.LoadAssembly(
                        "Model.config",
                        "Model.xsd", 
                        "PlatformFirmwareRevisions", 
                        "PlatformFirmwareRevision", 
                        "Id",
						platformFirmwareRevisionID.ToString(CultureInfo.InvariantCulture),
                        "Version", 
						modelRevisionID.ToString(CultureInfo.InvariantCulture), null);

                    iModelInitialization = (IModelInitialization)iModel;

                    // The one-argument LoadModelData reads the manufacturing-use-case data by
                    // instrument ID. It includes the optional gains and the interpolated points
                    // for revision-3 models.
                    modelData = LoadModelData(engineeringInstrumentConfigManufacturableAcousticModel.EngineeringInstrumentId);

                    iModelInitialization.SetModelData(modelData);
                    // After the data is attached it is stamped with the revision, receiver,
                    // instrument ID and firmware config string. Last comes the fitting-default
                    // plumbing item, which is set only if one of the available items is flagged.
                    modelData.SetModelRevision(modelRevisionID);
                    modelData.SetReceiver(GetReceiverIDFromEngineeringInstrumentID(engineeringInstrumentConfigManufacturableAcousticModel.EngineeringInstrumentId));
                    modelData.SetEngineeringInstrument(engineeringInstrumentConfigManufacturableAcousticModel.EngineeringInstrumentId);
                    modelData.SetFWConfigString(GetFWConfigString(firmwareData));
                    SetDefaultAcousticPlumbingItem(modelData);

                    iModelInitialization.SetFirmwareData(firmwareData);  
                    break;

                default:
                    // they gave us a bad config, or we haven't added new code to address a new config type
                    throw new ArgumentException("Unknown instrumentConfig type.");
            }
            // Every successful case ends here. The new helper has no ModelChanged subscribers yet,
            // so assigning SubModel only attaches event handlers and raises nothing. It also does
            // not need the sub-model's engineering instrument, which the outer Create sets only
            // afterwards.
            ModelHelper modelHelper = new ModelHelper();
            modelHelper.SubModel = iModel;
            return modelHelper;
        }

        private static string GetFWConfigString(Zenrovio.Hia.Engineering.Firmware.Interfaces.IFirmwareData firmwareDef)
        {
            // Joins platform ID, platform version, firmware ID and the two fitting versions with
            // dots. The '00' format pads each of the last four to at least two digits. Integer
            // values 7, 3, 12, 1 and 4 give '7.03.12.01.04', while a value of 123 would stay '123'
            // and the leading platform ID is never padded.
            string fwConfig = string.Format(CultureInfo.InvariantCulture, "{0}.{1:00}.{2:00}.{3:00}.{4:00}", 
                firmwareDef.FirmwareConfig.PlatformID, 
                firmwareDef.FirmwareConfig.PlatformVersion, 
                firmwareDef.FirmwareConfig.FirmwareID, 
                firmwareDef.FirmwareConfig.FittingBreakingVersion, 
                firmwareDef.FirmwareConfig.FittingCompatibleVersion);

            return fwConfig;
        }
        /// <summary>
        /// Explicitly set the fitting default Acoustic Plumbing Item
        /// </summary>
        /// <param name="oModelData">The i model data.</param>
        private static void SetDefaultAcousticPlumbingItem(ModelData oModelData)
        {
            bool itemSet = false;

            // Scans the items in the order the data returns them and applies the first whose
            // IsFittingDefault is true, then stops. Later flagged items are ignored. If none is
            // flagged, the data's plumbing item is left as it was.
            AcousticPlumbingItem[] items = oModelData.GetAvailableAcousticPlumbingItems();

            foreach (AcousticPlumbingItem item in items)
            {
                if (item.IsFittingDefault)
                {
                    oModelData.SetAcousticPlumbingItem(item.Id);
                    itemSet = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Explicitly set the null Acoustic Plumbing Item
        /// </summary>
        /// <param name="oModelData">The i model data.</param>
        private static void SetNullAcousticPlumbingItem(ModelData oModelData)
        {
            // this is the Acoustic Plumbing null item.  There is no plumbing, so no reason to
            // search from some dynamic source.
            oModelData.SetAcousticPlumbingItem(56);
        }

        /// <summary>
        /// Only the model revision is kept from the identity lookup; the other four fields are
        /// filled by the callee and then discarded. The -1 starting values are what the ref
        /// arguments hold going in.
        /// </summary>
        private static int GetModelRevision(int engineeringInstrumentID)
        {
            int firmwareID = -1;
            int firmwareRevision = -1;
            int platformID = -1;
            int modelRevisionID = -1;
            int hardwareConfigurationID = -1;

            // A false result means the catalog has no identity for this instrument ID. It becomes
            // UnableToFindInstrumentInProductCatalogException rather than a -1 return, so callers
            // never see an unresolved revision.
            if (!GetIdentityFromEngineeringID(engineeringInstrumentID,
                ref firmwareID, ref firmwareRevision, ref platformID, ref modelRevisionID, ref hardwareConfigurationID))
            {
                throw new UnableToFindInstrumentInProductCatalogException(
                    string.Format(CultureInfo.InvariantCulture,
                    "Unable to locate matching firmware for Engineering Instrument ID {0}.", 
                    engineeringInstrumentID.ToString(CultureInfo.InvariantCulture)));
            }

            return modelRevisionID;
        }

        /// <summary>
        /// Alters the model data.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="modelDataComponent">The model data component.</param>
        /// <param name="modelDataSet">The model data set.</param>
        public static void AlterModelData(IModel model, ModelDataComponent modelDataComponent, SortedList<int, double> modelDataSet)
        {
            // With a ModelHelper, model.ModelData resolves to the sub-model's data, so the set of
            // frequency-keyed values is written into that shared instance.
            ModelData modelData = model.ModelData;
            modelData.SetValueSet(modelDataComponent, modelDataSet);
         }


        /// <summary>
        /// This is the scalar counterpart of the overload above: it writes one value for the
        /// component instead of a frequency-keyed set.
        /// </summary>
        public static void AlterModelData(IModel model, ModelDataComponent modelDataComponent, double Value)
        {
            ModelData modelData = model.ModelData;
            modelData.SetValue(modelDataComponent, Value);
        }



        /// <summary>
        /// Gets FirmwareRevision, FirmwareID and PlatformID from a given Engineering ID from product catalog.
        /// </summary>
        /// <param name="EngineeringID">The engineering ID.</param>
        /// <param name="FirmwareID">The firmware ID.</param>
        /// <param name="FirmwareRevision">The firmware version.</param>
        /// <param name="PlatformID">The platform ID.</param>
        /// <param name="ModelRevisionID">The model revision ID.</param>
        /// <param name="HardwareConfigurationID">The hardware Configuration ID.</param>
        /// <returns>if it locate a the firmware data by the engineeringID, it returns true; otherwise it returns false.</returns>
        private static bool GetIdentityFromEngineeringID(
            int EngineeringID,
            ref int FirmwareID,
            ref int FirmwareRevision,
            ref int PlatformID,
            ref int ModelRevisionID,
            ref int HardwareConfigurationID)
        {
            // Creates a fresh IEngineeringBuilderData on each call. The ref arguments are passed
            // straight through, so the callee's writes reach the caller's variables, and the bool
            // result tells whether they were filled.
            IEngineeringBuilderData data = (IEngineeringBuilderData)new EngineeringDataFactory().Create("IEngineeringBuilderData");
            bool retVal = data.EngineeringIDToIdentityFields(EngineeringID,
                                                             ref FirmwareID,
                                                             ref FirmwareRevision,
                                                             ref PlatformID,
                                                             ref ModelRevisionID,
                                                             ref HardwareConfigurationID);
            data = null;
            return retVal;
        }

        private static int GetPlatformFirmwareRevisionIDFromIdentity(int FirmwareID, int FirmwareRevision, int PlatformID, int PlatformRevision)
        {
            IEngineeringBuilderData data = (IEngineeringBuilderData)new EngineeringDataFactory().Create("IEngineeringBuilderData");
            int retVal = -1;
            // The lookup returns an object. Null means no match and keeps -1, while any other
            // value is converted to int with the invariant culture.
            object result = data.IdentityFieldsToPlatformFirmwareRevisionID(FirmwareID,
                                                             FirmwareRevision,
                                                             PlatformID,
                                                             PlatformRevision);
            if (result != null)
            {
                retVal = Convert.ToInt32(result, CultureInfo.InvariantCulture);
            }

            data = null;
            return retVal;
        }

        /// <summary>
        /// Gets the receiver ID.
        /// </summary>
        /// <param name="EngineeringInstrumentID">The engineering instrument ID.</param>
        private static int GetReceiverIDFromEngineeringInstrumentID(int EngineeringInstrumentID)
        {
            EngineeringDataFactory engDataFactory = new EngineeringDataFactory();
            IModelFactoryData iModelFactoryData =
                (IModelFactoryData)engDataFactory.Create("IModelFactoryData");
            // This receiver lookup by instrument ID is used on the manufacturable path, where no
            // part packages are available.
            int retVal = iModelFactoryData.GetReceiverByInstrumentID(EngineeringInstrumentID);
            return retVal;
        }

        private static int GetReceiverIDFromPartPackages(List<int> PartPackages)
        {
            IModelFactoryData modelFactoryData = (IModelFactoryData)new EngineeringDataFactory().Create("IModelFactoryData");
            // Looks up the receiver from the whole set of part package IDs copied to an array. A
            // null list throws NullReferenceException at ToArray.
            int retVal = modelFactoryData.GetReceiverByPartPackages(PartPackages.ToArray());
            modelFactoryData = null;
            return retVal;
        }

        /// <summary>
        /// Looks up the shell code.
        /// </summary>
        /// <param name="EngineeringInstrumentID">The engineering instrument ID.</param>
        private static ShellCode LookupShellCode(int EngineeringInstrumentID)
        {
            IEngineeringBuilderData iEngineeringBuilderData =
                (IEngineeringBuilderData)new EngineeringDataFactory().Create("IEngineeringBuilderData");
            // Creates its own builder-data object and returns whatever ShellCode LocateShellCode
            // yields for the instrument ID.
            ShellCode retVal = iEngineeringBuilderData.LocateShellCode(EngineeringInstrumentID);
            iEngineeringBuilderData = null;
            return retVal;
        }

        private static int[] ArrayListToIntArray(List<int> list)
        {
            // Returns a new array with the list's elements in the same order. A null list throws.
            return list.ToArray();
        }

        private static ModelData LoadModelData(int FirmwareID, string FirmwareRevision, int PlatformID, string PlatformRevision,
             int ModelRevisionID, int[] PartPackageIDs)
        {
            // The readers are declared outside the try so the finally block can close whichever
            // one is still open when an exception interrupts the loops.
            IDataReader reader = null;
            IDataReader subReader = null;
            IModelFactoryData modelFactoryData = null;

            try
            {
                // One sorted map collects everything: scalars are stored as double and measurement
                // sets as SortedList<int, double> keyed by frequency, both under their
                // ModelDataComponent. SortedList.Add throws on a duplicate key. A component
                // appearing twice, as two scalar rows or as a scalar and a set, therefore aborts
                // the whole load.
                SortedList<ModelDataComponent, Object> modelDataList = new SortedList<ModelDataComponent, Object>();
                modelFactoryData = (IModelFactoryData)new EngineeringDataFactory().Create("IModelFactoryData");
                IDataReader dataReader = modelFactoryData.GetScalarsByIndentifyFields(
                    FirmwareID,
                    FirmwareRevision,
                    PlatformID,
                    PlatformRevision,
                    ModelRevisionID);

                // Each scalar row maps MODELMEASUREMENTTYPE to the enum and Value to a double,
                // both converted with the invariant culture. An empty result simply leaves no
                // scalars.
                while (dataReader.Read())
                {
                    ModelDataComponent modelDataComponent = (ModelDataComponent)Convert.ToInt32(dataReader["MODELMEASUREMENTTYPE"], CultureInfo.InvariantCulture);
                    double value = Convert.ToDouble(dataReader["Value"], CultureInfo.InvariantCulture);
                    modelDataList.Add(modelDataComponent, value);
                }

                // The scalar reader is closed before the sets are queried. Setting a reader
                // variable to null marks it as already closed for the finally block.
                dataReader.Close();
                dataReader = null;
                // Sets are fetched by the identity fields plus the part package IDs. Each set's
                // points are then read with a second query by the set's ID.
                reader = modelFactoryData.GetModelMeasurementSets_AcousticUseCase(
                    FirmwareID,
                    FirmwareRevision,
                    PlatformID,
                    PlatformRevision,
                    ModelRevisionID,
                    PartPackageIDs);
                while (reader.Read())
                {
                    SortedList<int, double> measurementSetList = new SortedList<int, double>();
                    int measurementSetID = Convert.ToInt32(reader["ID"], CultureInfo.InvariantCulture);
                    int modelType = Convert.ToInt32(reader["MODELMEASUREMENTTYPE"], CultureInfo.InvariantCulture);
                    String name = reader["NAME"].ToString();
                    ModelDataComponent modelDataComponent = (ModelDataComponent)modelType;
                    subReader = modelFactoryData.GetModelMeasurementSet(measurementSetID);
                    // Points are keyed by FREQUENCY, so two rows with the same frequency in one
                    // set throw on Add and end the load.
                    while (subReader.Read())
                    {
                        int frequency = Convert.ToInt32(subReader["FREQUENCY"], CultureInfo.InvariantCulture);
                        double value = Convert.ToDouble(subReader["VALUE"], CultureInfo.InvariantCulture);
                        measurementSetList.Add(frequency, value);
                    }

                    // A set with no points is dropped rather than stored as an empty curve, so its
                    // component stays absent from the data.
                    if (measurementSetList.Count > 0)
                    {
                        modelDataList.Add(modelDataComponent, measurementSetList);
                    }

                    subReader.Close();
                    subReader = null;
                }
                reader.Close();
                reader = null;
                modelFactoryData = null;
                return new ModelData(modelDataList);
            }
            catch (Exception ex)
            {
                // Every failure is rethrown as EngineeringException with the original as the inner
                // exception and its message appended, including duplicate keys, conversion errors
                // and reader errors.
                throw new EngineeringException("LoadModelData failed loading data from source.  Reason:" + ex.Message, ex);
            }
            finally
            {
                // These branches only find open readers when an exception skipped the normal Close
                // calls.
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
                if (subReader != null)
                {
                    subReader.Close();
                    subReader = null;
                }
            }
        }

        /// <summary>
        /// This is the manufacturing-use-case load, keyed only by the engineering instrument ID. It
        /// reads scalars and sets the same way as the other overloads. It also adds two optional
        /// gains and fills missing points on some curves of revision-3 models.
        /// </summary>
        private static ModelData LoadModelData(int EngineeringInstrumentID)
        {
            IDataReader reader = null;
            IDataReader subReader = null;
            IModelFactoryData modelFactoryData = null;

            try
            {
                SortedList<ModelDataComponent, Object> modelDataList = new SortedList<ModelDataComponent, Object>();
                modelFactoryData = (IModelFactoryData)new EngineeringDataFactory().Create("IModelFactoryData");
                IDataReader dataReader = null;
                dataReader = modelFactoryData.GetScalars(EngineeringInstrumentID);
                while (dataReader.Read())
                {
                    ModelDataComponent modelDataComponent = (ModelDataComponent)Convert.ToInt32(dataReader["MODELMEASUREMENTTYPE"], CultureInfo.InvariantCulture);
                    double value = Convert.ToDouble(dataReader["Value"], CultureInfo.InvariantCulture);
                    modelDataList.Add(modelDataComponent, value);
                }
                dataReader.Close();
                dataReader = null;

                double? decimationFilterGain = modelFactoryData.GetDecimationFilterGainByInstrumentID(EngineeringInstrumentID);
                // Each nullable gain is added only when the lookup returns a value. If the scalar
                // rows already held DecimationFilterGain or Hardware_Mic1PreAmpGain, this Add
                // throws and the load fails as EngineeringException.
                if (decimationFilterGain != null)
                {
                    modelDataList.Add(ModelDataComponent.DecimationFilterGain, decimationFilterGain);
                }

                double? preAmpGain = modelFactoryData.GetPreAmpGainByInstrumentID(EngineeringInstrumentID);
                if (preAmpGain != null)
                {
                    modelDataList.Add(ModelDataComponent.Hardware_Mic1PreAmpGain, preAmpGain);
                }


                // Sets for this use case are selected by instrument ID alone. Their points are
                // read through the same per-set query as the other overloads.
                reader = modelFactoryData.GetModelMeasurementSets_ManufactoringUseCase(
                    EngineeringInstrumentID);
                while (reader.Read())
                {
                    SortedList<int, double> measurementSetList = new SortedList<int, double>();
                    int measurementSetID = Convert.ToInt32(reader["ID"], CultureInfo.InvariantCulture);
                    int modelType = Convert.ToInt32(reader["MODELMEASUREMENTTYPE"], CultureInfo.InvariantCulture);
                    String name = reader["NAME"].ToString();
                    ModelDataComponent modelDataComponent = (ModelDataComponent)modelType;
                    subReader = modelFactoryData.GetModelMeasurementSet(measurementSetID);
                    while (subReader.Read())
                    {
                        int frequency = Convert.ToInt32(subReader["FREQUENCY"], CultureInfo.InvariantCulture);
                        double value = Convert.ToDouble(subReader["VALUE"], CultureInfo.InvariantCulture);
                        measurementSetList.Add(frequency, value);
                    }

                    // Interpolation runs only for sets of 80, 81 or 82 points, because the upper
                    // bound is exclusive, and only when the instrument's model revision is 3.
                    // GetModelRevision is called again for each such set, repeating the catalog
                    // lookup each time.
                    if (measurementSetList.Count >= 80 && measurementSetList.Count < 83)
                    {
                        if(GetModelRevision(EngineeringInstrumentID) == 3 )
                        {

                        //  If target curve does not exist in 125, find the value as   curretValue(100) + (curVvalue (200) - CurrentValue(100)) * 0.25
                        if (!measurementSetList.ContainsKey(125))
                        {
                            double Value100;
                            // Example: 10 at key 100 and 18 at key 200 give 10 + (18 - 10) * 0.25
                            // = 12 at key 125. If a neighbour key is absent, TryGetValue leaves
                            // its variable at 0, and that 0 goes into the formula.
                            measurementSetList.TryGetValue(100, out Value100);
                            double Value200;
                            measurementSetList.TryGetValue(200, out Value200);
                            measurementSetList.Add(125, Value100 + (Value200 - Value100)*0.25);
                        }

                                            //  If target curve does not exist in 250, find the value as  curretValue(200) + (curValue (300) - CurrentValue(200)) * 0.5
                        if (!measurementSetList.ContainsKey(250))
                        {
                            double Value200;
                            // The 250 point is the plain mean of its neighbours: 18 at key 200 and
                            // 22 at key 300 give 20. The 125 point added just before is not one of
                            // its inputs.
                            measurementSetList.TryGetValue(200, out Value200);
                            double Value300;
                            measurementSetList.TryGetValue(300, out Value300);
                            measurementSetList.Add(250, (Value300 + Value200) / 2);
                        }

                                            //  If target curve does not exist in 750, find the value as curretValue(700) + (curValue (800) - CurrentValue(700)) * 0.5
                        if (!measurementSetList.ContainsKey(750))
                        {
                            double Value700;
                            // The 750 point uses the same mean: 30 at key 700 and 34 at key 800
                            // give 32. These additions can take an 82-point set to 85 points,
                            // since the count was checked before any point was added.
                            measurementSetList.TryGetValue(700, out Value700);
                            double Value800;
                            measurementSetList.TryGetValue(800, out Value800);
                            measurementSetList.Add(750, (Value800 + Value700) / 2);
                        }


                        }
                    }

                    // The sub-reader is closed before the empty-set check here. Either way, it is
                    // null again before the next set's query assigns it.
                    subReader.Close();
                    subReader = null;

                    if (measurementSetList.Count > 0)
                    {
                        modelDataList.Add(modelDataComponent, measurementSetList);
                    }
                }
                reader.Close();
                reader = null;
                modelFactoryData = null;
                return new ModelData(modelDataList);
            }
            catch (Exception ex)
            {
                throw new EngineeringException("LoadModelData failed loading data from source.  Reason:" + ex.Message, ex);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
                if (subReader != null)
                {
                    subReader.Close();
                    subReader = null;
                }
            }
        }

        /// <summary>
        /// This is the electrical-use-case load: it reads scalars and sets by identity fields
        /// without part packages. It then appends the fixed conversion curve before building the
        /// ModelData.
        /// </summary>
        private static ModelData LoadModelData(int FirmwareID, string FirmwareRevision, int PlatformID, string PlatformRevision,
             int ModelRevisionID)
        {
            IDataReader reader = null;
            IDataReader subReader = null;
            IModelFactoryData modelFactoryData = null;

            try
            {
                SortedList<ModelDataComponent, Object> modelDataList = new SortedList<ModelDataComponent, Object>();
                modelFactoryData = (IModelFactoryData)new EngineeringDataFactory().Create("IModelFactoryData");
                IDataReader dataReader = null;
                dataReader = modelFactoryData.GetScalarsByIndentifyFields(
                    FirmwareID,
                    FirmwareRevision,
                    PlatformID,
                    PlatformRevision,
                    ModelRevisionID);
                while (dataReader.Read())
                {
                    ModelDataComponent modelDataComponent = (ModelDataComponent)Convert.ToInt32(dataReader["MODELMEASUREMENTTYPE"], CultureInfo.InvariantCulture);
                    double value = Convert.ToDouble(dataReader["Value"], CultureInfo.InvariantCulture);
                    modelDataList.Add(modelDataComponent, value);
                }
                dataReader.Close();
                dataReader = null;
                // Only the set query differs from the acoustic overload. Point reading,
                // duplicate-key rules and the empty-set skip are the same.
                reader = modelFactoryData.GetModelMeasurementSets_ElectricalUseCase(
                    FirmwareID,
                    FirmwareRevision,
                    PlatformID,
                    PlatformRevision,
                    ModelRevisionID);
                while (reader.Read())
                {
                    SortedList<int, double> measurementSetList = new SortedList<int, double>();
                    int measurementSetID = Convert.ToInt32(reader["ID"], CultureInfo.InvariantCulture);
                    int modelType = Convert.ToInt32(reader["MODELMEASUREMENTTYPE"], CultureInfo.InvariantCulture);
                    String name = reader["NAME"].ToString();
                    ModelDataComponent modelDataComponent = (ModelDataComponent)modelType;
                    subReader = modelFactoryData.GetModelMeasurementSet(measurementSetID);
                    while (subReader.Read())
                    {
                        int frequency = Convert.ToInt32(subReader["FREQUENCY"], CultureInfo.InvariantCulture);
                        double value = Convert.ToDouble(subReader["VALUE"], CultureInfo.InvariantCulture);
                        measurementSetList.Add(frequency, value);
                    }
                    subReader.Close();
                    subReader = null;

                    if (measurementSetList.Count > 0)
                    {
                        modelDataList.Add(modelDataComponent, measurementSetList);
                    }
                }
                reader.Close();
                reader = null;

                // The conversion curve is added after all catalog sets. If the catalog already
                // supplied that component, Add throws and the load fails as EngineeringException.
                AppendThirdOctaveTo100HzBandwidthConversion(modelDataList);

                modelFactoryData = null;
                return new ModelData(modelDataList);
            }
            catch (Exception ex)
            {
                throw new EngineeringException("LoadModelData failed loading data from source.  Reason:" + ex.Message, ex);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
                if (subReader != null)
                {
                    subReader.Close();
                    subReader = null;
                }
            }
        }

        /// <summary>
        /// Had to add OCT_TO_100HZ because MasterSim does not store this data.
        /// MasterSim always assumes a model with 100hz resolution.
        /// Now that we are introducing new ears, which might not have 100hz resolution (200hz resolution)
        /// We must add this data until MasterSim has reason to add this data to there DB/Savs.
        /// 
        /// The Octave (OCT_TO_100HZ=74) is acctually the third octive data/1000hz which is 4 times the 100hz resolution or 16 times the power.
        /// </summary>
        /// <param name="dataHashTable"></param>
        private static void AppendThirdOctaveTo100HzBandwidthConversion(SortedList<ModelDataComponent, Object> dataHashTable)
        {
            // Builds a one-point curve holding 50.0 at key 1000 and stores it under the
            // third-octave conversion-loss component. A new list is created on each call, so no
            // two ModelData objects share it.
            SortedList<int, double> assumptionTable = new SortedList<int, double>();
            assumptionTable.Add(1000, 50.0);
            dataHashTable.Add(ModelDataComponent.Transducer_Receiver1_FlatPlateHighFreqOctaveThirdConversionLoss, assumptionTable);
        }

    }
	/// <summary>
	/// A "helper" model that wraps an IModel into a stronger "CORE" IModel. It 
	/// should be used whenever IModel is passed outside of "Instrument".
	/// </summary>
	public class ModelHelper : IModel, IModelCalculation, IModelInitialization
	{
		#region IModelHelper Members

		/// <summary>
		/// The helper starts with no sub-model. Every forwarding member below dereferences
		/// m_subModel, so SubModel must be assigned before any of them is used.
		/// </summary>
		public ModelHelper()
		{
		}
		private IModel m_subModel;

		public IModel SubModel
		{
			get { return m_subModel; }
			// Replacing the sub-model first detaches both handlers from the old model and its
			// data. Removing with a freshly created delegate works because delegates compare equal
			// by target and method.
			set
			{
                if (m_subModel != null)
                {
                    m_subModel.ModelChanged -= new ModelChangedEventHandler(subModel_ModelChanged);
                    m_subModel.ModelData.ModelChanged -= new ModelDataChangedEventHandler(subModel_ModelData_ModelDataChanged); 
                }

				m_subModel = value;
				// A null value leaves the helper with no sub-model. Otherwise the data handler is
				// attached only if the new model already has data. Existing subscribers are then
				// told that every memory changed; with MaxNumberOfMemories of 4 they get events
				// for memories 0, 1, 2 and 3.
				if (value != null)
				{
                    if (m_subModel.ModelData != null)
                    {
                        m_subModel.ModelData.ModelChanged += new ModelDataChangedEventHandler(subModel_ModelData_ModelDataChanged); 
                    }
                    m_subModel.ModelChanged += new ModelChangedEventHandler(subModel_ModelChanged);

                    if (ModelChanged != null)
                    {
                        // GetEngineeringInstrument forwards to the sub-model just assigned, so
                        // that model must already have an engineering instrument whenever the
                        // helper has subscribers.
                        for (int memory = 0, totalCount = GetEngineeringInstrument().MaxNumberOfMemories; memory < totalCount; memory++)
                        {
                            ModelChanged.Invoke(this, new ModelChangedEventArgs(memory));
                        }
                    }
				}
			}

		}

		/// <summary>
		/// Re-raises a model change with the helper as sender and the sub-model's event args
		/// unchanged, so subscribers only see the wrapper as the source.
		/// </summary>
		void subModel_ModelChanged(object sender, ModelChangedEventArgs e)
		{
			if (ModelChanged != null)
			{
				ModelChanged.Invoke(this, e);
			}
		}

        /// <summary>
        /// The data event's args are not forwarded. Instead one ModelChanged per memory index, from
        /// 0 to MaxNumberOfMemories - 1, is raised with the helper as sender.
        /// </summary>
        void subModel_ModelData_ModelDataChanged(object sender, ModelDataChangedEventArgs e)
        {
            if (ModelChanged != null)
            {
                for (int memory = 0, totalCount = GetEngineeringInstrument().MaxNumberOfMemories; memory < totalCount; memory++)
                {
                    ModelChanged.Invoke(this, new ModelChangedEventArgs(memory));
                }
            }
        }

		#endregion
		#region IModel Members

		/// <summary>
		/// This event is raised for sub-model changes, data changes and sub-model replacement. Each
		/// raise checks for subscribers first, so raising with none is a no-op.
		/// </summary>
		public event ModelChangedEventHandler ModelChanged;

        /// <summary>
        /// This property and the ones below read through m_subModel and throw
        /// NullReferenceException while no sub-model is set.
        /// </summary>
        public ModelCurveCache ModelCurveCache
        {
            get { return m_subModel.ModelCurveCache; }
        }

        public ModelData ModelData{
            get 
            { 
                return m_subModel.ModelData;
            }
        }

		public IFirmwareData FirmwareData
		{
			get { return m_subModel.FirmwareData; }
		}

		public FirmwareDefinition FirmwareDefinition
		{
			get { return m_subModel.FirmwareDefinition; }
		}

		/// <summary>
		/// Parameter notifications go straight to the sub-model. Any ModelChanged the sub-model
		/// raises in response reaches the helper's subscribers through subModel_ModelChanged.
		/// </summary>
		public void ParameterHasChanged(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID memoryTypeID, ParamIdentifier paramId)
		{
			m_subModel.ParameterHasChanged(memoryTypeID, paramId);
		}

		public void ParametersHaveChanged(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID memoryTypeID, ParameterStates paramStates)
		{
			m_subModel.ParametersHaveChanged(memoryTypeID, paramStates);
		}

		/// <summary>
		/// The params array is passed on unchanged, so the sub-model receives the same array the
		/// caller built.
		/// </summary>
		public ModelState[] DumpModelState(params int[] memories)
		{
			return m_subModel.DumpModelState(memories);
		}

		/// <summary>
		/// Calculation members cast the sub-model to IModelCalculation on every call. A sub-model
		/// that does not implement that interface throws InvalidCastException at the first
		/// calculation, not at assignment.
		/// </summary>
		public double GetResultValue(ModelCalculationType calculationType, Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID memoryIndex, int key, double inputLevel)
		{
			return ((IModelCalculation)m_subModel).GetResultValue(calculationType, memoryIndex, key, inputLevel);
		}
        /// <summary>
        /// This explicit implementation is reachable only through an IModelCalculation reference,
        /// not through a ModelHelper-typed variable.
        /// </summary>
        double IModelCalculation.GetResultValue(ModelCalculationType calculationType, Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID memoryIndex, int key, int frequency, double inputLevel)
        {
            return ((IModelCalculation)m_subModel).GetResultValue(calculationType, memoryIndex, key, frequency, inputLevel);
        }

        /// <summary>
        /// elements is passed by ref, so an array the sub-model assigns replaces the one the caller
        /// holds.
        /// </summary>
        public void GetResultSet(ModelCalculationType calculationType, Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID memoryIndex, int frequency, double inputLevel, ref ModelElement[] elements)
        {
            ((IModelCalculation)m_subModel).GetResultSet(calculationType, memoryIndex, frequency, inputLevel, ref elements);
        }
        /// <summary>
        /// Explicit overload without frequency or input level; like the next one, it is reachable
        /// only through IModelCalculation.
        /// </summary>
        void IModelCalculation.GetResultSet(ModelCalculationType calculationType, Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID memoryIndex, ref ModelElements[] elements)
        {
            ((IModelCalculation)m_subModel).GetResultSet(calculationType, memoryIndex, ref elements);
        }

        void IModelCalculation.GetResultSet(ModelCalculationType calculationType, Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID memoryIndex, ref ModelElements[] elements, double fakeVCOffset)
        {
            ((IModelCalculation)m_subModel).GetResultSet(calculationType, memoryIndex, ref elements, fakeVCOffset);
        }

        /// <summary>
        /// The two CalculateResponsePoint overloads differ only in whether a point or a channel
        /// index selects the response. Both are forwarded as given.
        /// </summary>
        ModelElement IModelCalculation.CalculateResponsePoint(ModelCalculationType calculationType, int memoryIndex, ModelElement point)
        {
            return ((IModelCalculation)m_subModel).CalculateResponsePoint(calculationType, memoryIndex, point);
        }

        ModelElement IModelCalculation.CalculateResponsePoint(ModelCalculationType calculationType, int memoryIndex, int channelIndex)
        {
            return ((IModelCalculation)m_subModel).CalculateResponsePoint(calculationType, memoryIndex, channelIndex);
        }

        public SortedList<int, double> CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double> inputCurve)
        {
            return ((IModelCalculation)m_subModel).CalculateResponse(calculationType, stimulusMode, memoryIndex, inputCurve);
        }

        /// <summary>
        /// cacheResult is forwarded too and defaults to true when callers omit it.
        /// </summary>
        public SortedList<int, double> CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double> inputCurve, int overallInputLevel, bool cacheResult = true)
        {
            return ((IModelCalculation)m_subModel).CalculateResponse(calculationType, stimulusMode, memoryIndex, inputCurve, overallInputLevel, cacheResult);
        }

        public SortedList<int, double>[] CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double>[] inputCurves)
        {
            return ((IModelCalculation)m_subModel).CalculateResponses(calculationType, stimulusMode, memoryIndex, inputCurves);
        }

        /// <summary>
        /// Both out arrays are assigned by the sub-model, and the helper adds nothing to them.
        /// </summary>
        public void CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, double[] inputCurves1, double[] inputCurves2, out ModelElement[] outputCurves1, out ModelElement[] outputCurves2)
        {
            ((IModelCalculation)m_subModel).CalculateResponses(calculationType, stimulusMode, memoryIndex, inputCurves1, inputCurves2, out outputCurves1, out outputCurves2);
        }

        #endregion
        #region IModelInitialization Members

        /// <summary>
        /// Detaches the handler from the current data, calls the sub-model's SetModelData with
        /// null, and only then sets the new data. The handler is then attached to whatever
        /// ModelData the sub-model exposes, not necessarily the argument object. Passing null stops
        /// after the null call with no data handler attached.
        /// </summary>
        public void SetModelData(ModelData modelData)
        {
            if (m_subModel.ModelData != null)
            {
                m_subModel.ModelData.ModelChanged -= new ModelDataChangedEventHandler(subModel_ModelData_ModelDataChanged); 
            }

            ((IModelInitialization)m_subModel).SetModelData(null);
            if (modelData != null)
            {
                ((IModelInitialization)m_subModel).SetModelData(modelData); 
                m_subModel.ModelData.ModelChanged += new ModelDataChangedEventHandler(subModel_ModelData_ModelDataChanged); 
            }
        }

        /// <summary>
        /// The instrument is stored only on the sub-model. The memory counts used for event fan-out
        /// are read back from there through GetEngineeringInstrument.
        /// </summary>
        public void SetEngineeringInstrument(EngineeringInstrument engineeringInstrument)
        {
            ((IModelInitialization)m_subModel).SetEngineeringInstrument(engineeringInstrument);
        }

        public EngineeringInstrument GetEngineeringInstrument()
        {
            return ((IModelInitialization)m_subModel).GetEngineeringInstrument();
        }

		/// <summary>
		/// This explicit implementation is reachable only through IModelInitialization and forwards
		/// the firmware data unchanged.
		/// </summary>
		void IModelInitialization.SetFirmwareData(IFirmwareData firmwareDefinition)
		{
            ((IModelInitialization)m_subModel).SetFirmwareData(firmwareDefinition); 
		}
		#endregion

        #region IDelegateHelper Members

        /// <summary>
        /// Always returns an empty array, whatever handlers are attached to ModelChanged.
        /// </summary>
        public Delegate[] GetInvocationList()
        {
            return new Delegate[0];
        }

        #endregion
    }
}
