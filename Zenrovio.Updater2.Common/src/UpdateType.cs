/*
 * Kind of update: a patch, a full install, or a new application.
 */
namespace Zenrovio.Updater2.Common
{
	public enum UpdateType
	{
		Patch = 0,
		FullInstall,
		NewApplication
	}
}
