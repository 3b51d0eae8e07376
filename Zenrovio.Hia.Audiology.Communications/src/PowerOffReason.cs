/*
 * Reasons an instrument powered off, numbered from one, with Unknown last.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    public enum PowerOffReason
    {
        IdleTimeElapsed = 1,
        InsertedInCharger,
        PowerKeyPressed,
        SystemPowerOffCalled,
        Unknown
    }
}
