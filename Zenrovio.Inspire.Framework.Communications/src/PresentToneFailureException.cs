/*
 * An exception carrying no message or data, identified only by its type.
 */
namespace Zenrovio.Inspire.Framework.Communications
{
    public class PresentToneFailureException : System.Exception
    {

        public PresentToneFailureException() { }
    }

}
