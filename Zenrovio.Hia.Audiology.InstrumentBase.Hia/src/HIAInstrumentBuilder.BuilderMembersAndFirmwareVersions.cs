using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    using Zenrovio.Translation;

    /// <summary>
    /// HIA Builder Interface
    /// Each Audiology Instrument Implementation will need to implement this
    /// </summary>
    public abstract partial class HIAInstrumentBuilder : ICachingInstrumentBuilder
    {
        #region IInstrumentBuilder Members


        /// <summary>
        /// Nine adjustments are added in the order max, min, step, each as enabled, frequency,
        /// level. In the base class every factory returns null, so only overriding products supply
        /// real accessory-volume indicators.
        /// </summary>
        private void AddAccessoryVolumeIndicatorAdjustments(IAudiologyInstrument ai)
        {
            AddInstrumentAdjustmentToInstrument(CreateAccessoryVolumeMaxIndicatorEnabledAdjustment(ai), ai);

            AddInstrumentAdjustmentToInstrument(CreateAccessoryVolumeMaxIndicatorFrequencyAdjustment(ai), ai);

            AddInstrumentAdjustmentToInstrument(CreateAccessoryVolumeMaxIndicatorLevelAdjustment(ai), ai);

            AddInstrumentAdjustmentToInstrument(CreateAccessoryVolumeMinIndicatorEnabledAdjustment(ai), ai);

            AddInstrumentAdjustmentToInstrument(CreateAccessoryVolumeMinIndicatorFrequencyAdjustment(ai), ai);

            AddInstrumentAdjustmentToInstrument(CreateAccessoryVolumeMinIndicatorLevelAdjustment(ai), ai);

            AddInstrumentAdjustmentToInstrument(CreateAccessoryVolumeStepIndicatorEnabledAdjustment(ai), ai);

            AddInstrumentAdjustmentToInstrument(CreateAccessoryVolumeStepIndicatorFrequencyAdjustment(ai), ai);

            AddInstrumentAdjustmentToInstrument(CreateAccessoryVolumeStepIndicatorLevelAdjustment(ai), ai);
        }

        /// <summary>
        /// Creates the accessory volume max indicator enabled adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        protected virtual HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeMaxIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            // Returning null is the base default for every beep-tone factory. Overrides decide
            // which products carry the adjustment, so callers must allow for null.
            return null;        //not needed in base class, but in child class that needs it.
        }

        /// <summary>
        /// Creates the accessory volume max indicator frequency adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        protected virtual HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeMaxIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        /// <summary>
        /// Creates the accessory volume max indicator level adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        protected virtual HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeMaxIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        /// <summary>
        /// Creates the accessory volume min indicator enabled adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        protected virtual HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeMinIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        /// <summary>
        /// Creates the accessory volume min indicator frequency adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        protected virtual HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeMinIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        /// <summary>
        /// Creates the accessory volume min indicator level adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        protected virtual HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeMinIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        /// <summary>
        /// Creates the accessory volume step indicator enabled adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        protected virtual HIABeepTonesEnabledAdjustmentBase CreateAccessoryVolumeStepIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        /// <summary>
        /// Creates the accessory volume step indicator frequency adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        protected virtual HIABeepTonesFrequencyAdjustmentBase CreateAccessoryVolumeStepIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        /// <summary>
        /// Creates the accessory volume step indicator level adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        protected virtual HIABeepTonesLevelAdjustmentBase CreateAccessoryVolumeStepIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        /// <summary>
        /// The power-on beep tones, the alert, and the special-feature, DTMF-unlock and ANCS beep
        /// tones all default to null in the same way. A product gets them only by overriding.
        /// </summary>
        protected virtual HIAPowerOnBeepTonesFrequencyAdjustment CreatePowerOnBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        protected virtual HIAPowerOnBeepTonesLevelAdjustment CreatePowerOnBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        protected virtual HIAPowerOnBeepTonesEnabledAdjustment CreatePowerOnBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        protected virtual HIAPowerOnBeepTonesAlert CreatePowerOnBeepToneAlert(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        protected virtual HIASpecialFeatureBeepToneEnabled CreateSpecialFeatureBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        protected virtual HIASpecialFeatureBeepToneFrequency CreateSpecialFeatureBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        protected virtual HIASpecialFeatureUnlockBeepToneLevel CreateSpecialFeatureUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        protected virtual HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        protected virtual HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        protected virtual HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        protected virtual HIABeepTonesEnabledAdjustmentBase CreateANCSBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        protected virtual HIABeepTonesFrequencyAdjustmentBase CreateANCSBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        protected virtual HIABeepTonesLevelAdjustmentBase CreateANCSBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        /// <summary>
        /// Creates the virtual volume control adjustment.
        /// </summary>
        /// <param name="style">The style.</param>
        /// <returns></returns>
        protected virtual HIAVirtualVolumeControlAdjustment CreateVirtualVolumeControlAdjustment(Style style)
        {
            // The volume-control factories create a fresh instance per call from the given style.
            // Overrides can return a product-specific subclass.
            return new HIAVirtualVolumeControlAdjustment(style);
        }

        /// <summary>
        /// Creates the physical volume control adjustment.
        /// </summary>
        /// <param name="style">The style.</param>
        /// <returns></returns>
        protected virtual HIAPhysicalVolumeControlAdjustment CreatePhysicalVolumeControlAdjustment(Style style)
        {
            return new HIAPhysicalVolumeControlAdjustment(style);
        }

        /// <summary>
        /// Creates the physical volume control adjustment.
        /// </summary>
        /// <returns></returns>
        protected virtual HIAPhysicalVolumeControlEnabledAdjustment CreatePhysicalVolumeControlAdjustmentEnable()
        {
            return new HIAPhysicalVolumeControlEnabledAdjustment();
        }

        /// <summary>
        /// Creates the digital volume control adjustment.
        /// </summary>
        /// <param name="style">The style.</param>
        /// <returns></returns>
        protected virtual HIADigitalVolumeControlAdjustment CreateDigitalVolumeControlAdjustment(Style style)
        {
            return new HIADigitalVolumeControlAdjustment(style);
        }

        /// <summary>
        /// Creates the digital volume control adjustment.
        /// </summary>
        /// <returns></returns>
        protected virtual HIADigitalVolumeControlEnabledAdjustment CreateDigitalVolumeControlAdjustmentEnable(IAudiologyInstrument ai)
        {
            return new HIADigitalVolumeControlEnabledAdjustment();
        }

        /// <summary>
        /// The rotate and capacitive-sweep gestures default to null, so instruments without an
        /// override have no gesture adjustment.
        /// </summary>
        protected virtual HIAGestureRotate CreateDigitalRotateAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        protected virtual HIAGestureRotate CreateAnalogRotateAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        protected virtual HIAGestureRotateE2E CreateRotateE2EAdjustment(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        /// <summary>
        /// Creates the DTMF volume control adjustment.
        /// </summary>
        /// <param name="style">The style.</param>
        /// <returns></returns>
        protected virtual HIADTMFVolumeControlAdjustment CreateDTMFVolumeControlAdjustment(Style style)
        {
            return new HIADTMFVolumeControlAdjustment(style);
        }

        /// <summary>
        /// Creates the DTMF volume control adjustment.
        /// </summary>
        /// <returns></returns>
        protected virtual HIADTMFVolumeControlEnabledAdjustment CreateDTMFVolumeControlAdjustmentEnable(IAudiologyInstrument ai)
        {
            // DTMF enable is created only for instruments with the DTMF feature; others get null.
            // The other volume-control enable factories here always return an instance.
            return ai.Has(AudiologyFeature.DTMF) ? new HIADTMFVolumeControlEnabledAdjustment() : null;
        }

        /// <summary>
        /// Create DigitalVCRange Adjustment
        /// </summary>
        /// <returns></returns>            
        protected virtual HIADigitalVCRange CreateDigitalVCRangeAdjustment()
        {
            return new HIADigitalVCRange();
        }

        /// <summary>
        /// Creates the cap switch volume control adjustment.
        /// </summary>
        /// <param name="style">The style.</param>
        /// <returns></returns>
        protected virtual HIACapSwitchVolumeControlAdjustment CreateCapSwitchVolumeControlAdjustment(Style style)
        {
            return new HIACapSwitchVolumeControlAdjustment(style);
        }

        protected virtual HIACapSwitchSleepModeEnabledAdjustment CreateCapSwitchSleepModeEnableAdjustment()
        {
            return new HIACapSwitchSleepModeEnabledAdjustment();
        }

        protected virtual HIAGestureCapacativeSweep CreateGestureCapacativeSweep(IAudiologyInstrument ai)
        {
            return null;        //not needed in base class, but in child class that needs it.
        }

        protected virtual HIARemoteOnlyVolumeControlAdjustment CreateRemoteOnlyVolumeControlAdjustment()
        {
            return new HIARemoteOnlyVolumeControlAdjustment();
        }


        /// <summary>
        /// Creates the adaptive parameter translator.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <returns>A class that implements IAdaptiveParameterTranslator</returns>
        protected virtual IAdaptiveParameterTranslator CreateAdaptiveParameterTranslator(HIAInstrument instrument)
        {
            var enableSetting = SDKAppSettings.GetAppSettingBool("EnableAdaptiveExpansionThresholds");

            // A missing setting counts as enabled. Only an explicit false turns the adaptive
            // expansion translator off.
            if (!enableSetting.HasValue || enableSetting.Value)
            {
                // Even when enabled by setting, instruments without the AdaptiveExpansionThreshold
                // feature get no translator. Callers must accept a null result.
                if (instrument.Has(AudiologyFeature.AdaptiveExpansionThresholds))
                {
                    // The two bounds are the DSP channels that the instrument maps 3000 and 5500
                    // to. On an instrument with a different channel layout, the same frequencies
                    // give different channel indices.
                    return new AdaptiveExpansionParameterTranslator(instrument,
                        instrument.GetDSPChannelFromFrequency(3000),
                        instrument.GetDSPChannelFromFrequency(5500));
                }
            }

            return null;
        }

        protected virtual IFrequencySetProvider CreateFrequencySetProvider()
        {
            // The default frequency set uses an 8 kHz bandwidth. Products with a different
            // bandwidth override this.
            return new EightkHzBandwidthFrequencySetProvider();
        }

        private static void DebugGainParameters(IAudiologyInstrument ai, string description, int memoryIndex = 0, int channelIndex = 0)
        {
        }


        /// <summary>
        /// Instantiate an instrument, build the adjustment lists, etc.
        /// </summary>
        /// <param name="audiologyInstrumentConfig">AudiologyInstrumentConfig defining the type of instrument to build</param>
        /// <returns>Returns an Instrument</returns>
        public IAudiologyInstrument CreateInstrument(AudiologyInstrumentConfig audiologyInstrumentConfig)
        {
            // Every public create path goes through a fill helper, and most also go through
            // reflect. Only the read path skips reflect, because the inner instrument read from
            // the device is supplied directly.
            return CreateInstrumentFillAndReflect(audiologyInstrumentConfig);
        }

        public IAudiologyInstrument CreateInstrumentWithFirmwareData(AudiologyInstrumentConfig audiologyInstrumentConfig)
        {
            return CreateInstrumentWithFirmwareDataFillAndReflect(audiologyInstrumentConfig);
        }

        public IAudiologyInstrument CreateInstrument(AudiologyInstrumentConfig audiologyInstrumentConfig, IFirmwareConfiguration firmwareConfig)
        {
            return CreateInstrumentFillAndReflect(audiologyInstrumentConfig, firmwareConfig);
        }

        public IAudiologyInstrument CreateInstrumentFromRead(AudiologyInstrumentConfig audiologyInstrumentConfig, IAudiologyIdentityMda identity, Object innerInstrument)
        {
            // This path fills from an identity and an already-read inner instrument instead of
            // building fresh firmware data.
            return CreateInstrumentAndFill(audiologyInstrumentConfig, identity, innerInstrument);
        }


        public IAudiologyInstrument CreateInstrument(IAudiologyIdentityMda identity, IFittingMda fittingMda, AudiologyInstrumentConfig audiologyInstrumentConfig, IFirmwareConfiguration firmwareConfig)
        {
            return CreateInstrumentFillAndReflect(identity, fittingMda, audiologyInstrumentConfig, firmwareConfig);
        }


        public void ChangeInstrument(IAudiologyInstrument ai, IAudiologyIdentityMda newIdentity, IEngineeringIdentityMda newEngineeringIdentity)
        {
            // Re-identifying an existing instrument works only on HIAInstrument; any other
            // implementation throws InvalidCastException on this cast.
            var hiaInstrument = (HIAInstrument)ai;

            // The existing firmware data is carried into the new engineering instrument, so memory
            // contents survive the identity change.
            IFirmwareData oldFirmwareData = hiaInstrument.EngineeringInstrument.FirmwareData;

            var newEngineeringInstrument = EngineeringInstrumentBuilder.Construct(oldFirmwareData, newEngineeringIdentity, false);

            // The engineering instrument must be swapped before the config and identity are
            // updated. The model adaptor is taken from the instrument in its current state.
            new HIABuilderAdapter().SetEngineeringInstrument(hiaInstrument, newEngineeringInstrument, GetModelAdaptor(hiaInstrument));

            // The audiology config is derived from the new identity, so the definition matches the
            // identity that is applied next.
            var newAic = AudiologyInstrumentBuilder.ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(newIdentity);
            hiaInstrument.Definition.SetAudiologyInstrumentConfig(newAic);

            hiaInstrument.OnSetIdentityMDA(newIdentity);

            // Refresh runs last, after engineering instrument, config and identity all reflect the
            // new model, so derived data is rebuilt from consistent state.
            hiaInstrument.MatrixChangeRefresh();
        }
        

        /// <summary>
        /// This is overriden by New Audiologies that have a HIAMemorySendFittingData, and the FittingData is present.  Otherwise this do not much.
        /// </summary>
        /// <param name="memory"></param>
        /// <param name="defaultGainAtCompThresholdValuesFromProductCatalog"></param>
        protected virtual void FillAllMaxGainAdjustmentsWithGainAtCompThresholdValues(IMemory memory,
            double[] defaultGainAtCompThresholdValuesFromProductCatalog)
        {
        }

        /// <summary>
        /// This is overriden by New Audiologies that have a HIAMemorySendFittingData.  Hearst is an exception, because accepts Max Pwr and Gain@HT separately
        /// </summary>
        /// <param name="defaultMaxGainValuesFromProductCatalog"></param>
        protected virtual void SetMaxGainValuesPerChannel(double[] defaultMaxGainValuesFromProductCatalog)
        {
        }

        /// <summary>
        /// This one is a little funny because it requires the config that was selected segregted along with the installed instrument, like the FwDef is
        /// </summary>
        /// <param name="aic"></param>
        /// <param name="ei"></param>
        /// <returns></returns>
        public static bool IsTatraFirmwareVersionOnInstrumentHigherThan1_1(AudiologyInstrumentConfig aic, EngineeringInstrument ei)
        {
            // ITripleESeries always counts as above Tatra 1.1, whatever firmware or platform
            // identifiers it reports.
            if (aic.ProductFamilyGroup == ProductFamilyGroup.ITripleESeries)
                return true;

            // For SevenSeries, either identifier alone is enough. Firmware ID 3 or more, or
            // platform ID 7 or more, makes this true. Every other product family group is false.
            if (aic.ProductFamilyGroup == ProductFamilyGroup.SevenSeries)
            {
                // Firmware ID 3 also satisfies the Tatra 1.2 test, so an instrument can be both
                // above 1.1 and exactly 1.2. The Denver-or-higher test relies on that overlap.
                if (ei.FirmwareData.FirmwareConfig.FirmwareID >= 3)         //tos
                    return true;

                else if (ei.FirmwareData.FirmwareConfig.PlatformID >= 7)         //H-88
                    return true;

                return false;
            }

            return false;
        }

        /// <summary>
        /// This one is a little funny because it requires the config that was selected segregted along with the installed instrument, like the FwDef is
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        public static bool IsTatraFirmwareVersionOnInstrumentHigherThan1_1(IAudiologyInstrument ai)
        {
            // This overload, like every other instrument overload here, casts to HIAInstrument.
            // Passing any other IAudiologyInstrument implementation throws InvalidCastException.
            return (IsTatraFirmwareVersionOnInstrumentHigherThan1_1(ai.Definition.AudiologyInstrumentConfig, ((HIAInstrument)ai).EngineeringInstrument));
        }

        /// <summary>
        /// This is the firmware version of Tatra for the TOS and H-88 implementations for Oasis.  This is different from IsTatraFirmwareVersionOnInstrumentHigherThan1_1, which does not include T1 Oasis Tatra platform.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        public static bool IsTatraFirmwareVersionOnInstrument1_2(IAudiologyInstrument ai)
        {
            return (IsTatraFirmwareVersionOnInstrument1_2(ai.Definition.AudiologyInstrumentConfig, ((HIAInstrument)ai).EngineeringInstrument));
        }

        /// <summary>
        /// IsTatraFirmwareVersionOnInstrument1_2
        /// </summary>
        /// <param name="aic"></param>
        /// <param name="ei"></param>
        /// <returns></returns>
        public static bool IsTatraFirmwareVersionOnInstrument1_2(AudiologyInstrumentConfig aic, EngineeringInstrument ei)
        {
            // Unlike the above-1.1 test, this matches firmware ID 3 exactly and ignores the
            // platform ID. So a SevenSeries instrument with platform 7 but a different firmware ID
            // is above 1.1 yet not 1.2.
            if (aic.ProductFamilyGroup == ProductFamilyGroup.SevenSeries)
            {
                if (ei.FirmwareData.FirmwareConfig.FirmwareID == 3)         //tos
                    return true;

                return false;
            }

            return false;
        }

        public static bool IsDenverFirmwareVersion(IAudiologyInstrument ai)
        {
            return (IsDenverFirmwareVersion(ai.Definition.AudiologyInstrumentConfig, ((HIAInstrument)ai).EngineeringInstrument));
        }

        /// <summary>
        /// IsDenverFirmwareVersion
        /// </summary>
        /// <param name="aic"></param>
        /// <param name="ei"></param>
        /// <returns></returns>
        public static bool IsDenverFirmwareVersion(AudiologyInstrumentConfig aic, EngineeringInstrument ei)
        {
            // This test looks only at the instrument's own firmware identifiers. The config
            // parameter is unused, so the answer doesn't depend on which product family was
            // selected.
            FirmwareConfig fc = ei.FirmwareData.FirmwareConfig;

            // Both identifiers must match. Platform 6 with any other firmware ID, or firmware 4 on
            // another platform, is not Denver.
            if ((fc.PlatformID == 6) &&
                (fc.FirmwareID == 4))
                return true;

            return false;
        }

        public static bool IsDenverFirmwareVersionOrHigher(IAudiologyInstrument ai)
        {
            return (IsDenverFirmwareVersionOrHigher(ai.Definition.AudiologyInstrumentConfig, ((HIAInstrument)ai).EngineeringInstrument));
        }

        /// <summary>
        /// IsDenverFirmwareVersionOrHigher
        /// </summary>
        /// <param name="aic"></param>
        /// <param name="ei"></param>
        /// <returns></returns>
        public static bool IsDenverFirmwareVersionOrHigher(AudiologyInstrumentConfig aic, EngineeringInstrument ei)
        {
            // An instrument whose config has no firmware set is never counted as Denver-or-higher,
            // whatever its identifiers say. Otherwise it is Denver-or-higher when it passes the
            // Tatra-above-1.1 test but is not Tatra 1.2 (firmware ID 3 on SevenSeries). The first
            // check looks redundant, but it keeps the result right if the Tatra 1.2 test is later
            // widened.
            if (aic.Firmware != Firmware.None)
            {
                //this won't misbehave, but is actually a double check, just in case IsTatraFirmwareVersion() changes
                if (!IsTatraFirmwareVersionOnInstrument1_2(aic, ei))
                    //If instrument is past Tatra, it's at least Denver or higher
                    if (IsTatraFirmwareVersionOnInstrumentHigherThan1_1(aic, ei))
                        return true;

                return false;
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is evanston fw config] [the specified ai].
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>
        /// 	<c>true</c> if [is evanston fw config] [the specified ai]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsEvanstonFirmwareVersion(IAudiologyInstrument ai)
        {
            return (IsEvanstonFirmwareVersion(ai.Definition.AudiologyInstrumentConfig, ((HIAInstrument)ai).EngineeringInstrument));
        }

        /// <summary>
        /// Determines whether [is evanston fw config] [the specified aic].
        /// </summary>
        /// <param name="aic">The aic.</param>
        /// <param name="ei">The ei.</param>
        /// <returns>
        /// 	<c>true</c> if [is evanston fw config] [the specified aic]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsEvanstonFirmwareVersion(AudiologyInstrumentConfig aic, EngineeringInstrument ei)
        {
            FirmwareConfig fc = ei.FirmwareData.FirmwareConfig;

            // Evanston is recognised on either the Mersenne or the Marconi config. The config
            // passed in is ignored here too, so only the instrument's firmware data decides.
            if (fc.IsMersenneFWconfig() || fc.IsMarconiFWconfig())
                return true;

            return false;
        }



        public static bool IsEvanstonFirmwareVersionOrHigher(IAudiologyInstrument ai)
        {
            return (IsEvanstonFirmwareVersionOrHigher(ai.Definition.AudiologyInstrumentConfig, ((HIAInstrument)ai).EngineeringInstrument));
        }

        /// <summary>
        /// IsEvanstonFirmwareVersionOrHigher
        /// </summary>
        /// <param name="aic"></param>
        /// <param name="ei"></param>
        /// <returns></returns>
        public static bool IsEvanstonFirmwareVersionOrHigher(AudiologyInstrumentConfig aic, EngineeringInstrument ei)
        {
            // Tos firmware can't be ranked by enum order alone, so for Tos the answer comes from
            // the identifiers on the instrument. It is at least Evanston only when it is
            // Denver-or-higher but not Denver itself. Any other firmware is ranked by enum order
            // against Evanston. A Tos instrument with platform 6 and firmware 4 is Denver, so it
            // returns false here.
            if (aic.Firmware == Firmware.Tos)
            {
                //this won't misbehave, but is actually a double check, just in case IsDenverFirmwareVersion() changes
                if (!IsDenverFirmwareVersion(aic, ei))
                    //If instrument is past Denver, it's at least Evanston or higher
                    if (IsDenverFirmwareVersionOrHigher(aic, ei))
                        return true;

                return false;
            }
            else if (aic.Firmware.IsGreaterThanOrEqualTo(Firmware.Evanston))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// IsEvanstonFirmwareVersionOrHigherAndSupportsCPED
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        public static bool IsEvanstonFirmwareVersionOrHigherAndSupportsCPED(IAudiologyInstrument ai)
        {
            // Both conditions are needed: Evanston or later, and a platform ID plus firmware
            // version that CPED support accepts. The second test is not reached when the first
            // fails.
            if (IsEvanstonFirmwareVersionOrHigher(ai) &&
                AudienceLocaleSupportedFeature.CPEDSupported(((HIAInstrument) ai).EngineeringInstrument.FirmwareData.FirmwareConfig.PlatformID,ai.GetFirmwareVersion()))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Determines whether [is Florence fw config] [the specified ai].
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>
        /// 	<c>true</c> if [is Florence fw config] [the specified ai]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsFlorenceFirmwareVersion(IAudiologyInstrument ai)
        {
            return (IsFlorenceFirmwareVersion(ai.Definition.AudiologyInstrumentConfig, ((HIAInstrument)ai).EngineeringInstrument));
        }

        /// <summary>
        /// Determines whether [is Florence fw config] [the specified aic].
        /// </summary>
        /// <param name="aic">The aic.</param>
        /// <param name="ei">The ei.</param>
        /// <returns>
        /// 	<c>true</c> if [is Florence fw config] [the specified aic]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsFlorenceFirmwareVersion(AudiologyInstrumentConfig aic, EngineeringInstrument ei)
        {
            FirmwareConfig fc = ei.FirmwareData.FirmwareConfig;

            // This holds only for the Florence variants of the Mersenne and Marconi configs. It is
            // the exact match that the Geneva-or-higher test removes.
            if (fc.IsMersenneFlorenceFWconfig() || fc.IsMarconiFlorenceFWconfig())
                return true;

            return false;
        }

        /// <summary>
        /// IsFlorenceFirmwareVersionOrHigher
        /// </summary>
        /// <param name="aic"></param>
        /// <param name="ei"></param>
        /// <returns></returns>
        public static bool IsFlorenceFirmwareVersionOrHigher(AudiologyInstrumentConfig aic, EngineeringInstrument ei)
        {
            // This is defined by elimination: Evanston-or-higher minus Evanston itself. Anything
            // that passes the Evanston-or-higher test but fails the Mersenne/Marconi Evanston
            // config test counts as Florence or later. So any change to either Evanston method
            // shifts this result and every method built on it.
            if (!IsEvanstonFirmwareVersion(aic, ei))
                //If instrument is past Evanston, it's at least Florence or higher
                if (IsEvanstonFirmwareVersionOrHigher(aic, ei))
                    return true;

            return false;
        }

        public static bool IsFlorenceFirmwareVersionOrHigher(IAudiologyInstrument ai)
        {
            return (IsFlorenceFirmwareVersionOrHigher(ai.Definition.AudiologyInstrumentConfig, ((HIAInstrument)ai).EngineeringInstrument));
        }

        /// <summary>
        /// Determines whether [is geneva fw config] [the specified ai].
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>
        /// 	<c>true</c> if [is geneva fw config] [the specified ai]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsGenevaFirmwareVersion(IAudiologyInstrument ai)
        {
            return (IsGenevaFirmwareVersion(ai.Definition.AudiologyInstrumentConfig, ((HIAInstrument)ai).EngineeringInstrument));
        }

        /// <summary>
        /// Determines whether [is geneva fw config] [the specified aic].
        /// </summary>
        /// <param name="aic">The aic.</param>
        /// <param name="ei">The ei.</param>
        /// <returns>
        /// 	<c>true</c> if [is geneva fw config] [the specified aic]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsGenevaFirmwareVersion(AudiologyInstrumentConfig aic, EngineeringInstrument ei)
        {
            FirmwareConfig fc = ei.FirmwareData.FirmwareConfig;

            // Only the Geneva variants of the Mersenne and Marconi configs match. No
            // newer-than-Geneva test is built on this yet.
            if (fc.IsMersenneGenevaFWconfig() || fc.IsMarconiGenevaFWconfig())
                return true;

            return false;
        }

        /// <summary>
        /// IsGenevaFirmwareVersionOrHigher
        /// </summary>
        /// <param name="aic"></param>
        /// <param name="ei"></param>
        /// <returns></returns>
        public static bool IsGenevaFirmwareVersionOrHigher(AudiologyInstrumentConfig aic, EngineeringInstrument ei)
        {
            // Geneva-or-higher is Florence-or-higher minus Florence itself. The chain runs Tatra,
            // Denver, Evanston, Florence, Geneva, and each step peels off the one before. Adding a
            // generation means adding both an exact test and an "or higher" test, so the chain
            // stays ordered.
            if (!IsFlorenceFirmwareVersion(aic, ei))
                //If instrument is past Florence, it's at least Geneva or higher
                if (IsFlorenceFirmwareVersionOrHigher(aic, ei))
                    return true;

            return false;
        }

        public static bool IsGenevaFirmwareVersionOrHigher(IAudiologyInstrument ai)
        {
            return (IsGenevaFirmwareVersionOrHigher(ai.Definition.AudiologyInstrumentConfig, ((HIAInstrument)ai).EngineeringInstrument));
        }

        /// <summary>
        /// Determines whether [is tesla fw config] [the specified ai].
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>
        /// 	<c>true</c> if [is tesla fw config] [the specified ai]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTeslaFirmwareVersion(IAudiologyInstrument ai)
        {
            // This passes the instrument itself through rather than its config, matching the
            // two-argument Tesla signature.
            return (IsTeslaFirmwareVersion(ai, ((HIAInstrument)ai).EngineeringInstrument));
        }

        /// <summary>
        /// Determines whether [is tesla fw config] [the specified ai].
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <param name="ei">The ei.</param>
        /// <returns>
        /// 	<c>true</c> if [is tesla fw config] [the specified ai]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTeslaFirmwareVersion(IAudiologyInstrument ai, EngineeringInstrument ei)
        {
            FirmwareConfig fc = ei.FirmwareData.FirmwareConfig;

            // Tesla, Turing, Faraday and Hopper are exact config tests only, with no ordering.
            // They take the instrument rather than the config, and the instrument parameter is not
            // read.
            if (fc.IsTeslaFWconfig())
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether [is turing fw config] [the specified ai].
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>
        /// 	<c>true</c> if [is turing fw config] [the specified ai]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTuringFirmwareVersion(IAudiologyInstrument ai)
        {
            return (IsTuringFirmwareVersion(ai, ((HIAInstrument)ai).EngineeringInstrument));
        }

        /// <summary>
        /// Determines whether [is turing fw config] [the specified ai].
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <param name="ei">The ei.</param>
        /// <returns>
        /// 	<c>true</c> if [is turing fw config] [the specified ai]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTuringFirmwareVersion(IAudiologyInstrument ai, EngineeringInstrument ei)
        {
            FirmwareConfig fc = ei.FirmwareData.FirmwareConfig;

            if (fc.IsTuringFWconfig())
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether [is faraday fw config] [the specified ai].
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>
        /// 	<c>true</c> if [is faraday fw config] [the specified ai]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsFaradayFirmwareVersion(IAudiologyInstrument ai)
        {
            return (IsFaradayFirmwareVersion(ai, ((HIAInstrument)ai).EngineeringInstrument));
        }

        /// <summary>
        /// Determines whether [is faraday fw config] [the specified ai].
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <param name="ei">The ei.</param>
        /// <returns>
        /// 	<c>true</c> if [is faraday fw config] [the specified ai]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsFaradayFirmwareVersion(IAudiologyInstrument ai, EngineeringInstrument ei)
        {
            FirmwareConfig fc = ei.FirmwareData.FirmwareConfig;

            if (fc.IsFaradayFWconfig())
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether [is hopper fw config] [the specified ai].
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>
        /// 	<c>true</c> if [is hopper fw config] [the specified ai]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsHopperFirmwareVersion(IAudiologyInstrument ai)
        {
            return (IsHopperFirmwareVersion(ai, ((HIAInstrument)ai).EngineeringInstrument));
        }

        /// <summary>
        /// Determines whether [is hopper fw config] [the specified ai].
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <param name="ei">The ei.</param>
        /// <returns>
        /// 	<c>true</c> if [is hopper fw config] [the specified ai]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsHopperFirmwareVersion(IAudiologyInstrument ai, EngineeringInstrument ei)
        {
            FirmwareConfig fc = ei.FirmwareData.FirmwareConfig;

            if (fc.IsHopperFWconfig())
                return true;

            return false;
        }
        #endregion
    }
}
