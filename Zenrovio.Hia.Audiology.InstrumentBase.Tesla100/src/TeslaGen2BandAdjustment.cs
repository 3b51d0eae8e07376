  /*
   * Band adjustment that lets the base class handle a position change first, then, when dynamic
   * volume control is active, refreshes that control's maximum VC dB table for the channel
   * containing this band.
   */
  using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
   public class TeslaGen2BandAdjustment : TeslaBandAdjustment
   {
      public TeslaGen2BandAdjustment(int bandNumber) : base(bandNumber)
      {
      }

      protected override void ChangeThingsThatAffectMyself(Instrument.AdjustmentPositionChangeAttemptedEventArgs e, bool thisIsAnInternalChange)
      {
         base.ChangeThingsThatAffectMyself(e, thisIsAnInternalChange);
         HIADynamicVolumeControl dvc;
         // Skipped when the adjustment is absent, of another type or has a value of 0 or below;
         // only this band's channel table is rebuilt, after the base change is applied.
         if ((dvc = ParentMemory.ParentInstrument.Adjustments["DynamicVolumeControl"] as HIADynamicVolumeControl) != null && 0 < dvc.Value)
         {
            dvc.CalculateAndSetMaxVCDBTableForOneChannel(GetChannelWhichContainsMe());
         }
      }
   }
}
