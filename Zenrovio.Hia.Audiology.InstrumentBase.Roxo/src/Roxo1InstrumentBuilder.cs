/*
 * Builds the Roxo1 family of hearing instruments for the HIA builder framework and reads them back
 * from a serialized string. The overrides pick Roxo1-specific instrument, channel, memory and
 * adjustment objects, give a fixed eight-band crossover table, and return null for adjustments
 * this family does not create. Gesture adjustments are created only when the definition reports
 * the matching circuit feature. Deserialization splits one string at text markers: a firmware
 * configuration section, then fitting-data XML after "[SerializeFittingData]", then identity XML
 * after "[SerializeIdentityMda]" to the end. The parsed pieces are combined into a config and
 * passed to the base class's shared deserialization routine.
 */
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo
{
    /// <see cref="HIAInstrumentBuilder"/>
    public abstract partial class Roxo1InstrumentBuilder : HIAInstrumentBuilder
    {
        protected Roxo1InstrumentBuilder()
        {
        }

        /// <see cref="HIAInstrumentBuilder.CreateInstrumentObject"/>
        protected override HIAInstrument CreateInstrumentObject(AudiologyInstrumentDefinition definition)
        {
            return new Roxo1Instrument(definition);
        }

        /// <see cref="HIAInstrumentBuilder.GetModelAdaptor"/>
        public override HIAModelAdapter GetModelAdaptor(HIAInstrument ai)
        {
            return new Roxo1ModelAdaptor(ai);
        }

        /// <see cref="HIAInstrumentBuilder.CrossoverFrequencies"/>
        protected override HIAChannelFrequency[] CrossoverFrequencies
        {
            get
            {
                // Each read builds a new array, so a caller that changes it does not affect later
                // reads. The eight bands run from 100 to 8000 with each upper edge equal to the
                // next lower edge, and the third argument numbers them 0 to 7; for example, index
                // 2 spans 750 to 1750.
                return new HIAChannelFrequency[]
                           {
                               new HIAChannelFrequency(100, 250, 0),
                               new HIAChannelFrequency(250, 750, 1),
                               new HIAChannelFrequency(750, 1750, 2), 
                               new HIAChannelFrequency(1750, 2750,3),
                               new HIAChannelFrequency(2750, 3750,4),
                               new HIAChannelFrequency(3750, 4750, 5),
                               new HIAChannelFrequency(4750, 5750, 6),
                               new HIAChannelFrequency(5750, 8000, 7),
                           };
            }
        }

        /// <see cref="HIAInstrumentBuilder.BuildWithOccludedThinTubeEarHook"/>
        protected override bool BuildWithOccludedThinTubeEarHook(AudiologyInstrumentConfig config)
        {
            // The result depends on the shell code and, for some codes, on a second field. For
            // example, RoxoInstant with StyleID 17 gives false, while RoxoInstant with StyleID 5
            // gives true. Any shell code not listed below falls through to false.
            switch (config.ShellCode)
            {
                case ShellCode.RoxoInstant:
                    if ((config.StyleID == 13) || (config.StyleID == 17))
                    { 
                        return false; 
                    }
                    return true;
                case ShellCode.RoxoSlimTip:
                    return true;
                case ShellCode.RoxoPolyTip:
                    // PolyTip uses this option only for the Rs2000 product family group and
                    // returns false for all other groups.
                    if (config.ProductFamilyGroup == ProductFamilyGroup.Rs2000)
                    {
                        return true;
                    }
                    return false;
            }

            return false;
        }

        /// <see cref="HIAInstrumentBuilder.CreateChannel"/>
        protected override HIAChannel CreateChannel(IAudiologyInstrument ai)
        {
            return new Roxo1Channel(ai.Definition);
        }

        /// <see cref="HIAInstrumentBuilder.CreateMemory"/>
        protected override HIAMemory CreateMemory(IAudiologyInstrument ai)
        {
            return new Roxo1Memory();
        }

        /// <see cref="HIAInstrumentBuilder.CreateGSoftAdjustment"/>
        protected override HIAGSoftAdjustment CreateGSoftAdjustment(AudiologyInstrumentDefinition definition)
        {
            return new Roxo1GSoftAdjustment();
        }

        /// <see cref="HIAInstrumentBuilder.CreateGLoudAdjustment"/>
        protected override HIAGLoudAdjustment CreateGLoudAdjustment(AudiologyInstrumentDefinition definition)
        {
            return new Roxo1GLoudAdjustment();
        }

        /// <see cref="HIAInstrumentBuilder.CreateHighFreqGainMultiAdjustment"/>
        protected override MultiAdjustmentBase CreateHighFreqGainMultiAdjustment(IMemory parentMemory)
        {
            return new Roxo1HighFrequencyGainMultiAdjustment(parentMemory);
        }

        /// <see cref="HIAInstrumentBuilder.CreateLowFreqGainMultiAdjustment"/>
        protected override MultiAdjustmentBase CreateLowFreqGainMultiAdjustment(IMemory parentMemory)
        {
            return new Roxo1LowFrequencyGainMultiAdjustment(parentMemory);
        }

        /// <see cref="HIAInstrumentBuilder.CreateOverallGainMultiAdjustment"/>
        protected override MultiAdjustmentBase CreateOverallGainMultiAdjustment(IMemory parentMemory)
        {
            return new Roxo1OverallGainMultiAdjustment(parentMemory);
        }

        /// <see cref="HIAInstrumentBuilder.CreateUltraLowFreqGainMultiAdjustment"/>
        protected override MultiAdjustmentBase CreateUltraLowFreqGainMultiAdjustment(IMemory parentMemory)
        {
            return new Roxo1UltraLowFrequencyGainMultiAdjustment(parentMemory);
        }

        /// <see cref="HIAInstrumentBuilder.CreateHIADynDirTransitionStep"/>
        protected override HIADynDirTransitionStep CreateHIADynDirTransitionStep(IAudiologyInstrument ai)
        {
            // This and the following overrides return null instead of creating the adjustment for
            // this instrument family.
            return null;
        }

        /// <see cref="HIAInstrumentBuilder.CreateLowThreshholdPresetAdjustment"/>
        protected override HIALowThresholdPresetsAdjustment CreateLowThreshholdPresetAdjustment(AudiologyInstrumentDefinition definition)
        {
            return null;
        }
        /// <see cref="HIAInstrumentBuilder.CreateLowThreshholdPresetsActiveAdjustment"/>
        protected override HIALowThresholdPresetsActiveAdjustment CreateLowThreshholdPresetsActiveAdjustment(AudiologyInstrumentDefinition definition)
        {
            return null;
        }

        /// <see cref="HIAInstrumentBuilder.CreateWhoopManagementEnabledAdjustment"/>
        protected override HIAWhoopManagementEnabled CreateWhoopManagementEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <see cref="HIAInstrumentBuilder.CreateDTMFRemoteProgrammingEnableAdjustment"/>
        protected override HIADTMFRemoteProgrammingEnable CreateDTMFRemoteProgrammingEnableAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <see cref="HIAInstrumentBuilder.CreateDTMFRemoteProgrammingStartSessionFirstKeyAdjustment"/>
        protected override HIADTMFRemoteProgrammingStartSessionFirstKey CreateDTMFRemoteProgrammingStartSessionFirstKeyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <see cref="HIAInstrumentBuilder.CreateDTMFRemoteProgrammingStartSessionSecondKeyAdjustment"/>
        protected override HIADTMFRemoteProgrammingStartSessionSecondKey CreateDTMFRemoteProgrammingStartSessionSecondKeyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <see cref="HIAInstrumentBuilder.CreateHIASingleMicNoiseReductionAdjustment"/>
        protected override HIASingleMicNoiseReductionAdjustment CreateHIASingleMicNoiseReductionAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Returns null for the advanced direct audio input adjustment, like the overrides above.
        /// </summary>
        protected override HIADirectAudioInputAdvanced CreateDirectAudioInputAdvancedAdjustment(AudiologyInstrumentDefinition definition)
        {
            return null;
        }
        /// <summary>
        /// Also returns null, for the DAI-related dynamic advantage adjustment.
        /// </summary>
        protected override HIADynamicAdvantageForDAIAdvancedAdjustment CreateDynamicAdvantageForDAIAdvAdjustment(AudiologyInstrumentDefinition definition)
        {
            return null;
        }

        /// <see cref="HIAInstrumentBuilder.CreateShortPressAdjustment"/>
        protected override HIAGestureShortPress CreateShortPressAdjustment(IAudiologyInstrument ai)
        {
            // Short press and long press both require Gesture3. Without it, no press adjustment is
            // created.
            if (ai.Definition.SupportsCircuitFeature(CircuitFeatures.Gesture3))
            {
                return new RoxoGestureShortPress();
            }

            return null;
        }

        /// <see cref="HIAInstrumentBuilder.CreateLongPressAdjustment"/>
        protected override HIAGestureLongPress CreateLongPressAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsCircuitFeature(CircuitFeatures.Gesture3))
            {
                return new RoxoGestureLongPress();
            }

            return null;
        }

        /// <see cref="HIAInstrumentBuilder.CreateAnalogRotateAdjustment"/>
        protected override HIAGestureRotate CreateAnalogRotateAdjustment(IAudiologyInstrument ai)
        {
            // Rotation checks Gesture1, not Gesture3, so an instrument can support rotation
            // without press gestures, or the reverse.
            if (ai.Definition.SupportsCircuitFeature(CircuitFeatures.Gesture1))
            {
                return new RoxoGestureRotate();
            }

            return null;
        }

        /// <see cref="HIAInstrumentBuilder.DeserializeFirmwareConfig(string)"/>
        public override IFirmwareConfiguration DeserializeFirmwareConfig(string serializedData)
        {
            // Delegates to the private overload and discards the stripped text, which only
            // instrument deserialization needs.
            return this.DeserializeFirmwareConfig(serializedData, out _);
        }

        private IFirmwareConfiguration DeserializeFirmwareConfig(string serializedData, out string dataWithNoAudMDAs)
        {
            // The fitting marker must be present. If IndexOf returns -1, Substring(0, -1) throws
            // ArgumentOutOfRangeException.
            var eloc = serializedData.IndexOf("[SerializeFittingData]");
            // Everything before the fitting marker is returned through the out parameter. It still
            // includes the firmware section and any text before it.
            dataWithNoAudMDAs = serializedData.Substring(0, eloc);
            var floc = dataWithNoAudMDAs.IndexOf("[FirmwareConfiguration]");
            // The firmware text runs from just after the "[FirmwareConfiguration]" marker to the
            // start of the fitting marker.
            var serFim = dataWithNoAudMDAs.Substring(floc + "[FirmwareConfiguration]".Length);
            return new HiaFirmwareConfiguration(Engineering.Firmware.FirmwareConfig.Deserialize(serFim));
           
        }

        public override IAudiologyIdentityMda DeserializeIdentityMDA(string serializedData)
        {
            // The identity XML is taken from just after its marker to the end of the string. It
            // must therefore be the last section, because LoadXml needs exactly one well-formed
            // document.
            var iloc = serializedData.IndexOf("[SerializeIdentityMda]");
            var iDoc = new System.Xml.XmlDocument();
            var iData = serializedData.Substring(iloc + "[SerializeIdentityMda]".Length);
            iDoc.LoadXml(iData);
            var iReader = new System.Xml.XmlNodeReader(iDoc.DocumentElement);
            // The "as" cast gives null when the parsed MDA does not implement
            // IAudiologyIdentityMdaV1, so callers can receive null here.
            var iMdaV1 = AudiologyIdentityMdaBase.CreateFromXml(iReader) as IAudiologyIdentityMdaV1;
            return iMdaV1;
        }

        public override IAudiologyInstrument DeserializeInstrument(string serializedData,
            FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition)
        {
            // Both MDAs are parsed before the config is built, because the conversion needs the
            // identity and the fitting data together.
            var fittingMDA = this.DeserializeFittingMDA(serializedData);
            var iMdaV1 = this.DeserializeIdentityMDA(serializedData);
            var config = AudiologyInstrumentBuilder.ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(iMdaV1, fittingMDA);
            // The same call gives both the firmware configuration and the text before the fitting
            // marker, which the subclass routine receives as dataWithNoAudMDAs.
            var fwConfig = this.DeserializeFirmwareConfig(serializedData, out var dataWithNoAudMDAs);
            return this.DeserializeInstrumentOnBehalfOfSubclasses(config, iMdaV1, fittingMDA, fwConfig, dataWithNoAudMDAs, firmwareDefinitionType);
        }

        /// <see cref="AudiologyInstrumentBuilder.DeserializeInstrument(string,IFirmwareConfiguration,FirmwareDefinitionType)"/>
        public override IAudiologyInstrument DeserializeInstrument(string serializedData, IFirmwareConfiguration fwConfig, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition)
        {
            // Same steps as the overload above, except that the firmware configuration comes from
            // the caller.
            var fittingMDA = this.DeserializeFittingMDA(serializedData);
            var iMdaV1 = this.DeserializeIdentityMDA(serializedData);
            var config = AudiologyInstrumentBuilder.ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(iMdaV1, fittingMDA);

            // The firmware section is parsed again only to obtain dataWithNoAudMDAs. The parsed
            // result is discarded, and the caller's fwConfig is what gets passed on.
            this.DeserializeFirmwareConfig(serializedData, out var dataWithNoAudMDAs);
            return this.DeserializeInstrumentOnBehalfOfSubclasses(config, iMdaV1, fittingMDA, fwConfig, dataWithNoAudMDAs, firmwareDefinitionType);
        }

        public override IFittingMda DeserializeFittingMDA(string serializedData)
        {
            // The fitting XML lies between the two markers. Its length is iLoc minus the offset
            // just past the fitting marker, so the fitting section must come before the identity
            // section.
            var eloc = serializedData.IndexOf("[SerializeFittingData]");
            var iLoc = serializedData.IndexOf("[SerializeIdentityMda]");
            var fDoc = new System.Xml.XmlDocument();
            var starting = eloc + "[SerializeFittingData]".Length;
            fDoc.LoadXml(serializedData.Substring(starting, iLoc - starting));
            var fReader = new System.Xml.XmlNodeReader(fDoc.DocumentElement);
            // As with the identity MDA, the cast gives null when the parsed object does not
            // implement IFittingMdaV1.
            var iFittingMda = FittingMdaBase.CreateFromXml(fReader) as IFittingMdaV1;
            return iFittingMda;
        }
    }
}
