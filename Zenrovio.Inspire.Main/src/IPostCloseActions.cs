/*
 * Declares a single parameterless method for actions run after closing.
 */
namespace Zenrovio.Inspire.Main {
	internal interface IPostCloseActions {
		void PerformPostCloseActions();
	}
}
