/*
 * Turns off wireless accessories on IsKoalaProductFamily instruments with the Wireless feature
 * when TranslationManager reports a Korean target audience. ErrorExists reports any of four
 * settings still on: the CellPhone remote style, remote mic, mini mobile, or a non-zero muted
 * phone alert light parameter. FixProblem clears each one through its own helper. The CellPhone
 * helper also rewrites the remote device parameter, the remote control special feature, per-memory
 * streaming mic settings and indicator states.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Translation;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    class FeatureFixForWirelessAccessoriesOnKoreaMuseDevices : IFeatureFixService
    {
        readonly IAudiologyInstrument _ai;
        /// <summary>
        /// These properties cast on every read, so the instrument must be an HIAInstrument and its
        /// FittingMDA an IFittingMdaV2.
        /// </summary>
        HIAInstrument hiaInstrument => (HIAInstrument)_ai;
        IFittingMdaV2 mda => (IFittingMdaV2)hiaInstrument.FittingMDA;
        /// <summary>
        /// Reads and writes MUTED_PHONE_ALERT_LIGHT_ENABLE_DWO at index 0 in correlated memory. The
        /// setter passes false as the last argument to SetParamValue.
        /// </summary>
        private double phoneAlertIndicatorFirmwareValue
        {
            get
            {
                return hiaInstrument.GetParamValue(Engineering.Firmware.Memory.MemoryTypeID.Correlated,
                    Engineering.Firmware.ParamIdentifier.MUTED_PHONE_ALERT_LIGHT_ENABLE_DWO, 0);
            }
            set
            {
                hiaInstrument.SetParamValue(Engineering.Firmware.Memory.MemoryTypeID.Correlated,
                    Engineering.Firmware.ParamIdentifier.MUTED_PHONE_ALERT_LIGHT_ENABLE_DWO, 0, value, false);
            }
        }

        public FeatureFixForWirelessAccessoriesOnKoreaMuseDevices(IAudiologyInstrument ai)
        {
            _ai = ai;
        }

        public bool ErrorExists
        {
            get
            {
                // Outside the Korean target audience, without the Wireless feature, or outside the
                // Koala family, no error is reported.
                if (TranslationManager.IsTargetAudienceKorea() && _ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Wireless))
                {
                    if (_ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsKoalaProductFamily())
                    {
                        return mda.WirelessRemoteStyle == WirelessRemoteStyle.CellPhone ||
                               mda.RemoteMicEnabled || mda.MiniMobileEnabled ||
                               phoneAlertIndicatorFirmwareValue > 0;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// The helpers run independently, and each checks its own setting before changing it, so
        /// settings that are already off are left untouched.
        /// </summary>
        public void FixProblem()
        {
            FixRemoteMic();
            FixMiniMobile();
            FixCPED();
            FixPhoneAlertIndicator();
        }

        void FixRemoteMic()
        {
            if (mda.RemoteMicEnabled) mda.RemoteMicEnabled = false;
        }

        void FixMiniMobile()
        {
            if (mda.MiniMobileEnabled) mda.MiniMobileEnabled = false;
        }

        void FixCPED()
        {
            if (mda.WirelessRemoteStyle == WirelessRemoteStyle.CellPhone)
            {
                // The MDA style is set to None. When the frame REMOTE_CONTROL_DEVICE_DWO parameter
                // is defined, it receives None's numeric value, so the two agree.
                mda.WirelessRemoteStyle = WirelessRemoteStyle.None;
                if (hiaInstrument.GetParamDefinition(Engineering.Firmware.Memory.MemoryTypeID.Frame,
                        Engineering.Firmware.ParamIdentifier.REMOTE_CONTROL_DEVICE_DWO, 0) != null)
                {
                    hiaInstrument.SetParamValue(Engineering.Firmware.Memory.MemoryTypeID.Frame,
                        Engineering.Firmware.ParamIdentifier.REMOTE_CONTROL_DEVICE_DWO, (double)WirelessRemoteStyle.None);
                }

                _ai.VolumeControlManager.RefreshIsAnyVolumeControlEnabled();

                var rcEnabled = _ai.Adjustments[HIAAdjustmentType.RemoteControlEnabled];
                var specialFeaturR = _ai.Adjustments[HIAAdjustmentType.RemoteControlSpecialFeature] as HIAAdjustmentBase;
                // The special feature adjustment is cast without a null check, so it must exist
                // whenever the remote control enabled adjustment is present at position 0.
                if (rcEnabled != null &&
                    rcEnabled.Position == 0)
                    specialFeaturR.SetPositionInternally(2);

                var audioStreamingEnabled = _ai.Adjustments[HIAAdjustmentType.AudioStreamingEnabled] as HIAAudioStreamingEnabled;

                // Only enabled memories whose per-memory streaming mic adjustment is an
                // HIAAudioStreamingMicrophoneEnabledPerMemory are changed. An enabled mic is reset
                // to default when streaming is off, when streaming is on and the memory is a
                // telephone environment, or when streaming is on with override position 1.
                foreach (var mem in _ai.GetAllMemories().Where(mem => mem.Enabled))
                {
                    if (mem.Adjustments[HIAAdjustmentType.AudioStreamingMicrophoneEnabledPerMemory] is HIAAudioStreamingMicrophoneEnabledPerMemory audioStreamingMicrophoneEnabledPerMemory)
                    {
                        if (audioStreamingEnabled.Position == 1)
                        {
                            // Finds the environment list entry that matches the memory's current
                            // environment, and First throws when none matches.
                            var memEnv = mem.GetEnvironmentList().First(o => o.MemoryEnvironment == mem.MemoryEnvironment);
                            if (memEnv.MemoryEnvironment.IsAnyTypeOfTelephone())
                            {
                                if (audioStreamingMicrophoneEnabledPerMemory.Enabled)
                                    CommonAdjustmentFunctions.SetAudioStreamingMicEnabledToDefault(mem, false);
                            }
                            else if (mem.Adjustments[HIAAdjustmentType.AudioStreamingOverrideEnabled].Position == 1 &&
                                     audioStreamingMicrophoneEnabledPerMemory.Enabled)
                            {
                                CommonAdjustmentFunctions.SetAudioStreamingMicEnabledToDefault(mem, false);
                            }
                        }
                        else if (audioStreamingMicrophoneEnabledPerMemory.Enabled)
                            CommonAdjustmentFunctions.SetAudioStreamingMicEnabledToDefault(mem, false);

                        // Whichever branch ran, PAIR_AS_ENT_MIC_MULTI_MEM_DWO is written as 0 in
                        // each such memory's firmware memory.
                        hiaInstrument.SetParamValue(CommonAdjustmentFunctions.GetFirmwareMemory(mem.MemoryIndex), Engineering.Firmware.ParamIdentifier.PAIR_AS_ENT_MIC_MULTI_MEM_DWO, 0);
                    }
                }

                // The two indicator recalculations come after this line so they see the cleared
                // style, the rewritten parameters and the disabled remote control feature.
                _ai.InstrumentRemoteControlFeature.IsEnabled = false;

                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForIndicators(_ai);
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForMuteIndicator(_ai, true);
            }
        }

        void FixPhoneAlertIndicator()
        {
            // Writes only when the value is above 0, so an instrument already at 0 gets no
            // parameter write.
            if (phoneAlertIndicatorFirmwareValue > 0) phoneAlertIndicatorFirmwareValue = 0;
        }
    }
}
