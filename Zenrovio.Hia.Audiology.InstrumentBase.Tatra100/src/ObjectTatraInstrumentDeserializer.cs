/*
 * Restores a hearing instrument's state from a TatraSerializationObject snapshot onto a
 * TatraInstrument, which is also used through an EngineeringInstrument view. Most public
 * Deserialize methods pick one or more memory types and hand them to RestoreDigitalParameters,
 * which writes each stored parameter back through SetParamValue. Other methods pass stored objects
 * or text to the instrument's model, fitting MDA, linked memories, self-learning or reminder
 * objects. Many methods first check audiology feature support, firmware generation, product family
 * or block existence, so blocks present in the snapshot can be skipped for instruments that do not
 * qualify.
 */
#pragma warning disable SA1649 // File name must match first type name

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    using System.Linq;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Instrument;

#pragma warning restore SA1649 // File name must match first type name

    internal partial class ObjectTatraInstrumentDeserializer : ITatraInstrumentDeserializer
    {
        /// <summary>
        /// Audiology-level view of the target instrument, used for its definition, feature checks,
        /// memories, model, MDA and reminder date.
        /// </summary>
        private readonly TatraInstrument m_tatraInstrument;
        /// <summary>
        /// Engineering-level view of the same instrument, obtained by casting in the constructor;
        /// parameter writes and firmware block lookups go through it.
        /// </summary>
        private readonly EngineeringInstrument m_engineeringInstrument;
        /// <summary>
        /// Snapshot the values are read from; this class only reads it and never writes to it.
        /// </summary>
        private readonly TatraSerializationObject m_serializedState;
        /// <summary>
        /// Helper that picks the CM3 block and maps active CM3 memory indexes to wireless
        /// information memory types for DeserializeBluetoothMemoryBlocks.
        /// </summary>
        private readonly SerializationHelper _serializationHelper;

        public ObjectTatraInstrumentDeserializer(
            TatraInstrument tatraInstrument,
            SerializationHelper serializationHelper,
            TatraSerializationObject serializedState)
        {
            m_tatraInstrument = tatraInstrument;
            _serializationHelper = serializationHelper;
            // The cast ties both instrument fields to one object, so a value written through the
            // engineering view is what the audiology view later reads.
            m_engineeringInstrument = (EngineeringInstrument)tatraInstrument;
            m_serializedState = serializedState;
        }

        /// <summary>
        /// Restores engineering parameters from the serialization state object.
        /// </summary>
        private void RestoreDigitalParameters(MemoryTypeID memType)
        {
            // A memory type with no entry in the snapshot is a silent no-op; checking the key
            // first keeps the indexer below from failing on absent blocks.
            if (m_serializedState.DigitalParameterStates.ContainsKey(memType))
            {
                foreach (TatraSerializationObject.ParameterState parameterState in m_serializedState.DigitalParameterStates[memType])
                {
                    // Each value is written under the memory type stored in its own
                    // ParameterState, not under memType; the key only selects the group. For
                    // example, DeserializeMemory3 picks the Mem3 group, and every entry in it goes
                    // to the type it recorded.
                    m_engineeringInstrument.SetParamValue(parameterState.MemoryType, parameterState.ParamID, parameterState.Channel, parameterState.Value);
                }
            }
        }

        /// <summary>
        /// Deserializes the data log.
        /// </summary>
        public void DeserializeDataLog()
        {
        }

        /// <summary>
        /// Deserializes the engineering identity.
        /// </summary>
        public void DeserializeEngineeringIdentity()
        {
        }

        /// <summary>
        /// Deserializes the firmware version.
        /// </summary>
        public void DeserializeFirmwareVersion()
        {
        }

        /// <summary>
        /// Deserializes the mda.
        /// </summary>
        public void DeserializeFittingMDA()
        {
            // The fitting MDA is held in the snapshot as XML text; LoadXml throws an XmlException
            // if that text is malformed, and nothing is applied in that case.
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            document.LoadXml(m_serializedState.FittingMDA);
            // The reader starts at the root element, so the MDA deserializes from the whole stored
            // tree through its undo-aware path.
            var reader = new System.Xml.XmlNodeReader(document.DocumentElement);
            m_tatraInstrument.FittingMDA.DeserializeIntoForUndo(reader);
        }

        /// <summary>
        /// Deserializes the mem global acoustic.
        /// </summary>
        public void DeserializeGlobalParameters_Acoustic()
        {
            // Acoustic globals are a flat list rather than a keyed group, so every stored entry is
            // applied with its own memory type and no presence check is needed.
            foreach (TatraSerializationObject.ParameterState parameterState in m_serializedState.AcousticGlobalParameterStates)
            {
                m_engineeringInstrument.SetParamValue(parameterState.MemoryType, parameterState.ParamID, parameterState.Channel, parameterState.Value);
            }
        }

        /// <summary>
        /// Deserializes the self learning states.
        /// </summary>
        public void DeserializeSelfLearningStates()
        {
            // Self-learning state is restored only when the definition supports adaptive auditory
            // feedback; otherwise any stored self-learning data is ignored.
            if (m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdaptiveAuditoryFeedback))
            {
                foreach (TatraSerializationObject.SelfLearningState selfLearningState in m_serializedState.SelfLearningStates)
                {
                    // A memory without a self-learning object gets a new SelfLearningBase bound to
                    // its index, so the stored data always has a target; an existing object is
                    // reused and overwritten by the call below.
                    if (m_tatraInstrument.GetMemory(selfLearningState.MemoryIndex).SelfLearning == null)
                    {
                        m_tatraInstrument.GetMemory(selfLearningState.MemoryIndex).SelfLearning =
                            new SelfLearningBase(m_tatraInstrument, selfLearningState.MemoryIndex);
                    }

                    m_tatraInstrument.GetMemory(selfLearningState.MemoryIndex).SelfLearning.DeserializeStateData(selfLearningState.SelfLearningData);
                }
            }
        }

        /// <summary>
        /// Deserializes the mem global digital.
        /// </summary>
        public void DeserializeGlobalParameters_Digital()
        {
            // Each single-block method below maps to exactly one memory type and relies on
            // RestoreDigitalParameters to skip blocks the snapshot lacks.
            this.RestoreDigitalParameters(MemoryTypeID.GlobalDigital);
        }

        /// <summary>
        /// Deserializes the mem1.
        /// </summary>
        public void DeserializeMemory1()
        {
            // Memories 1 to 6 each have their own method and memory type, so a caller can restore
            // any subset in any order.
            this.RestoreDigitalParameters(MemoryTypeID.Mem1);
        }

        /// <summary>
        /// Deserializes the mem2.
        /// </summary>
        public void DeserializeMemory2()
        {
            this.RestoreDigitalParameters(MemoryTypeID.Mem2);
        }

        /// <summary>
        /// Deserializes the mem3.
        /// </summary>
        public void DeserializeMemory3()
        {
            this.RestoreDigitalParameters(MemoryTypeID.Mem3);
        }

        /// <summary>
        /// Deserializes the mem4.
        /// </summary>
        public void DeserializeMemory4()
        {
            this.RestoreDigitalParameters(MemoryTypeID.Mem4);
        }

        /// <summary>
        /// Deserializes the mem5.
        /// </summary>
        public void DeserializeMemory5()
        {
            this.RestoreDigitalParameters(MemoryTypeID.Mem5);
        }

        /// <summary>
        /// Deserializes the mem6.
        /// </summary>
        public void DeserializeMemory6()
        {
            this.RestoreDigitalParameters(MemoryTypeID.Mem6);
        }

        /// <summary>
        /// Deserializes the mic and receiver calibration extension data.
        /// </summary>
        public void DeserializeMicAndRecvrCalibExtensionData()
        {
            this.RestoreDigitalParameters(MemoryTypeID.MicAndRecvrCalibExtensionData);
        }

        /// <summary>
        /// Deserializes the state of the model.
        /// </summary>
        public void DeserializeModel()
        {
            // The model is handed the stored model state as a whole instead of being set parameter
            // by parameter.
            m_tatraInstrument.Model.DeserializeInto(m_serializedState.Model);
        }

        /// <summary>
        /// Deserializes the state of the receiver linearity.
        /// </summary>
        public void DeserializeReceiverLinearity()
        {
            RestoreDigitalParameters(MemoryTypeID.ReceiverLinearity);
        }

        /// <summary>
        /// Deserializes the state of the ReminderDate.
        /// </summary>
        public void DeserializeReminderDate()
        {
            // The stored reminder interval is passed straight to SetReminderDate.
            m_tatraInstrument.SetReminderDate(m_serializedState.ReminderInterval);
        }

        /// <summary>
        /// Deserializes the self diagnostics.
        /// </summary>
        public void DeserializeSelfDiagnostics()
        {
        }

        /// <summary>
        /// Restores the instrument feature level block.
        /// </summary>
        public void DeserializeFirmwareFeatureVersions()
        {
            this.RestoreDigitalParameters(MemoryTypeID.InstrumentFeatureLevels);
        }

        /// <summary>
        /// Deserializes the surf wireless configuration.
        /// </summary>
        public void DeserializeSurfWirelessConfiguration()
        {
            this.RestoreDigitalParameters(MemoryTypeID.SurfWirelessConfiguration);
        }

        /// <summary>
        /// Deserializes the auto acclimatization log.
        /// </summary>
        public void DeserializeAutoAcclimatizationLog()
        {
            this.RestoreDigitalParameters(MemoryTypeID.InstrumentAutoAcclimatizationLog);
        }

        /// <summary>
        /// Deserializes the OCL maximum threshold data.
        /// </summary>
        public void DeserializeOCLMaxThreshold()
        {
            // The receiver calibration block is restored only when the output clipping limit
            // calibration feature is supported.
            if (m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.OutputClippingLimit_UiControl_Receivercalibration))
            {
                this.RestoreDigitalParameters(MemoryTypeID.HearingInstrument_UiControl_ReceiverCalibration);
            }
        }

        /// <summary>
        /// Deserializes the HearingInstrument Control Indicators block.
        /// </summary>
        public void DeserializeIndicatorBlocks()
        {
            if (m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.IndicatorBlocks))
            {
                // Only Gen3 indicator blocks that exist in this instrument's firmware data are
                // restored, so an indicator block stored in the snapshot but missing from the
                // firmware is skipped.
                foreach (MemoryTypeID memoryType in CommonAdjustmentFunctions.Tesla.GetGen3IndicatorBlocks().Where(m => m_engineeringInstrument.FirmwareData.MemoryBlockExists(m)))
                {
                    this.RestoreDigitalParameters(memoryType);
                }
            }
        }

        /// <summary>
        /// Deserializes the bluetooth compatible accessory memory blocks.
        /// </summary>
        public void DeserializeBluetoothAccessoryMemoryBlocks()
        {
            // These five accessory, app and pairing blocks are restored only for firmware at or
            // above Mojave.
            if (m_tatraInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Mojave))
            {
                this.RestoreDigitalParameters(MemoryTypeID.BluetoothCompatibleAccessory_StartAccessoryVersionIndex);
                this.RestoreDigitalParameters(MemoryTypeID.BluetoothCompatibleAccessory_StartMajorVersionNumber);
                this.RestoreDigitalParameters(MemoryTypeID.MobilityMobileAppSettings);
                this.RestoreDigitalParameters(MemoryTypeID.JoinRemediesBluetooth);
                this.RestoreDigitalParameters(MemoryTypeID.ClassicBluetoothPairing);
            }
        }

        /// <summary>
        /// Deserializes the stream settings per input type blocks.
        /// </summary>
        public void DeserializeStreamSettingsPerInputTypeBlocks()
        {
            // The 17 stream and mic settings blocks, plus the configuration control block, are
            // restored only when the product family check passes.
            if (m_tatraInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ())
            {
                this.RestoreDigitalParameters(MemoryTypeID.AdvancedAudioAndStreamControlBase);
                this.RestoreDigitalParameters(MemoryTypeID.UserConfigurableMultiButtonHandling);
                this.RestoreDigitalParameters(MemoryTypeID.BluetoothCompatibleDeviceMicSettings);
                this.RestoreDigitalParameters(MemoryTypeID.BluetoothCompatibleDeviceStreamOutputSettings);
                this.RestoreDigitalParameters(MemoryTypeID.GeneralMicSettings);
                this.RestoreDigitalParameters(MemoryTypeID.MobilityAppMicSettings);
                this.RestoreDigitalParameters(MemoryTypeID.MobilityAppStreamOutputSettings);
                this.RestoreDigitalParameters(MemoryTypeID.NFMIPairedDeviceMicSettings);
                this.RestoreDigitalParameters(MemoryTypeID.NFMIPairedDeviceStreamOutputSettings);
                this.RestoreDigitalParameters(MemoryTypeID.PhonePairingMicSettings);
                this.RestoreDigitalParameters(MemoryTypeID.PhonePairingStreamOutputSettings);
                this.RestoreDigitalParameters(MemoryTypeID.RemdyMicSettings);
                this.RestoreDigitalParameters(MemoryTypeID.RemdyStreamOutputSettings);
                this.RestoreDigitalParameters(MemoryTypeID.RogerDeviceMicSettings);
                this.RestoreDigitalParameters(MemoryTypeID.RogerDeviceRogerOutputSettings);
                this.RestoreDigitalParameters(MemoryTypeID.RogerDeviceStreamOutputSettings);
                this.RestoreDigitalParameters(MemoryTypeID.HearingInstrumentConfigurationControl);
            }
        }

        /// <summary>
        /// Deserializes the paired device types.
        /// </summary>
        public void DeserializePairedDeviceTypes()
        {
            // Paired device types share the Mojave-or-later firmware condition with the accessory
            // blocks.
            if (m_tatraInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Mojave))
            {
                this.RestoreDigitalParameters(MemoryTypeID.PairedDeviceType);
            }
        }

        /// <summary>
        /// Deserializes the IMU Blocks
        /// </summary>
        public void DeserializeIMUBlocks()
        {
            // The IMU configuration block is also tied to Mojave-or-later firmware.
            if (m_tatraInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Mojave))
            {
                this.RestoreDigitalParameters(MemoryTypeID.IMUConfigurationControl);
            }
        }


        /// <summary>
        /// Deserializes FallEmergencyBlocks
        /// </summary>
        public void DeserializeFallEmergencyBlocks()
        {
            // Fall emergency configuration is restored only for instruments that have the fall
            // emergency matching feature.
            if (m_tatraInstrument.Has(AudiologyFeature.FallEmergencyMatching))
            {
                this.RestoreDigitalParameters(MemoryTypeID.FallEmergencyConfigurationControl);
            }
        }

        /// <summary>
        /// Restores the NFMI paired device configuration block when the instrument has the NFMI
        /// paired device feature.
        /// </summary>
        public void DeserializeNFMIPairedDeviceBlocks()
        {
            if (m_tatraInstrument.Has(AudiologyFeature.NfmiPairedDevice))
            {
                this.RestoreDigitalParameters(MemoryTypeID.NFMIPairedDevice_ConfigurationControl);
            }
        }

        /// <summary>
        /// Deserializes the LinkedMemories blocks.
        /// </summary>
        public void DeserializeLinkedMemories()
        {
            // The linked memories state is handed over whole through SetState rather than through
            // parameter writes.
            m_tatraInstrument.Memories.LinkedMemories.SetState(m_serializedState.LinkedMemories);
        }

        /// <summary>
        /// Deserializes the auto sleep/wake blocks.
        /// </summary>
        public void DeserializeAutoSleepWakeBlocks()
        {
            // Wear detection settings are restored only for instruments with the auto sleep
            // feature.
            if (m_tatraInstrument.Has(AudiologyFeature.AutoSleep))
            {
                this.RestoreDigitalParameters(MemoryTypeID.InstrumentWearDetectionSettings);
            }
        }

        /// <summary>
        /// Restores wireless information by remapping it to the instrument's own active CM3 slot.
        /// The CM3 block is restored first, when the helper says so, so the device index read
        /// afterwards can reflect it. Both indexes are then turned into memory types: entries
        /// stored under the snapshot's type are written under the device's type, ignoring each
        /// entry's own MemoryType. For example, if the snapshot index maps to type A and the device
        /// index maps to type B, values saved under A land in B; if both map to A, they go back
        /// unchanged.
        /// </summary>
        public void DeserializeBluetoothMemoryBlocks()
        {
            if (_serializationHelper.IsDeserializationOfActiveCM3MemoryIndexNeeded(m_serializedState, m_engineeringInstrument))
            {
                this.RestoreDigitalParameters(_serializationHelper.GetCM3Block());
            }

            double activeCM3MemoryIndexInMDA = _serializationHelper.GetActiveCM3MemoryIndexFromInstrument(m_serializedState);
            double activeCM3MemoryIndexForDevice = _serializationHelper.GetActiveCM3MemoryIndexFromInstrument(m_engineeringInstrument);
            MemoryTypeID memTypeMemory = _serializationHelper.ConvertActiveCM3MemoryIndexToWirelessInformationMemoryTypeID(activeCM3MemoryIndexInMDA);
            MemoryTypeID dbgTypeDevice = _serializationHelper.ConvertActiveCM3MemoryIndexToWirelessInformationMemoryTypeID(activeCM3MemoryIndexForDevice);
            // When the snapshot holds no group for its own wireless information type, nothing is
            // written.
            if (m_serializedState.DigitalParameterStates.ContainsKey(memTypeMemory))
            {
                foreach (TatraSerializationObject.ParameterState parameterState in m_serializedState.DigitalParameterStates[memTypeMemory])
                {
                    m_engineeringInstrument.SetParamValue(dbgTypeDevice, parameterState.ParamID, parameterState.Channel, parameterState.Value);
                }
            }
        }

        /// <summary>
        /// Restores the adaptive tuning scenario blocks for this product family, only when the
        /// instrument has the directional feature.
        /// </summary>
        public void DeserializeODATScenarioBlocks()
        {
            if (m_tatraInstrument.Has(AudiologyFeature.Directional))
            {
                foreach (var memoryType in CommonAdjustmentFunctions.GetAdaptiveTuningScenarioBlocks(m_tatraInstrument.Definition.AudiologyInstrumentConfig.ProductFamily))
                {
                    this.RestoreDigitalParameters(memoryType);
                }
            }
        }

        /// <summary>
        /// Restores the custom tinnitus data block when the instrument has the custom tinnitus
        /// feature.
        /// </summary>
        public void DeserializeCustomTinnitusDataBlocks()
        {
            if (m_tatraInstrument.Has(AudiologyFeature.CustomTinnitus))
            {
                RestoreDigitalParameters(MemoryTypeID.CustomTinnitus_TinnitusData);
            }
        }

        /// <summary>
        /// Restores every contextual UI block in the list from CommonAdjustmentFunctions when the
        /// instrument has the contextual UI feature; blocks absent from the snapshot are skipped by
        /// RestoreDigitalParameters.
        /// </summary>
        public void DeserializeContextualUIBlocks()
        {
            if (m_tatraInstrument.Has(AudiologyFeature.ContextualUI))
            {
                CommonAdjustmentFunctions.GetContextualUIBlocks().ForEach(memoryTypeID =>
                {
                    this.RestoreDigitalParameters(memoryTypeID);
                });
            }
        }
    }
}
