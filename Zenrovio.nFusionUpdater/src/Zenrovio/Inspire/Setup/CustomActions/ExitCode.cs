/*
 * Process exit codes: success, or an invalid command-line argument.
 */
namespace Zenrovio.Inspire.Setup.CustomActions
{
  public enum ExitCode
  {
    Success = 0,
    InvalidCommandLineArgument = 1
  }
}
