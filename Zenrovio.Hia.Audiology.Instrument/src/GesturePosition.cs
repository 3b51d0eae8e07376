namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// A gesture adjustment's position is its <see cref="UserControlFunction"/>; Disabled is
    /// position 0, the same as UserControlFunction.Disabled.
    /// </summary>
    public enum GesturePosition
    {
        Disabled = 0,
    }
}
