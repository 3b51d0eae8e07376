/*
 * Names how a range adjustment is expressed: in dB alone, in dB with step size, as reserve gain
 * with step size, or as adjustable attenuation with reserve gain.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    // -----------------------------------------------
    // Enumeration for the type of range led to use.
    // -----------------------------------------------
    public enum RangeAdjustmentType
    {
        None,
        RangeInDBOnly,
        RangeInDBWithStepSize,
        /// <summary>
        /// Shares this name and the next two with AvailableVolumeControlAdjustmentTypes, but the
        /// numbers differ: ReserveGainAndStepSize is 3 here and 4 there, so convert by name, never
        /// by cast.
        /// </summary>
        ReserveGainAndStepSize,
        AdjustableAttenuationAndReserveGain,
        AdjustableAttenuationAndReserveGain_LockStep
    }
}
