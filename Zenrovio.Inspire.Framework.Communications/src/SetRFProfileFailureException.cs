/*
 * An exception whose only constructor takes no arguments, so it never wraps an inner exception.
 */
namespace Zenrovio.Inspire.Framework.Communications
{
    public class SetRFProfileFailureException : System.Exception
    {

        public SetRFProfileFailureException() { }
    }
}
