namespace Zenrovio.Inspire.Framework.GlobalResources
{
	/// <summary>
	/// Pairs a target audience with a locale for resource lookup.
	/// </summary>
	public class ResourceContext
	{
		/// <summary>
		/// These are public readonly fields set only by the constructor, so an instance never
		/// changes once built.
		/// </summary>
		public readonly string targetAudience;
		public readonly string locale;

		public ResourceContext(string targetAudience, string locale)
		{
			this.targetAudience = targetAudience;
			this.locale = locale;
		}
	}
}
