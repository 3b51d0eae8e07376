namespace Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces
{
    /// <summary>
    /// Contract under which feature providers are exported for an instrument type: the feature provider
    /// builder collects every provider exported as <c>IAudiologyInstrumentProvider&lt;I&gt;</c> for the instrument's
    /// own type, then for its base types, and picks the one that implements the provider interface asked for.
    /// </summary>
    /// <typeparam name="I">The instrument type the provider serves. Contravariant: a provider for a base
    /// instrument type also serves every derived instrument type.</typeparam>
    public interface IAudiologyInstrumentProvider<in I>
    {
    }
}
