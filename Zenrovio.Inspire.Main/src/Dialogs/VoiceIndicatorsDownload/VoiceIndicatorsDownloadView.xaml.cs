// VoiceIndicatorsDownloadView: a plain view of its view model, shown by InspireController for the fitting views'
// voice-indicator prompt.
using System.Windows.Controls;

namespace Zenrovio.Inspire.Main.Dialogs.VoiceIndicatorsDownload
{
	/// <summary>
	/// The voice indicator download prompt: the message, progress and OK/cancel of its VoiceIndicatorsDownloadViewModel.
	/// </summary>
	public partial class VoiceIndicatorsDownloadView : UserControl
	{
		public VoiceIndicatorsDownloadView()
		{
			InitializeComponent();
		}
	}
}
