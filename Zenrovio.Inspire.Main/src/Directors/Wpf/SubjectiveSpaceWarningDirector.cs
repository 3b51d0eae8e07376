using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
	/// <summary>
	/// Shows the sound-space warning inside a given dialog; it owns its own message panel.
	/// </summary>
	public class SubjectiveSpaceWarningDirector
	{
		public SubjectiveSpaceWarningDirector(WPFDialog parentWindow, IWarningViewModel warningViewModel)
		{
			SubjectiveSpaceWarningViewModel = warningViewModel;
			ParentWindow = parentWindow;
			HostPanel = new MessageControl();
		}

		/// <summary>
		/// Gets the subjective space warning view model.
		/// </summary>
		/// <value>
		/// The subjective space warning view model.
		/// </value>
		protected IWarningViewModel SubjectiveSpaceWarningViewModel { get; private set; }

		/// <summary>
		/// Gets or sets the host panel.
		/// </summary>
		/// <value>
		/// The host panel.
		/// </value>
		private MessageControl HostPanel { get; set; }

		/// <summary>
		/// Gets or sets the parent window.
		/// </summary>
		/// <value>
		/// The parent window.
		/// </value>
		private WPFDialog ParentWindow { get; set; }

		/// <summary>
		/// Shows the subjective space director.
		/// </summary>
		public void Show()
		{

            // The view model is bound before the panel goes into the window, so the panel never
            // appears without a data context.
            ActivateViewModel();

            ParentWindow.Content = HostPanel;
            ParentWindow.Title = UITranslator.GetString("SoundSpace_WarningDialogTitle");
		}

        public void Hide()
        {
            // Only clears the binding; the window content and title set by Show stay as they are.
            DeactivateViewModel();
        }

		/// <summary>
		/// Activates the view model.
		/// </summary>
		private void ActivateViewModel()
		{
			HostPanel.DataContext = SubjectiveSpaceWarningViewModel;
		}

		/// <summary>
		/// Deactivates the view model.
		/// </summary>
		private void DeactivateViewModel()
		{
			// Clearing the context unbinds the panel so the view model no longer drives it while
			// hidden.
			HostPanel.DataContext = null;
		}
	}
}
