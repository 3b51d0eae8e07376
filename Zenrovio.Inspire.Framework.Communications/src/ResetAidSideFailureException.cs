/*
 * Another data-free exception, so its Message is the base class's default text.
 */
namespace Zenrovio.Inspire.Framework.Communications
{
    public class ResetAidSideFailureException : System.Exception
    {

        public ResetAidSideFailureException() { }
    }
}
