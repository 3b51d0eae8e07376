using System.Globalization;
using Zenrovio.Hia.Engineering.FirmwareCommunications;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
	public partial class Tatra2ProgrammingService
	{
		/// <summary>
		/// Element name of one wireless statistics channel in the aid statistics document: the
		/// measurement type followed by the channel index.
		/// </summary>
		private static string GetAidStatsName(int index, IMeasurementData aidStats)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", aidStats.Type, index);
		}
	}
}
