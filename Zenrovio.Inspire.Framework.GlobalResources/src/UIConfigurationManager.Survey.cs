using System.Configuration;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
	public partial class UIConfigurationManager
	{
		/// <summary>
		/// The address of the survey page, to which the survey screen appends its survey key. Uses the
		/// "SurveyUrl" setting in App.config; without it the address is empty.
		/// </summary>
		public static string SurveyUrl
		{
			get { return ConfigurationManager.AppSettings["SurveyUrl"] ?? string.Empty; }
		}
	}
}
