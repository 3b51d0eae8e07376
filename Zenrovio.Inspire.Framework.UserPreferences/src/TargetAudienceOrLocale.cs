/*
 * A name and description pair returned by the target audience and locale list methods.
 */
namespace Zenrovio.Inspire.Framework.UserPreferences
{
    public class TargetAudienceOrLocale
    {
        public TargetAudienceOrLocale(string name, string description)
	{
	    Name = name;
	    Description = description;
	}
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
