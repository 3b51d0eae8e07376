using Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.CopyFittingAspects
{
    /// <summary>
    /// After a fitting is copied, brings the per-memory memory-change and telephone beep tone
    /// parameters back in line with this aid's beep tone adjustments.
    /// </summary>
    public static class BeepToneFix
    {
        public static CopyFittingMementoAspect GetBeepToneFixAspectFor(TatraInstrument instrument)
        {
            return CopyFittingMementoAspect.Empty
                .WithCleanup(() => instrument.SyncMemoryChangeAndTelephoneBeepTones(TatraInstrument.BeepToneParamsToSync.All));
        }
    }
}
