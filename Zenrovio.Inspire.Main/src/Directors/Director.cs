using System.Windows.Forms;

using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Directors
{
	/// <summary>
	/// Director
	/// Base class for the panel directors
	/// </summary>
	public abstract class Director : PropertyChangedViewModel
	{
		/// <summary>
		/// Show this panel director
		/// </summary>
		public virtual void Show()
		{
		}

		/// <summary>
		/// Hide this panel director
		/// </summary>
		public virtual void Hide()
		{
		}

		/// <summary>
		/// Show This panel director completely
		/// </summary>
		public virtual void ShowCompletely()
		{
			// Unless overridden, showing completely is the same as a plain Show.
			Show();
		}

		/// <summary>
		/// Hide This panel director completely
		/// </summary>
		public virtual void HideCompletely()
		{
			// Unless overridden, hiding completely is the same as a plain Hide.
			Hide();
		}
	}
}
