using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// Tesla Gen 2 Instrument "Volume Control Attenuation Limit" adjustment.
    /// </summary>
    public class TeslaGen2VolumeControlAttenuationLimitAdjustment : HIAVolumeControlAttenuationLimitAdjustment, IFunctionLikeDRUC
    {
        #region Constructors and Destructors

        public TeslaGen2VolumeControlAttenuationLimitAdjustment(): base()
        {
        }

        #endregion

        #region Public and Protected Methods

        // The HIA base has no DRUC switch: the limit takes the position and its enabled state is worked out again.
        public void StartFunctioningLikeDRUC(int newPosition)
        {
            SetPositionInternally(newPosition);
            RefreshEnabledState();
        }

        public void StopFunctioningLikeDRUC(int newPosition)
        {
            SetPositionInternally(newPosition);
            RefreshEnabledState();
        }

        /// <summary>
        /// The indicator state must be recalculated before the indicator style is refreshed, since
        /// the refresh works on the new trimmer range.
        /// </summary>
        protected override void ChangeThingsThatAffectOtherAdjustments()
        {
            // Update the Available State and Enabled Position for Volume Indicators
            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForVolumeIndicators(ParentInstrument, true, false);

            // Update the volume indicators, since the number of trimmer positions is changing.
            HIAVolumeControlIndicatorStyle volumeControlIndicatorStyle = (ParentInstrument.Adjustments["VolumeControlIndicatorStyle"] as HIAVolumeControlIndicatorStyle);
            // The style adjustment may be missing or of another type, in which case only the state
            // update above applies.
            if (volumeControlIndicatorStyle != null)
            {
                volumeControlIndicatorStyle.UpdateIndicatorsForVCRangeChange();
            }
        }

        #endregion
    }
}
