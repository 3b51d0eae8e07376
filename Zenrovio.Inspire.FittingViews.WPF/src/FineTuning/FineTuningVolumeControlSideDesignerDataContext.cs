/*
 * Plain settable properties with no logic or change notification: a side, the available volume
 * control adjustment types, a star normal memory flag and a thermometer height percentage.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    public class FineTuningVolumeControlSideDesignerDataContext 
    {
        public AvailableVolumeControlAdjustmentTypes AvailableVolumeControlAdjustmentTypes { get; set; }
        public Hia.Audiology.Side Side { get; set; }

        public bool IsStarNormalMemoryActive { get; set; }

        public double ThermometerHeightPercentage { get; set; }
    }
}
