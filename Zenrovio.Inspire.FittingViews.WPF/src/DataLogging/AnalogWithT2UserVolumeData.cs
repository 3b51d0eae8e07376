/*
 * Supplies data-logging user volume values for one fitting instrument. The step size comes from
 * the instrument's volume control manager, and the control type is always reported as digital.
 * Both setting counts are derived from the analog gain adjustment's taper, giving 0 when that
 * adjustment is absent.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class AnalogWithT2UserVolumeData : UserVolumeData
    {
        public AnalogWithT2UserVolumeData(FittingInstrument fittingInstrument, VolumeControlViewModel volumeControlViewModel)
            : base(fittingInstrument, volumeControlViewModel)
        {
        }

        protected override int StepSize
        {
            get
            {
                return FittingInstrument.Instrument.VolumeControlManager.StepSize;
            }
        }

        protected override void RefreshCurrentVolumeControlType()
        {
            CurrentVolumeControlType = DataLogVolumeControlType.Digital;
        }

        protected override int GetMaximumSettingFromReserveGainSteps(IEnumerable<IOptionAdjustmentChoice> reserveSteps)
        {
            IAdjustment analogAdj = this.GetAnalogGainAdjustment();

            if (analogAdj == null)
            {
                return 0;
            }

            return analogAdj.Taper.Count() - 1;
        }

        protected override int GetProgrammedSettingFromReserveGainSteps(IEnumerable<IOptionAdjustmentChoice> reserveSteps)
        {
            IAdjustment analogAdj = this.GetAnalogGainAdjustment();

            if (analogAdj == null)
            {
                return 0;
            }

            // Counts down from the top of the taper: with 5 taper entries the maximum is 4, so
            // position 1 gives a programmed setting of 3.
            return this.GetMaximumSettingFromReserveGainSteps(reserveSteps) - analogAdj.Position;
        }
    }
}
