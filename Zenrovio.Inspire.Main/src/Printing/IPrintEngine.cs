using System.Windows;
using System.Windows.Media;

namespace Zenrovio.Inspire.Main.Printing
{
    /// <summary>
    /// Implements the logic that takes a visual and prints it to the provided printer.
    /// </summary>
    public interface IPrintEngine
    {
        /// <summary>
        /// Confirms the print.
        /// </summary>
        bool ConfirmPrint();

        /// <summary>
        /// Gets the printable area.
        /// </summary>
        Size GetPrintableArea();

        /// <summary>
        /// Prints the specified description.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <param name="visuals">The visuals.</param>
        void Print(string description, params Visual[] visuals);

        /// <summary>
        /// Runs checks needed before printing; the bool reports whether they passed, so callers can
        /// stop before Print.
        /// </summary>
        bool DoPrintingValidationActions();
    }
}
