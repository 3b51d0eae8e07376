using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;

namespace Zenrovio.Hia.Audiology.InternalProviders
{
    /// <summary>
    /// Base of every audiology provider interface; an <see cref="IAudiologyProviderFactory"/> hands providers out by
    /// their interface type. Providers are exported either as IAudiologyProvider (the legacy way) or as
    /// <c>IAudiologyInstrumentProvider&lt;I&gt;</c> for an instrument type. Extending
    /// <c>IAudiologyInstrumentProvider&lt;object&gt;</c> (contravariant) makes every provider also an
    /// <c>IAudiologyInstrumentProvider&lt;I&gt;</c> for any instrument type, so either export can be cast.
    /// </summary>
    public interface IAudiologyProvider : IAudiologyInstrumentProvider<object>
    {
    }
}
