namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// RECD fit types compared with the model's stored RECD type byte, numbered in the order the
    /// caller names them.
    /// </summary>
    public enum Rfit_Type : byte
    {
        Rfit_Hdset = 0,
        Rfit_FM_Ref = 1,
    }
}
