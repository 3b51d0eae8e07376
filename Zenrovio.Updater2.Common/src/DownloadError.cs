/*
 * Codes for why downloading an update failed, with zero meaning no error.
 */
namespace Zenrovio.Updater2.Common
{
	public enum DownloadError
	{
		None = 0,
		ReadOnlyError = 1,
		UnauthorizedAccessError = 2,
		InvalidDirectoryNameError = 3,
		DirectoryNotFound = 4,
		PathTooLongError = 5,
		BitsError = 6,
		ValidationError = 7,
		FileInUse = 8,
	}
}
