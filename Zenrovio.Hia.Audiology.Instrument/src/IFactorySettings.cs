/*
 * Restores an instrument's factory settings, with a separate call to set its gains afterwards.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IFactorySettings
    {
        void RestoreFactorySettings(IAudiologyInstrument ai);
        void SetGainsAfterRestoringFactorySettings(IAudiologyInstrument ai);
    }
}
