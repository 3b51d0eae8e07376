/*
 * Pairs a target audience with a locale; UITranslator.Context reads and applies it.
 */
namespace Inspire.Setup.Translation
{
	public class ResourceContext
	{
        public readonly string targetAudience;
        public readonly string locale;
        public ResourceContext(string targetAudience, string locale)
        {
            this.targetAudience = targetAudience;
            this.locale = locale;
        }
	}
}
