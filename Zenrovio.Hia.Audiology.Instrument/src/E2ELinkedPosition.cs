namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Positions of a gesture's ear-to-ear link adjustment: 0 is not linked and 1 is linked to the
    /// other aid.
    /// </summary>
    public enum E2ELinkedPosition
    {
        OFF = 0,
        ON = 1,
    }
}
