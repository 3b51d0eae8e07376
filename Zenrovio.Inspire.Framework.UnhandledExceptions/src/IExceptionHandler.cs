/*
 * Lets a host claim an exception; returning true suppresses the default error dialog.
 */
namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    public interface IExceptionHandler
    {
        bool TryHandleException(System.Exception ex);
    }
}
