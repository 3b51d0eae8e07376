/*
 * Reports two read-only hardware flags for a hearing aid provider.
 */
namespace Zenrovio.Hia.Audiology.InternalProviders
{
    public interface IHearingAidHardwareProvider : IAudiologyProvider
    {
        bool IsOpenEar { get; }

        bool IsSwitched { get; }
    }
}
