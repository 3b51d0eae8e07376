/*
 * JSON envelope of the server's update response; WebUtilities.GetUpdate unwraps its Update.
 */
namespace Zenrovio.Updater2.Common
{
	public class UpdateWrapper
	{
		public UpdateBase Update { get; set; }
	}
}
