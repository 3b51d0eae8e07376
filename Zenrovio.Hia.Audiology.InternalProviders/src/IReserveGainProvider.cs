/*
 * Reads the reserve gain, resets it to 0 dB, or snaps a requested level to an allowed one.
 */
namespace Zenrovio.Hia.Audiology.InternalProviders
{
    public interface IReserveGainProvider : IAudiologyProvider
    {
        void SetReserveGainTo0dB();

        double GetCurrentReserveGain();

        double GetAvailableReserveGain();

        void SetReserveGainToClosestAllowedLevel(double level);
    }
}
