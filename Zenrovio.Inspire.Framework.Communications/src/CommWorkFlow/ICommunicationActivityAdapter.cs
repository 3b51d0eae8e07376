namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow
{
    /// <summary>
    /// The one adapter the communication workflows are given: it is handed to each workflow model
    /// as that workflow's own activity adapter (discovery, instrument, programmer, start fitting).
    /// </summary>
    public interface ICommunicationActivityAdapter : IDiscoveryActivityAdapter, IInstrumentActivityAdapter, IProgrammerActivityAdapter, IStartFittingActivityAdapter
    {
    }
}
