/*
 * Volume-control decrease indicator that decides two things on each recalculation. First, whether
 * the decrease tone gets an extra tone at the end, recorded in the shared
 * m_tonesWithExtraToneAtEnd map. Second, whether the current volume position still allows a
 * decrease. Both change from their defaults only on cap-switch or 2 dB step instruments with some
 * volume or remote control active. The position result is then handed to UpdateVCIndicator in the
 * base class.
 */
using System.Xml.XPath;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class VolumeControlDecreaseIndicator : VolumeControlIndicatorBase
    {
        /// <summary>
        /// Initializes a new instance of the VolumeControlDecreaseIndicator class.
        /// </summary>
        public VolumeControlDecreaseIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.VCDecrease, enable, level, freq, alert)
        {
        }

        #region Public Methods
        /// <summary>
        /// Calculates the Enable value for indicators that are enabled/disabled by more than above the boiler-plate logic.
        /// </summary>
        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            CalculateIndicatorVCDecrease(setEnabledPositionAlso, pediatricGroup);
            SyncDependentIndicators(setEnabledPositionAlso);
        }
        #endregion

        #region Private Indicator Class Methods
        /// <summary>
        /// Virtual, so a subclass can replace the position rules while keeping the same
        /// recalculation entry point.
        /// </summary>
        protected virtual void CalculateIndicatorVCDecrease(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            bool enableVCBasedOnPosition = true;

            // Reset first so that a flag set by an earlier call does not survive when no case
            // below sets it.
            m_tonesWithExtraToneAtEnd[IndicatorID.VCDecrease] = false;

            if (IsVCCapSwitchOrAllow7PositionIn2dBSteps())
            {
                //cap switch, t2, rc
                if (m_parentInstrument.VolumeControlManager.IsAnyVolumeControlEnabled || RemoteControlEnabled(true) || m_parentInstrument.UserControlManager.IsOnDeviceVolumeControlEnabled)
                {
                    int VCStepDiff = m_parentInstrument.VolumeControlManager.StepSize;
                    // Only step sizes 2 and 4 set the flag; any other step size leaves it false.
                    switch (VCStepDiff)
                    {
                        case 2:
                            // Example: step 2 at DistanceFromBottom 2 sets the flag, but at 3 or 4
                            // it does not.
                            if (m_parentInstrument.VolumeControlManager.DistanceFromBottom == 2)
                                m_tonesWithExtraToneAtEnd[IndicatorID.VCDecrease] = true;
                            break;
                        case 4:
                            // With step 4, distances 2 through 5 set the flag.
                            if (m_parentInstrument.VolumeControlManager.DistanceFromBottom >= 2 && m_parentInstrument.VolumeControlManager.DistanceFromBottom < 6)
                                m_tonesWithExtraToneAtEnd[IndicatorID.VCDecrease] = true;
                            break;
                    }

                    //below cutout checks
                    if (m_parentInstrument.VolumeControlManager.DistanceFromBottom < 2)
                        enableVCBasedOnPosition = false;
                }
            }

            // enableVCBasedOnPosition is false only when a control is active and
            // DistanceFromBottom is below 2, for example 0 or 1; otherwise it stays true.
            UpdateVCIndicator(setEnabledPositionAlso, pediatricGroup, enableVCBasedOnPosition);
        }
       #endregion
    }
}
