using System.Windows.Forms;
namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Defines the interface for the removable command object.
	/// </summary>
	public interface IRemovableCommand : ICommand
	{
		/// <summary>
		/// Gets the removed state of the command.
		/// </summary>
		/// <returns>The removed state.</returns>
		int RemovedState();
	}
}
