namespace Zenrovio.AudiogramModule.Data
{
    /// <summary>
    /// Common view of an audiogram curve.
    /// </summary>
    public interface IAudiogram
    {
        bool IsEmpty { get; }
    }
}
