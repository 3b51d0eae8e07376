/*
 * Read-only contract supplying region, country, target audience and locale strings to its
 * consumers.
 */
namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    public interface ITargetAudienceLocaleProvider
    {
        string Region { get; }

        string Country { get; }

        string TargetAudience { get; }

        string Locale { get; }
    }
}
