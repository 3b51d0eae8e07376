namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    /// <summary>
    /// Memory of the Tatra families with three gain controls (G-Soft, G-Average, G-Loud; see
    /// Tatra3GainControlBestFitService). It takes the Tatra memory's
    /// settings.
    /// </summary>
    public class Tatra3GainControlMemory : TatraMemory
    {
    }
}
