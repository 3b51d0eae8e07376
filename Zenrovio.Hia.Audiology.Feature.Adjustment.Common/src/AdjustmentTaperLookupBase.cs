namespace Zenrovio.Hia.Audiology.Feature.Adjustment.Common
{
   /// <summary>
   /// common base class for taper lookups on an instrument
   /// </summary>
   public class AdjustmentTaperLookupBase<I> where I : Instrument.IAudiologyInstrument
   {
      /// <summary>
      /// Protected, so only derived lookups can build one; the instrument is stored as given, with
      /// no null check.
      /// </summary>
      protected AdjustmentTaperLookupBase(I instrument)
      {
         Instrument = instrument;
      }

      /// <summary>
      /// the instrument that contains the taper to get
      /// </summary>
      private I Instrument { get; set; }
   }
}
