/*
 * Converts the framework DialogResult into the WinForms DialogResult by casting its underlying
 * numeric value.
 */
namespace Zenrovio.Inspire.Main
{
    public static class DialogResultExtensions
    {
        public static System.Windows.Forms.DialogResult Convert(this Zenrovio.Inspire.Framework.Communications.DialogResult result)
        {
            return (System.Windows.Forms.DialogResult)result;
        }
    }
}
