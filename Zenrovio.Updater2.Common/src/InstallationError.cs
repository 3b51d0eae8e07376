/*
 * Codes for why installing an update failed; zero means success.
 */
namespace Zenrovio.Updater2.Common
{
	public enum InstallationError
	{
		None = 0,
		Canceled = 1,
		ExitCodeError = 2,
		FileOpeningError = 3
	}
}
