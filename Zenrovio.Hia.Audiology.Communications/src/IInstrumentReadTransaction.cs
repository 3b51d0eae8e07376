namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// A read from an instrument, made from the instructions that say which side and content to read.
    /// </summary>
    public interface IInstrumentReadTransaction
    {
        ReadTransactionInstructions Instructions { get; }
    }
}
