/*
 * Codes for why a publish operation failed; zero means no error.
 */
namespace Zenrovio.Updater2.Common
{
	public enum PublishError
	{
		None = 0,
		Unknown,
		NoInternetConnection,
		NoServerResponse,
		DirectoryNotFound,
		UnauthorizedAccess,
		PathTooLong,
		FileNotFound,
		ReadOnly
	}
}
