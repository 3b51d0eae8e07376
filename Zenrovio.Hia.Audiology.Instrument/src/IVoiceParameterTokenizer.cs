/*
 * Returns a token for the current voice state and clears that state.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IVoiceParameterTokenizer
    {
        VoiceStateToken GetCurrentStateToken();
        void ClearVoiceState();
    }
}
