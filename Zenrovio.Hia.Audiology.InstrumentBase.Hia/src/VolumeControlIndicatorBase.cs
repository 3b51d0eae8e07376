/*
 * Shared base for volume-control indicators. Subclasses work out whether the current volume
 * position allows the indicator and pass that flag to UpdateVCIndicator. UpdateVCIndicator also
 * requires either a VC source, meaning a volume control that triggers indicators or on-device
 * control, or sides linked for ear-to-ear volume control. IsVCCapSwitchOrAllow7PositionIn2dBSteps
 * lets subclasses choose position rules by hardware.
 */
using System.Xml.XPath;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public abstract class VolumeControlIndicatorBase : HIAIndicator
    {
        /// <summary>
        /// Initializes a new instance of the VolumeControlIndicatorBase class.
        /// </summary>
        protected VolumeControlIndicatorBase(IndicatorID id, IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            :base(id, enable, level, freq, alert)
        {
        }

        #region Protected Class Functions
        protected void UpdateVCIndicator(bool setEnabledPositionAlso, PediatricGroup pediatricGroup, bool enableVCBasedOnPosition)
        {
            // Both enabling branches produce the same result: the indicator becomes available,
            // with position 1 only for Adult. The second branch is reached only when no adjustment
            // moves the VC but the sides are linked.
            if (AtLeastOneAdjustmentIsEnabledToMoveTheVC() && enableVCBasedOnPosition)
            {
                SetIsIndicatorAvailableProperty(true);

                if (pediatricGroup == PediatricGroup.Adult)
                {
                    if (setEnabledPositionAlso)
                        Enable.Position = 1;
                }
                else
                {
                    if (setEnabledPositionAlso)
                        Enable.Position = 0;
                }
            }
            else if (m_parentInstrument.UserControlManager.SidesLinkedForE2EVolumeControl && enableVCBasedOnPosition)
            {
                SetIsIndicatorAvailableProperty(true);

                if (pediatricGroup == PediatricGroup.Adult)
                {
                    if (setEnabledPositionAlso)
                        Enable.Position = 1;
                }
                else
                {
                    if (setEnabledPositionAlso)
                        Enable.Position = 0;
                }
            }
            else
            {
                // Reached when the position flag is false or neither VC source applies; the
                // indicator becomes unavailable and, when asked, off.
                SetIsIndicatorAvailableProperty(false);
                if (setEnabledPositionAlso)
                    Enable.Position = 0;
            }
        }

        protected bool IsVCCapSwitchOrAllow7PositionIn2dBSteps()
        {
           // True when the definition has a cap switch or 2 dB step support, but never when the
           // instrument functions like DRVC.
           return (m_parentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.CapSwitch) || 
                   m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.StepSize2)) && 
                  !m_parentInstrument.FunctionsLikeDRVC;
        }

        /// <summary>
        /// Virtual, so subclasses may change what counts as a VC source for UpdateVCIndicator.
        /// </summary>
        protected virtual bool AtLeastOneAdjustmentIsEnabledToMoveTheVC()
        {
            return m_parentInstrument.VolumeControlManager.IsAnyVolumeControlEnabledThatTriggersIndicators ||
                   m_parentInstrument.UserControlManager.IsOnDeviceVolumeControlEnabled;
        }
        #endregion
    }
}
