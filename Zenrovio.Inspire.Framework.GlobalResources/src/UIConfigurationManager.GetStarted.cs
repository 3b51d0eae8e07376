using System.Configuration;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
	public partial class UIConfigurationManager
	{
		/// <summary>
		/// The address of the Inspire Online (get started) page that Zenrovio.Inspire.Main's start screen shows: the "GetStartedUrl" setting
		/// in App.config; without it the address is empty.
		/// </summary>
		public static string GetStartedUrl
		{
			get { return ConfigurationManager.AppSettings["GetStartedUrl"] ?? string.Empty; }
		}
	}
}
