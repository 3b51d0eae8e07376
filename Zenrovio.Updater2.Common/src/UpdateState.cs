/*
 * Lifecycle states of one update: none, downloaded, installed, or error.
 */
namespace Zenrovio.Updater2.Common
{
	public enum UpdateState
	{
		None = 0,
		Downloaded,
		Installed,
		Error
	}
}
