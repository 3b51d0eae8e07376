namespace Zenrovio.Hia.Audiology.Instrument
{
   public sealed partial class CopyHelper
    {
       /// <summary>
       /// The source's pairing address may be copied onto the destination only when the
       /// destination holds no valid pairing address of its own (so no pairing is overwritten)
       /// and the source holds a valid one. For NFMI CROS devices the NFMI pairing address is the
       /// one checked.
       /// </summary>
       private static bool AllowedToCopyPairingAddress(IAudiologyInstrument sourceInstrument, IAudiologyInstrument destinationInstrument)
       {
           return !destinationInstrument.IsPairAddressValid() && sourceInstrument.IsPairAddressValid();
       }
    }
}
