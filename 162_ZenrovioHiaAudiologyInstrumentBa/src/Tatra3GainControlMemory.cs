namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    /// <summary>
    /// Memory of the Tatra families with three gain controls (G-Soft, G-Average, G-Loud; see
    /// Tatra3GainControlBestFitService). No file holds this memory's own settings; it takes the
    /// Tatra memory's.
    /// </summary>
    public class Tatra3GainControlMemory : TatraMemory
    {
    }
}
