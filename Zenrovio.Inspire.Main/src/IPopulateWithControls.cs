/*
 * Declares a single parameterless method for filling something with controls.
 */
using System.Windows.Forms;
namespace Zenrovio.Inspire.Main {
	internal interface IPopulateWithControls {
		void PopulateWithControls();
	}
}
