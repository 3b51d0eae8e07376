/*
 * Lists the volume control adjustments that can be available, from analog or digital gain alone to
 * adjustable attenuation with reserve gain, including a lock-step variant.
 */
using System.Windows;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    public enum AvailableVolumeControlAdjustmentTypes
    {
        None,
        AnalogGainOnly,
        DigitalGainOnly,
        DigitalGainAndRange,
        ReserveGainAndStepSize,
        AdjustableAttenuationAndReserveGain,
        AdjustableAttenuationAndReserveGain_LockStep
    }
}
