/*
 * Gives the fitting views their shared dialogs. The OK/Cancel prompts return true only for OK, and
 * the alerts are warning boxes with translated titles. The voice-indicator download is a modal
 * dialog. Subclasses add only which fitting features they support, and invalid-audiogram alerts
 * are passed to the InspireController instance instead of being shown here.
 */
using System.Linq;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.OfficeSystem;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Base of the fitting views: each tells which fitting features it supports, and answers the fitting
	/// controller's prompts and alerts with message boxes over the program's window.
	/// </summary>
	public abstract class AbstractFittingView : AbstractView<FittingModel, FittingController, FittingViewType>, IFittingView
	{
		protected AbstractFittingView(InspireFittingController controller, FittingViewType viewType)
			: base(controller, viewType)
		{
		}

		public abstract bool SupportsFeature(FittingFeatures feature);

		public bool PromptToAcceptAudiogramChange(Side side, ActionChangedType actionChangedType)
		{
			string result = SimpleCustomWpfMessageBox.Show(
				UITranslator.GetString(InspireStringKeys.AudiogramClickOKToIncludeImportedAudiogram),
				UITranslator.GetString(InspireStringKeys.OkOrCancelMessageBoxTitle),
				MessageBoxButtons.OKCancel,
				CustomMessageBoxIcon.Question);
			// Any result other than OK returns false, which the caller takes as a refusal of the
			// imported audiogram.
			return result == CustomMessageBoxResult.OK;
		}

		public bool PromptToAllowExperienceLevelChange(string message)
		{
			string result = SimpleCustomWpfMessageBox.Show(
				message,
				UITranslator.GetString(InspireStringKeys.ExperienceLevel),
				MessageBoxButtons.OKCancel,
				CustomMessageBoxIcon.Question);
			// The caller supplies the message text; only the title is translated here.
			return result == CustomMessageBoxResult.OK;
		}

		public void AlertToInvalidAudiogram()
		{
			InspireController.Instance.AlertToInvalidAudiogram();
		}

		/// <summary>
		/// Shows the failure text of each ear that failed.
		/// </summary>
		public void AlertToEnvironmentChangeFailure(MemoryEnvironmentChangeFailureEventArgs eventArgs)
		{
			// Null or empty texts are dropped before joining. One failing ear gives one line, two
			// give the right ear then the left on separate lines, and no text at all gives an
			// empty message.
			string message = string.Join("\n", new[] { eventArgs.RightMessage, eventArgs.LeftMessage }.Where(text => !string.IsNullOrEmpty(text)));
			AlertToMemoryEnvironmentChangeFailure(message);
		}

		public void ShowVoiceIndicatorsDownloadDialog(VoiceIndicatorsDownloadManager.VoiceLanguageDownloadEventArgs e)
		{
			// The title comes from the translator; no system menu is shown on this dialog.
			WPFDialog dialog = new WPFDialog { ShowSystemMenu = false, Title = UITranslator.GetString(InspireStringKeys.DialogWording_VoiceIndicator_VoicePromptWithDescriptionDownload) };
			Dialogs.VoiceIndicatorsDownload.VoiceIndicatorsDownloadView view = new Dialogs.VoiceIndicatorsDownload.VoiceIndicatorsDownloadView { Width = 400 };
			Dialogs.VoiceIndicatorsDownload.VoiceIndicatorsDownloadViewModel vm = new Dialogs.VoiceIndicatorsDownload.VoiceIndicatorsDownloadViewModel(e.Side, e.SelectedLanguage, e.IsInFitting, false);
			// ShowDialog below blocks until this handler closes the dialog when the view model's
			// close command runs.
			vm.CloseCommandExecuted += (sender, args) => dialog.PerformClose();
			view.DataContext = vm;
			dialog.Content = view;
			dialog.ShowDialog();
		}

		public void AlertToMemoryEnvironmentChangeFailure(string message)
		{
			SimpleCustomWpfMessageBox.Show(
				message,
				UITranslator.GetString(InspireStringKeys.CAPSwitchEnvironmentChangeFailedDialogText_Value_InspireApplication),
				MessageBoxButtons.OK,
				CustomMessageBoxIcon.Warning);
		}

		public void AlertToCannotSaveOnIncompleteRead()
		{
			// OK is the only button, so the user can only acknowledge that the session cannot be
			// saved.
			SimpleCustomWpfMessageBox.Show(
				UITranslator.GetString(InspireStringKeys.UnsavedSession_SaveSessionUnableToPerform),
				UITranslator.GetString(InspireStringKeys.OkOrCancelMessageBoxTitle),
				MessageBoxButtons.OK,
				CustomMessageBoxIcon.Warning);
		}
	}
}
