/*
 * Pulls stored firmware parameter sets from an audiology data source into an instrument, and
 * brings the instrument's adjustment objects back in line with its parameter values. Each loader
 * and getter creates an IAudiologyParametersData through AudiologyDataFactory. It derives a
 * firmware configuration string from the engineering instrument and queries with the product
 * family, style, matrix and feature fields of an AudiologyInstrumentConfig. Load methods feed each
 * returned string to DeserializeParameters, while Get methods only return the strings.
 * ReflectInstrumentAndMemoryAdjustments syncs instrument adjustments, then memory adjustments,
 * then refreshes volume control and indicator state, all inside a transaction that suppresses
 * stream boost memory updates.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    using Zenrovio.Hia.Audiology.BestFit;
    using Zenrovio.Hia.Audiology.Data;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.TargetGeneration;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Firmware.Specification;
    using Zenrovio.Hia.Engineering.Instrument;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    /// <summary>
    /// Defines an IHIAInstrumentBuilder
    /// </summary>
    public abstract partial class HIAInstrumentBuilder : ICachingInstrumentBuilder
    {
        /// <summary>
        /// Determines if a memory type should be deserialized given an engineering instrument.
        /// If the FirmwareData is FirmwareDefinition, this method will check the MemoryTypeID exists in the FirmwareDefinition.
        /// Otherwise, this method will check the MemoryTypeID exists in the FirmwareSpecification of the FirmwareData.
        /// </summary>
        /// <param name="memType">Memory type</param>
        /// <param name="engineeringInstrument">The engineering instrument.</param>
        /// <returns>
        /// True if the specified memory type should be deserialized; otherwise, false.
        /// </returns>
        private static bool ShouldDeserializeMemoryBlock(MemoryTypeID memType, EngineeringInstrument engineeringInstrument)
        {
            // Chooses the lookup by the runtime type of FirmwareData. A FirmwareDefinition answers
            // the question itself; any other kind of firmware data is checked through its
            // FirmwareSpecification instead.
            if (engineeringInstrument.FirmwareData is FirmwareDefinition)
            {
                // The firmware definition knows which memory blocks it holds, so a single
                // existence query decides the result and no file key is involved.
                return engineeringInstrument.FirmwareData.MemoryBlockExists(memType);
            }
            // The specification is searched with a one-element key list built from the parameter
            // definition file named in the firmware config entry, after FileNameToUseForKey has
            // mapped that file name to the key form the search expects. A null result means no
            // block of this memory type exists under that key, which gives false; any found block
            // gives true.
            return engineeringInstrument.FirmwareData.FirmwareSpecification.FindMemoryBlock(memType, new List<string>(new[] { FirmwareSpecification.FileNameToUseForKey(engineeringInstrument.FirmwareData.FirmwareConfig.FirmwareConfigFileEntry.ParameterDefinitionFile) })) != null;
        }

        /// <summary>
        /// Loads the firmware settings for all memories for optimal instrument fit.
        /// </summary>
        /// <param name="ai">Instrument.</param>
        /// <param name="config">Audiology instrument configuration based on the domain.</param>
        public static void LoadBestFitParametersAllMemories(IAudiologyInstrument ai, AudiologyInstrumentConfig config)
        {
            // The hard cast requires ai to be an HIAInstrument. Any other IAudiologyInstrument
            // implementation throws InvalidCastException here, before any query is made or any
            // parameter is changed.
            EngineeringInstrument ei = ((HIAInstrument)ai).EngineeringInstrument;
            AudiologyDataFactory factory = new AudiologyDataFactory();
            // A new factory and data object are created on every call. The data source is
            // requested by its interface name as a string and then cast with as to
            // IAudiologyParametersData.
            IAudiologyParametersData paramsData = factory.Create("IAudiologyParametersData") as IAudiologyParametersData;

            // The firmware configuration string depends only on the engineering instrument and not
            // on the memory, so it is computed once and reused for every memory's query in the
            // loop below.
            string fwConfigString = Adjustments.CommonAdjustmentFunctions.GetFWConfigString(ei);

            // Each memory is queried separately. Only the memory index changes between iterations,
            // while every config field stays the same. For example, an instrument with three
            // memories makes three queries, with indices 0, 1 and 2.
            foreach (IMemory mem in ai.GetAllMemories())
            {
                string[] bestFitParams =
                paramsData.GetBestFitParameterSet(mem.MemoryIndex, config.ProductFamilyID, config.StyleID, config.Matrix.Output, config.Matrix.Gain,
                config.Matrix.Slope, config.DesignGroupID, config.CircuitFeaturePackageID, fwConfigString);

                // A null result means no best-fit set exists for this memory. That memory is then
                // left as it is, and the loop moves on to the next one without stopping.
                if (bestFitParams != null)
                {
                    // The strings are applied one at a time, in the order the data source returned
                    // them, straight to the engineering instrument rather than through the
                    // HIAInstrument wrapper.
                    foreach (string param in bestFitParams)
                    {
                        ei.DeserializeParameters(param);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the firmware settings for an optimal full on gain instrument fit.
        /// </summary>
        /// <param name="engineeringInstrument">engineering instrument</param>
        /// <param name="config">Audiology instrument config based on the domain</param>
        public static void LoadFullOnGainParameters(EngineeringInstrument engineeringInstrument, AudiologyInstrumentConfig config)
        {
            // Sets up the data source the same way as the best-fit loader. This overload works on
            // a bare EngineeringInstrument and needs no HIAInstrument.
            AudiologyDataFactory factory = new AudiologyDataFactory();
            IAudiologyParametersData paramsData = factory.Create("IAudiologyParametersData") as IAudiologyParametersData;

            // Computed from the engineering instrument alone, exactly as in every other loader in
            // this class.
            string fwConfigString = Adjustments.CommonAdjustmentFunctions.GetFWConfigString(engineeringInstrument);

            // Full-on-gain parameters come back as one list for the whole instrument, so the query
            // takes no memory index, unlike the best-fit query.
            List<string> parameters = paramsData.GetFullOnGainParameters(config.ProductFamilyID, config.StyleID, config.Matrix.Output,
                config.Matrix.Gain, config.Matrix.Slope, config.DesignGroupID, config.CircuitFeaturePackageID, fwConfigString);

            // The flag becomes true when the firmware definition version compares equal to or
            // above Version12010600. Only then is the trainer memory's lower system gain limit
            // saved and restored as well as the upper one.
            bool isVolCtrlFWConfig = false;
            if (engineeringInstrument.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.Version12010600) >= 0) isVolCtrlFWConfig = true;

            // Reads the trainer memory's upper system gain limit at index 0 before any
            // full-on-gain string is applied. The value is written back at the end, so whatever
            // the loaded strings put there is undone.
            double Mem1HiLimit = engineeringInstrument.GetParamValue(MemoryTypeID.Trainer, ParamIdentifier.MemConfig_SystemGainUpLimit, 0);

            // When the version check fails, this stays 0 and is never written back, so the zero
            // default never reaches the instrument.
            double Mem1LoLimit = 0;
            if (isVolCtrlFWConfig) Mem1LoLimit = engineeringInstrument.GetParamValue(MemoryTypeID.Trainer, ParamIdentifier.MemConfig_SystemGainLowLimit, 0);

            // A null list skips deserialization entirely. The saved limits are still written back
            // afterwards, which leaves them at their original values.
            if (parameters != null)
            {
                // Strings are applied in list order, each one directly to the engineering
                // instrument.
                foreach (string param in parameters)
                {
                    engineeringInstrument.DeserializeParameters(param);
                }
            }

            // Restores the upper limit captured before loading. This must come after the
            // deserialization loop; placed earlier, the restored value could itself be replaced by
            // the loaded strings.
            engineeringInstrument.SetParamValue(MemoryTypeID.Trainer, ParamIdentifier.MemConfig_SystemGainUpLimit, 0, Mem1HiLimit);

            // Restored under the same version condition that guarded its read, so the lower limit
            // is either both saved and restored or left untouched.
            if (isVolCtrlFWConfig) engineeringInstrument.SetParamValue(MemoryTypeID.Trainer, ParamIdentifier.MemConfig_SystemGainLowLimit, 0, Mem1LoLimit);
        }

        /// <summary>
        /// Loads the firmware settings for an optimal full on gain instrument fit.
        /// </summary>
        /// <param name="hiaInstrument">engineering instrument</param>
        /// <param name="config">Audiology instrument config based on the domain</param>
        public static void LoadFullOnGainParameters(HIAInstrument hiaInstrument, AudiologyInstrumentConfig config)
        {
            // Works like the EngineeringInstrument overload, except that the limit reads and
            // writes go through the HIAInstrument's own GetParamValue and SetParamValue. The
            // parameter strings themselves still go straight to the engineering instrument.
            AudiologyDataFactory factory = new AudiologyDataFactory();
            IAudiologyParametersData paramsData = factory.Create("IAudiologyParametersData") as IAudiologyParametersData;

            // Derived from the wrapped engineering instrument, so both overloads query with the
            // same configuration string for the same hardware.
            string fwConfigString = Adjustments.CommonAdjustmentFunctions.GetFWConfigString(hiaInstrument.EngineeringInstrument);

            List<string> parameters = paramsData.GetFullOnGainParameters(config.ProductFamilyID, config.StyleID, config.Matrix.Output,
                config.Matrix.Gain, config.Matrix.Slope, config.DesignGroupID, config.CircuitFeaturePackageID, fwConfigString);

            bool isVolCtrlFWConfig = false;
            // Applies the same Version12010600 threshold as the other overload, read from the
            // wrapped engineering instrument's firmware config.
            if (hiaInstrument.EngineeringInstrument.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.Version12010600) >= 0) isVolCtrlFWConfig = true;

            // Captured through the HIAInstrument wrapper, matching the wrapper call that writes it
            // back after loading.
            double Mem1HiLimit = hiaInstrument.GetParamValue(MemoryTypeID.Trainer, ParamIdentifier.MemConfig_SystemGainUpLimit, 0);

            double Mem1LoLimit = 0;
            // Remains 0 and is never restored when the firmware is below the version threshold.
            if (isVolCtrlFWConfig) Mem1LoLimit = hiaInstrument.GetParamValue(MemoryTypeID.Trainer, ParamIdentifier.MemConfig_SystemGainLowLimit, 0);

            // With no full-on-gain list, nothing is deserialized, but the captured limits are
            // still written back unchanged.
            if (parameters != null)
            {
                foreach (string param in parameters)
                {
                    // Deserialization bypasses the HIAInstrument and goes directly to its
                    // engineering instrument, while the limit save and restore use the wrapper.
                    hiaInstrument.EngineeringInstrument.DeserializeParameters(param);
                }
            }

            // Writes the saved upper limit back through the HIAInstrument overload that takes a
            // trailing false argument; the engineering-instrument overload above has no such
            // argument.
            hiaInstrument.SetParamValue(MemoryTypeID.Trainer, ParamIdentifier.MemConfig_SystemGainUpLimit, 0, Mem1HiLimit, false);

            // Paired with the guarded read above, so the lower limit is only written back when it
            // was captured.
            if (isVolCtrlFWConfig) hiaInstrument.SetParamValue(MemoryTypeID.Trainer, ParamIdentifier.MemConfig_SystemGainLowLimit, 0, Mem1LoLimit, false);
        }

        /// <summary>
        /// Loads the firmware settings for an optimal full on gain instrument fit.
        /// </summary>
        /// <param name="hiaInstrument">engineering instrument</param>
        /// <param name="config">Audiology instrument config based on the domain</param>
        /// <param name="RemovalList">List for parameters that will be removed from FOG optimial params.</param>
        public static void LoadFullOnGainParametersIncludingRemovalList(HIAInstrument hiaInstrument, AudiologyInstrumentConfig config, IDictionary<string, string> RemovalList)
        {
            // Identical to the HIAInstrument full-on-gain loader, except that entries named in
            // RemovalList are stripped from the fetched parameter strings before any of them is
            // applied.
            AudiologyDataFactory factory = new AudiologyDataFactory();
            IAudiologyParametersData paramsData = factory.Create("IAudiologyParametersData") as IAudiologyParametersData;

            string fwConfigString = Adjustments.CommonAdjustmentFunctions.GetFWConfigString(hiaInstrument.EngineeringInstrument);

            // The fetched list is passed through the removal step on the next statement before
            // anything else uses it.
            List<string> parameters = paramsData.GetFullOnGainParameters(config.ProductFamilyID, config.StyleID, config.Matrix.Output,
                config.Matrix.Gain, config.Matrix.Slope, config.DesignGroupID, config.CircuitFeaturePackageID, fwConfigString);

            //Correct FOG Parameters with Exceptions List
            parameters = hiaInstrument.EngineeringInstrument.RemoveNodesFromParameterString(parameters, RemovalList);

            // The removal runs before the limits are read, and the list it returns replaces the
            // fetched one, so the null check and the loop below work on that returned list.
            bool isVolCtrlFWConfig = false;
            if (hiaInstrument.EngineeringInstrument.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.Version12010600) >= 0) isVolCtrlFWConfig = true;

            // Captured after the removal step but before deserialization, so it still holds the
            // instrument's value from before this call.
            double Mem1HiLimit = hiaInstrument.GetParamValue(MemoryTypeID.Trainer, ParamIdentifier.MemConfig_SystemGainUpLimit, 0);

            double Mem1LoLimit = 0;
            // Read only for firmware at or above the version threshold, and otherwise left at 0
            // and never written.
            if (isVolCtrlFWConfig) Mem1LoLimit = hiaInstrument.GetParamValue(MemoryTypeID.Trainer, ParamIdentifier.MemConfig_SystemGainLowLimit, 0);

            // A null list after removal means nothing is deserialized, and the limits are still
            // restored unchanged.
            if (parameters != null)
            {
                foreach (string param in parameters)
                {
                    // Only the strings that survived the removal step reach the engineering
                    // instrument.
                    hiaInstrument.EngineeringInstrument.DeserializeParameters(param);
                }
            }

            // Restores the upper limit after all filtered strings have been applied, so the loaded
            // values cannot override it.
            hiaInstrument.SetParamValue(MemoryTypeID.Trainer, ParamIdentifier.MemConfig_SystemGainUpLimit, 0, Mem1HiLimit, false);

            // Uses the same version guard as the read, keeping the lower-limit save and restore
            // paired.
            if (isVolCtrlFWConfig) hiaInstrument.SetParamValue(MemoryTypeID.Trainer, ParamIdentifier.MemConfig_SystemGainLowLimit, 0, Mem1LoLimit, false);
        }

        /// <summary>
        /// Loads the firmware settings for ship instrument.
        /// </summary>
        /// <param name="engineeringInstrument">Engineering instrument.</param>
        /// <param name="config">Audiology instrument configuration based on the domain.</param>
        public static void LoadShipSettingParameters(EngineeringInstrument engineeringInstrument, AudiologyInstrumentConfig config)
        {
            // Ship settings are loaded without the trainer gain-limit save and restore used for
            // full-on gain, so nothing here puts those limits back after loading.
            AudiologyDataFactory factory = new AudiologyDataFactory();
            IAudiologyParametersData paramsData = factory.Create("IAudiologyParametersData") as IAudiologyParametersData;

            // Derived from the engineering instrument in the same way as for the other parameter
            // kinds.
            string fwConfigString = Adjustments.CommonAdjustmentFunctions.GetFWConfigString(engineeringInstrument);

            // One list covers the whole instrument, so there is no memory index in this query.
            List<string> parameters = paramsData.GetShipSettingParameters(config.ProductFamilyID, config.StyleID, config.Matrix.Output,
                config.Matrix.Gain, config.Matrix.Slope, config.DesignGroupID, config.CircuitFeaturePackageID, fwConfigString);

            // A null list applies nothing and leaves the instrument unchanged.
            if (parameters != null)
            {
                foreach (string param in parameters)
                {
                    // Each string goes directly to the engineering instrument, in the order
                    // returned.
                    engineeringInstrument.DeserializeParameters(param);
                }
            }
        }

        /// <summary>
        /// Gets the list of best parameter sets for instrument's current configuration.
        /// </summary>
        /// <param name="ai">Instrument</param>
        /// <param name="config">Audiology instrument configuration based on the domain</param>
        /// <returns>List of parameter sets for current instrument configuration</returns>
        public static Dictionary<int, string[]> GetBestFitParametersAllMemories(IAudiologyInstrument ai, AudiologyInstrumentConfig config)
        {
            // The same hard cast as the best-fit loader: a non-HIAInstrument argument throws
            // InvalidCastException before any query.
            EngineeringInstrument ei = ((HIAInstrument)ai).EngineeringInstrument;
            AudiologyDataFactory factory = new AudiologyDataFactory();
            IAudiologyParametersData paramsData = factory.Create("IAudiologyParametersData") as IAudiologyParametersData;

            // Computed once and shared by every memory's query in the loop below.
            string fwConfigString = Adjustments.CommonAdjustmentFunctions.GetFWConfigString(ei);

            // Keyed by memory index. An instrument whose memory collection is empty gets back an
            // empty dictionary rather than null.
            Dictionary<int, string[]> memParams = new Dictionary<int, string[]>();
            // Nothing is applied to the instrument here; this only collects what
            // LoadBestFitParametersAllMemories would apply, memory by memory.
            foreach (IMemory mem in ai.GetAllMemories())
            {
                // Assignment through the indexer stores null results as null entries, where the
                // loader skips them. A repeated memory index replaces the earlier entry instead of
                // throwing. For example, memories with indices 0 and 1 give keys 0 and 1.
                memParams[mem.MemoryIndex] =
                    paramsData.GetBestFitParameterSet(mem.MemoryIndex, config.ProductFamilyID, config.StyleID, config.Matrix.Output, config.Matrix.Gain,
                    config.Matrix.Slope, config.DesignGroupID, config.CircuitFeaturePackageID, fwConfigString);
            }
            // Returns the same dictionary instance that was filled in the loop above.
            return memParams;
        }

        /// <summary>
        /// Gets the list of Ship Setting parameters for an instrument's current configuration.
        /// </summary>
        /// <param name="ai">Hearing instrument</param>
        /// <param name="config">Audiology instrument configuration based on the domain</param>
        /// <returns>List of ShipSetting parameters for an instrument's current configuration</returns>
        public static List<string> GetShipSettingParameters(IAudiologyInstrument ai, AudiologyInstrumentConfig config)
        {
            // The hard cast means only HIAInstrument arguments are accepted; any other type throws
            // before the query.
            EngineeringInstrument ei = ((HIAInstrument)ai).EngineeringInstrument;

            AudiologyDataFactory factory = new AudiologyDataFactory();
            IAudiologyParametersData paramsData = factory.Create("IAudiologyParametersData") as IAudiologyParametersData;

            // Built from the engineering instrument, so it matches the string
            // LoadShipSettingParameters would use for the same instrument.
            string fwConfigString = Adjustments.CommonAdjustmentFunctions.GetFWConfigString(ei);

            // Runs the same query as LoadShipSettingParameters, but hands the list back without
            // applying it to the instrument.
            List<string> parameters =
                paramsData.GetShipSettingParameters(config.ProductFamilyID, config.StyleID, config.Matrix.Output, config.Matrix.Gain,
                config.Matrix.Slope, config.DesignGroupID, config.CircuitFeaturePackageID, fwConfigString);

            // May be null when no ship setting set exists for this configuration, and callers
            // receive it exactly as the data source returned it.
            return parameters;
        }

        /// <summary>
        /// Gets the list of Branding parameters for an instrument's current configuration.
        /// </summary>
        /// <param name="ai">Hearing instrument</param>
        /// <param name="config">Audiology instrument configuration based on the domain</param>
        /// <returns>List of Branding parameters for an instrument's current configuration</returns>
        public static List<string> GetBrandingParameters(IAudiologyInstrument ai, AudiologyInstrumentConfig config)
        {
            // Casts to HIAInstrument only to reach the engineering instrument needed for the
            // firmware configuration string.
            EngineeringInstrument ei = ((HIAInstrument)ai).EngineeringInstrument;

            AudiologyDataFactory factory = new AudiologyDataFactory();
            IAudiologyParametersData paramsData = factory.Create("IAudiologyParametersData") as IAudiologyParametersData;

            // Computed the same way as for the ship setting and full-on-gain queries.
            string fwConfigString = Adjustments.CommonAdjustmentFunctions.GetFWConfigString(ei);

            // Branding parameters are only fetched here. No method in this class applies them to
            // the instrument.
            List<string> parameters =
                paramsData.GetBrandingParameters(config.ProductFamilyID, config.StyleID, config.Matrix.Output, config.Matrix.Gain,
                config.Matrix.Slope, config.DesignGroupID, config.CircuitFeaturePackageID, fwConfigString);

            // Returned as given, including null when the data source has no branding set for this
            // configuration.
            return parameters;
        }

        /// <summary>
        /// Dynamically generates methods in each HIAInstrumentAdjustment subclass that will reflect current
        /// parameter setting in that adjustment. This allows a derived class of HIAInstrument to no longer have
        /// to implement the methods manually.
        /// 
        /// Note-- this will not be able to spot check everything. It needs to check that every adjustment actually has
        /// its child adjustments overridden.
        /// </summary>
        /// <param name="hiaInstrument">instrument to reflect configuration</param>
        /// <param name="trusted">whether the training tool config is being restored from an autosave file</param>
        /// <param name="isTestMode">Whether we are in test mode</param>
        [Obfuscation(Exclude = true)]
        public static void ReflectInstrumentAndMemoryAdjustments(HIAInstrument hiaInstrument, bool trusted, bool isTestMode = false)
        {
            // The using block disposes the transaction when the block exits, including on an
            // exception. Stream boost memory updates therefore stay suppressed only for the
            // duration of the full reflection.
            using (hiaInstrument.BeginSuppressUpdatesToStreamBoostMemoryTransaction())
            {
                // Instrument-level adjustments are synced first, and the memory pass only runs
                // after this call returns.
                ReflectInstrumentAdjustments(hiaInstrument, trusted);

                // isTestMode is passed only to the memory pass; the instrument pass never receives
                // it.
                ReflectAllMemoryAdjustments(hiaInstrument, trusted, isTestMode);
                // The instrument pass already ran this refresh, but it runs again here, after the
                // memory adjustments, so the final result also takes their state into account.
                hiaInstrument.VolumeControlManager.RefreshIsAnyVolumeControlEnabled();

                // Recalculated with false and a list holding only IndicatorID.None, whereas the
                // instrument pass used the inverse of trusted and a longer priority list.
                Adjustments.CommonAdjustmentFunctions.CalculateAvailableIndicatorAndAlertState(hiaInstrument, false, new List<IndicatorID>() { IndicatorID.None });
            }
        }

        /// <summary>
        /// Dynamically generates methods in each HIAInstrumentAdjustment subclass that will reflect current
        /// parameter setting in that adjustment. This allows a derived class of HIAInstrument to no longer have
        /// to implement the methods manually.
        /// 
        /// Note-- this will not be able to spot check everything. It needs to check that every adjustment actually has
        /// its child adjustments overridden.
        /// </summary>
        /// <param name="hiaInstrument">instrument to reflect configuration</param>
        /// <param name="trusted">whether the training tool config is being restored from an autosave file</param>
        internal static void ReflectInstrumentAdjustments(HIAInstrument hiaInstrument, bool trusted)
        {
            // Reserve gain handling for volume control changes is suspended for the whole sync.
            // The finally block at the end resumes it even if a sync throws.
            hiaInstrument.SuspendReserveGainForVolumeControlChangeHandling();

            try
            {
                // Turned on before any adjustment is synced, so it is already in effect for every
                // parameter read made by the syncs below.
                hiaInstrument.EngineeringInstrument.EnableLoggingOfParamsChangedDuringRead();

                // AHL level thresholds are updated first, ahead of every adjustment sync in this
                // method.
                Adjustments.CommonAdjustmentFunctions.UpdateAHLLevelThresholds(hiaInstrument);

                // PVC ----------------------------------------------------------------------------
                if (hiaInstrument.Adjustments["PhysicalVolumeControlEnabled"] != null)
                {
                    ((Adjustments.HIAAdjustmentBase)hiaInstrument.Adjustments["PhysicalVolumeControlEnabled"]).SyncPositionWithParameters(trusted);
                    // In this block and the three that follow, the guarding adjustment is synced
                    // first, and then one or more control adjustments are synced. When the
                    // guarding name is absent from the instrument's Adjustments, its follow-up
                    // syncs are skipped.
                    SyncAdjustmentPositionWithParameters("PhysicalVolumeControl", hiaInstrument, trusted);
                }

                // DVC ----------------------------------------------------------------------------
                if (hiaInstrument.Adjustments["DigitalVolumeControlEnabled"] != null)
                {
                    ((Adjustments.HIAAdjustmentBase)hiaInstrument.Adjustments["DigitalVolumeControlEnabled"]).SyncPositionWithParameters(trusted);
                    // Runs only when the digital volume control enable adjustment exists, and only
                    // after that enable adjustment has been synced.
                    SyncAdjustmentPositionWithParameters("DigitalVolumeControl", hiaInstrument, trusted);
                }

                // Balance ------------------------------------------------------------------------
                if (hiaInstrument.Adjustments["DigitalBalanceControlEnabled"] != null)
                {
                    ((Adjustments.HIAAdjustmentBase)hiaInstrument.Adjustments["DigitalBalanceControlEnabled"]).SyncPositionWithParameters(trusted);
                    SyncAdjustmentPositionWithParameters("DigitalVolumeControl", hiaInstrument, trusted);
                }

                // When present, the rotation gesture adjustment is synced and then followed by
                // syncs of both the digital and physical volume control adjustments.
                if (hiaInstrument.Adjustments["GestureRotate"] != null)
                {
                    ((Adjustments.HIAAdjustmentBase)hiaInstrument.Adjustments["GestureRotate"]).SyncPositionWithParameters(trusted);
                    SyncAdjustmentPositionWithParameters("DigitalVolumeControl", hiaInstrument, trusted);
                    // The physical control is synced after the digital one for the rotation
                    // gesture, the reverse of the order used in the earlier blocks.
                    SyncAdjustmentPositionWithParameters("PhysicalVolumeControl", hiaInstrument, trusted);
                }

                // Names synced for every instrument, in array order. Each entry is resolved by
                // name at run time, so a misspelled entry is not caught by the compiler.
                string[] commonAdjustments = {
                                                 // things from Volume Control
                                                 "CapSwitchVolumeControl",
                                                 "RemoteOnlyVolumeControl",
                                                 "DTMFVolumeControl",
                                                 "DTMFVolumeControlEnabled",
                                                 "DTMFRemoteProgrammingEnable",
                                                 "CloudRemoteProgrammingEnabled",
                                                 "DigitalVCRange",
                                                 "VolumeControlDirection",
                                                 "PushButtonMixed",

                                                 // things from Gestures And Audiophones
                                                 "GestureExtendedPress",
                                                 "GestureTxExtendedPress",
                                                 "GestureShortPress",
                                                 "GestureTxShortPress",
                                                 "FallDetectionEnabled",
                                                 "VoiceLanguage",

                                                 // BalanceHome
                                                 "BalanceHomeIndicatorTonesEnabled",
                                                 "BalanceHomeIndicatorTonesFrequency",
                                                 "BalanceHomeIndicatorTonesLevel",
                                                 // BalanceMax
                                                 "BalanceMaxIndicatorTonesEnabled",
                                                 "BalanceMaxIndicatorTonesFrequency",
                                                 "BalanceMaxIndicatorTonesLevel",
                                                 // BalanceMin
                                                 "BalanceMinIndicatorTonesEnabled",
                                                 "BalanceMinIndicatorTonesFrequency",
                                                 "BalanceMinIndicatorTonesLevel",
                                                 // BalanceStep
                                                 "BalanceStepIndicatorTonesEnabled",
                                                 "BalanceStepIndicatorTonesFrequency",
                                                 "BalanceStepIndicatorTonesLevel",
                                                 // TinnitusHome
                                                 "TinnitusHomeIndicatorTonesEnabled",
                                                 "TinnitusHomeIndicatorTonesFrequency",
                                                 "TinnitusHomeIndicatorTonesLevel",
                                                 // TinnitusMax
                                                 "TinnitusMaxIndicatorTonesEnabled",
                                                 "TinnitusMaxIndicatorTonesFrequency",
                                                 "TinnitusMaxIndicatorTonesLevel",
                                                 // TinnitusMin
                                                 "TinnitusMinIndicatorTonesEnabled",
                                                 "TinnitusMinIndicatorTonesFrequency",
                                                 "TinnitusMinIndicatorTonesLevel",
                                                 // TinnitusStep
                                                 "TinnitusStepIndicatorTonesEnabled",
                                                 "TinnitusStepIndicatorTonesFrequency",
                                                 "TinnitusStepIndicatorTonesLevel",

                                                 // things from NuroShapingController
                                                 "GestureTap",
                                                 "GestureTxTap",
                                                 
                                                 //stream
                                                 "AccessoryStreamIndicatorEnabled",
                                                 "AccessoryStreamIndicatorFrequency",
                                                 "AccessoryStreamIndicatorLevel",
                                                 "FallManagementAlertSentIndicatorEnabled",
                                                 "FallManagementAlertSentIndicatorFrequency",
                                                 "FallManagementAlertSentIndicatorLevel",
                                                 "FallManagementAlertReceivedIndicatorEnabled",
                                                 "FallManagementAlertReceivedIndicatorFrequency",
                                                 "FallManagementAlertReceivedIndicatorLevel",
                                                 "FallManagementAlertCancelledIndicatorEnabled",
                                                 "FallManagementAlertCancelledIndicatorFrequency",
                                                 "FallManagementAlertCancelledIndicatorLevel",
                                                 "FallManagementCommunicationFailureIndicatorEnabled",
                                                 "FallManagementCommunicationFailureIndicatorFrequency",
                                                 "FallManagementCommunicationFailureIndicatorLevel",

                                                 "FallManagementAlertSentCueEnabled",
                                                 "FallManagementAlertReceivedCueEnabled",
                                                 "FallManagementAlertCancelledCueEnabled",
                                                 "PersonalAssistantReadyToAssistIndicatorEnabled",
                                                 "PersonalAssistantReadyToAssistIndicatorFrequency",
                                                 "PersonalAssistantReadyToAssistIndicatorLevel",
                                                 "PersonalAssistantCommunicationFailureIndicatorEnabled",
                                                 "PersonalAssistantCommunicationFailureIndicatorFrequency",
                                                 "PersonalAssistantCommunicationFailureIndicatorLevel",
                                                 "TuningAssistantReadyToAssistIndicatorEnabled",
                                                 "TuningAssistantReadyToAssistIndicatorFrequency",
                                                 "TuningAssistantReadyToAssistIndicatorLevel",
                                                 
                                                 // things from WindNoiseManagementController
                                                 "FastOCL",
                                                 "WidebandOCLPlusEnabled",
                                                 "OutputReferredOCLPlusEnabled",

                                                 //Start Failsafe
                                                 "SelfDiagEnable",
                                                 "PowerOn",
                                                 "PowerOnBeepTonesEnabled",
                                                 "PowerOnBeepTonesFrequency",
                                                 "PowerOnBeepTonesLevel",
                                                 "PowerOnBeepTonesAlert",
                                                 "ReminderDateInterval",
                                                 "TelephoneBeepTonesEnabled",
                                                 "TelephoneBeepTonesFrequency",
                                                 "TelephoneBeepTonesLevel",
                                                 "GenericFailBeepToneEnabled",
                                                 "GenericFailBeepToneFrequency",
                                                 "GenericFailBeepToneLevel",
                                                 "GenericFailBeepToneAlert",
                                                 "AutoSleepEnabled",
                                                 "PhoneCallContextualUIEnabled",
                                                 "TapSensitivity",
                                                 //End Failsafe
                                             };

                // Every common name is synced regardless of memory count, before the multi-memory
                // indications below.
                foreach (string s in commonAdjustments)
                {
                    // The same trusted flag is passed through to every sync in this method.
                    SyncAdjustmentPositionWithParameters(s, hiaInstrument, trusted);
                }

                // things from HIAMemoryDefinition (except the stuff above that one needed to move)
                if (hiaInstrument.Memories.Count > 1)
                {
                    // The memory change indications and the per-memory indicators are synced only
                    // when the instrument has more than one memory. With a single memory, none of
                    // these names is touched.
                    string[] indications = {
                                               // something from VolumeControlManager
                                               "MemoryChangeBeepTonesEnabled",
                                               "MemoryChangeBeepTonesFrequency",
                                               "MemoryChangeBeepTonesLevel",
                                               "MemoryChangeBeepTonesAlert",
                                           };

                    // The memory change names are synced before any per-memory indicator name.
                    foreach (string s in indications)
                    {
                        SyncAdjustmentPositionWithParameters(s, hiaInstrument, trusted);
                    }

                    // Adjustment names use 1-based numbering. Memory index 0 produces
                    // Memory1IndicatorEnabled, Memory1IndicatorFrequency, Memory1IndicatorLevel
                    // and Memory1IndicatorCueEnabled, and index 2 produces the matching Memory3
                    // names.
                    foreach (IMemory mem in hiaInstrument.GetAllMemories())
                    {
                        // Adds one to the zero-based MemoryIndex to produce the number used in the
                        // names.
                        int nMemory = mem.MemoryIndex + 1;
                        // For each memory, the four names are synced in the order enabled,
                        // frequency, level, then cue enabled.
                        SyncAdjustmentPositionWithParameters(string.Format("Memory{0}IndicatorEnabled", nMemory), hiaInstrument, trusted);
                        SyncAdjustmentPositionWithParameters(string.Format("Memory{0}IndicatorFrequency", nMemory), hiaInstrument, trusted);
                        SyncAdjustmentPositionWithParameters(string.Format("Memory{0}IndicatorLevel", nMemory), hiaInstrument, trusted);
                        SyncAdjustmentPositionWithParameters(string.Format("Memory{0}IndicatorCueEnabled", nMemory), hiaInstrument, trusted);
                    }
                }

                // I got these from STHIAInstrumentDefinition
                string[] hiaMemoryItems = {
                                              "ReminderBeepTonesEnabled",
                                              "ReminderBeepToneFrequency",
                                              "ReminderBeepTonesLevel",
                                              "ReminderBeepToneAlert",
                                                
                                              "SelfDiagFailBeepTonesEnabled",
                                              "SelfDiagFailBeepToneFrequency",
                                              "SelfDiagFailBeepToneLevel",
                                              "SelfDiagFailAndReminderBeepToneFrequency",
                                              "SelfDiagFailBeepToneAlert",

                                              // things from MuteAdjustment
                                              "SelfDiagPassBeepTonesEnabled",
                                              "SelfDiagPassBeepToneFrequency",
                                              "SelfDiagPassBeepToneLevel",
                                              "SelfDiagPassBeepToneAlert",

                                              // things from ShutdownAdjustment
                                              "LowBatteryBeepTonesEnabled",
                                              "LowBatteryBeepTonesFrequency",
                                              "LowBatteryBeepTonesLevel",
                                              "LowBatteryBeepTonesAlert",

                                              "ShutdownToneEnabled",
                                              "ShutdownToneLevel",
                                              "ShutdownToneFrequency",

                                              "PowerOffIndicatorEnabled",
                                              "PowerOffIndicatorFrequency",
                                              "PowerOffIndicatorLevel",

                                              "StandbyBeepTonesEnabled",
                                              "StandbyBeepTonesFrequency",
                                              "StandbyBeepTonesLevel",

                                              // things from HIAInstrumentDefinition
                                              "DTMFUnlockBeepToneEnabled",
                                              "DTMFUnlockBeepToneLevel",
                                              "DTMFUnlockBeepToneFrequency",

                                              "ANCSBeepToneEnabled",
                                              "ANCSBeepToneLevel",
                                              "ANCSBeepToneFrequency",

                                              "TruLinkStreamBoostMemoryChangeBeepToneEnabled",
                                              "TruLinkStreamBoostMemoryChangeBeepToneLevel",
                                              "TruLinkStreamBoostMemoryChangeBeepToneFrequency",

                                              "CrosStreamStartBeepTonesEnabled",
                                              "CrosStreamStartBeepTonesLevel",
                                              "CrosStreamStartBeepTonesFrequency",
                                              "CrosStreamStopBeepTonesEnabled",
                                              "CrosStreamStopBeepTonesLevel",
                                              "CrosStreamStopBeepTonesFrequency",

                                              "NoiseAdaptationGainReduction",
                                              "IncludeLastMemoryInRotation",
                                              "IncludeCustomMemoryInRotation",
                                              "PushAndHoldSwitchMemoriesEnabled",
                                              "MediumPushAndHoldEnabled",
                                              "PushAndHoldSwitchPowerOnOffEnabled",

                                              "GestureLongPress",

                                              "AutomaticBeepTonesLevelChangeEnabled",
                                              
                                              //things from InstrumentProcessingController
                                              "WindNoiseAttackRelease",
                                              "OwnSpeechAttackRelease",
                                              "OtherSpeechAttackRelease",
                                              "NoiseOnlyAttackRelease",
                                              "MachineNoiseAttackRelease",
                                              "CompressionExpansionTransition",
                                              "CompressionAttackRelease",
                                              "NoiseAttackRelease",
                                              "SpeechInNoiseAttackRelease",
                                              "GMRReleaseTimeout",
                                              "ExperienceManagerLevel",
                                              "ComfortToClarity",
                                        };

                // These names are synced after the per-memory indicators and before the
                // directionality names.
                foreach (string s in hiaMemoryItems)
                {
                    SyncAdjustmentPositionWithParameters(s, hiaInstrument, trusted);
                }

                // Only the first memory's Adjustments is checked for Directionality, and that
                // alone decides whether the three directionality names are synced. Indexing
                // Memories[0] requires the instrument to have at least one memory.
                if (hiaInstrument.Memories[0].Adjustments["Directionality"] != null)
                {
                    // things from Directionality MemoryProgrammingController
                    SyncAdjustmentPositionWithParameters("DynDirSwitchingThresholds", hiaInstrument, trusted);
                    // The three directionality names are synced in the order thresholds,
                    // transition step, then switching.
                    SyncAdjustmentPositionWithParameters("DynDirTransitionStep", hiaInstrument, trusted);
                    SyncAdjustmentPositionWithParameters("DirectionalSwitching", hiaInstrument, trusted);
                }

                // things from HIAInstrumentDefinition, except the stuff that had to move above
                string[] instrumentItems = {
                                               // things from STHIAInstrumentDefinition
                                               "GestureCapacativeSweep",
                                               "CapSwitchSleepModeEnabled",  // CSReLoad-1961
                                               "WhoopManagementEnabled",

                                               // things from HIAInstrumentDefinition
                                               "DTMFRemoteProgrammingStartSessionFirstKey",
                                               "DTMFRemoteProgrammingStartSessionSecondKey",

                                               // things from E2EAdjustments

                                               "E2EDynamicDirectionalityEnabled",
                                               "E2EMachineNoiseEnabled",
                                               "E2ESelfCheckInitializationEnabled",
                                               "E2EVolumeControlEnabled",
                                               "E2EWindNoiseManagementEnabled",
                                               "E2EMusicAdaptationEnabled",

                                               "GestureShortPressE2E",
                                               "GestureTxShortPressE2E",
                                               "GestureExtendedPressE2E",
                                               "GestureTxExtendedPressE2E",
                                               "GestureRotateE2E",
                                               "GestureLongPressE2E",
                                               "GestureTapE2E",
                                               "GestureTxTapE2E",

                                               "GMRActiveInactive",
                                               "GMRActiveE2E",

                                               // things from PhoneClipExists
                                               "RemoteControlEnabled",
                                               "RemoteControlSpecialFeature",
                                               "RemoteControlType",
                                               "CellPhoneEntertainmentDeviceEnabled",

                                               // things from PhoneClip
                                               "SpecialFeatureBeepToneEnabled",
                                               "SpecialFeatureBeepToneLevel",
                                               "SpecialFeatureBeepToneFrequency",
                                               "NoiseControlBeepToneEnabled",
                                               "NoiseControlBeepToneLevel",
                                               "NoiseControlBeepToneFrequency",
                                               "PhoneAlertIndicatorToneEnabled",
                                               "PhoneAlertIndicatorToneFrequency",
                                               "PhoneAlertIndicatorToneLevel",
                                               "RemoteMicEnabled",

                                               //Quartz-1
                                               "MiniMobileEnabled",
                                               "AudioStreamingEnabled",
                                               "AudioStreamingMode",
                                               "AutoStreamingEnabled",
                                               "AccessoryStreamingMicrophoneAttenuation",
                                               "NuanceTableMicStreamingMicrophoneAttenuation",
                                               "LightningAdapterEnabled",

                                               // things from GeneralAdjustments
                                               "VolumeControlStepSize",
                                               "DynamicVolumeControl",
                                               "ReserveGain",
                                               "VolumeControlAttenuationLimit",
                                               "SelfLearningEnable", // must come after "DynamicVolumeControl"
                                               "AADAvailable",       // must come after "PhoneClip", "PhoneClipExists"
                                               "BalanceControl",
                                               "VolumeResetOnMemoryChangeEnabled",
                                               "FallDetectionSensitivity",

                                               // things from VolumeControlManager
                                               "VolumeControlIndicatorStyle",
                                               "VolumeControlBeepTonesEnabled",
                                               "VolumeControlBeepTonesFrequency",
                                               "VolumeControlBeepTonesLevel",
                                               "VCMaxBeepTonesEnabled",
                                               "VCMaxBeepTonesFrequency",
                                               "VCMaxBeepTonesLevel",
                                               "VCMinBeepTonesEnabled",
                                               "VCMinBeepTonesFrequency",
                                               "VCMinBeepTonesLevel",
                                               "VCIncreaseBeepTonesEnabled",
                                               "VCIncreaseBeepTonesFrequency",
                                               "VCIncreaseBeepTonesLevel",
                                               "VCDecreaseBeepTonesEnabled",
                                               "VCDecreaseBeepTonesFrequency",
                                               "VCDecreaseBeepTonesLevel",
                                               "VCIntermediateBeepTonesEnabled",
                                               "VCIntermediateBeepTonesFrequency",
                                               "VCIntermediateBeepTonesLevel",

                                               //Real World BlueTrack DataLogging
                                               "DataLogEnabled",
                                              
                                               // Accessory Indicators
                                                 "AccessoryVolumeMaxIndicatorEnabled",
                                                 "AccessoryVolumeMaxIndicatorFrequency",
                                                 "AccessoryVolumeMaxIndicatorLevel",
                                                 "AccessoryVolumeMinIndicatorEnabled",
                                                 "AccessoryVolumeMinIndicatorFrequency",
                                                 "AccessoryVolumeMinIndicatorLevel",
                                                 "AccessoryVolumeStepIndicatorEnabled",
                                                 "AccessoryVolumeStepIndicatorFrequency",
                                                 "AccessoryVolumeStepIndicatorLevel",
                                           };

                // The instrument items run last among the name lists and are synced in array
                // order, which is why entries that depend on others are placed after them.
                foreach (string s in instrumentItems)
                {
                    // Passes the same trusted flag as every other name list in this method.
                    SyncAdjustmentPositionWithParameters(s, hiaInstrument, trusted);
                }

                // Force a build of the self-diagnostic range adjustments if the feature is visible.
                // This will preserve the order of the adjustments. (015341)
                if (hiaInstrument.Has(AudiologyFeature.SelfDiagnostics)) // (017273)
                {
                    // Reaches SelfDiagnostics through the IAudiologyInstrument interface and
                    // passes its BaselineCaptured flag to the refresh. The refresh is skipped
                    // entirely when the instrument lacks the self-diagnostics feature.
                    hiaInstrument.RefreshSelfDiagnosticAdjustments(((IAudiologyInstrument)hiaInstrument).SelfDiagnostics.BaselineCaptured);
                }

                // Refreshed after all the volume-related adjustments above have been synced, so it
                // sees their final positions.
                hiaInstrument.VolumeControlManager.RefreshIsAnyVolumeControlEnabled();

                // last but not least some code from ReflectPageFilling

                List<IndicatorID> alertIndicatorsOrderedByPriority = new List<IndicatorID>() { IndicatorID.None, IndicatorID.LowBattery, IndicatorID.Reminder, IndicatorID.FallManagementAlert, IndicatorID.FallManagementAlertCancelled };
                // The priority list runs from None through LowBattery, Reminder,
                // FallManagementAlert and FallManagementAlertCancelled. The flag passed is the
                // inverse of trusted, so a trusted restore passes false.
                Adjustments.CommonAdjustmentFunctions.CalculateAvailableIndicatorAndAlertState(hiaInstrument, !trusted, alertIndicatorsOrderedByPriority);

                // When InstrumentBuilder is null the feature hook is skipped. Otherwise the
                // builder's ReflectInstrumentAdjustmentsForFeatures runs after every common sync
                // and the indicator calculation; the base implementation does nothing.
                if (hiaInstrument.InstrumentBuilder != null)
                {
                    hiaInstrument.InstrumentBuilder.ReflectInstrumentAdjustmentsForFeatures(hiaInstrument, trusted);
                }

                //eCSD-355 - Handles sending indicators in sorted order to keep tested states 
                hiaInstrument.IndicatorMgr.RefreshIndicatorLists();

                // The microphone frequency shaping curve is refreshed last, after the indicator
                // lists.
                hiaInstrument.RefreshMicrophoneFrequencyShapingCurve();
            }
            finally
            {
                // Always runs and pairs with the suspension at the start, so reserve gain handling
                // never stays suspended once this method exits, whether it returns or throws.
                hiaInstrument.ResumeReserveGainForVolumeControlChangeHandling();
            }
        }

        /// <summary>
        /// Reflect instrument adjustments for features of the instrument.
        /// </summary>
        /// <param name="audInst">Audiology instrument.</param>
        /// <param name="trusted">Trusted flags.</param>
        protected virtual void ReflectInstrumentAdjustmentsForFeatures(IAudiologyInstrument audInst, bool trusted)
        {
        }
    }
}
