// RenewalCodePrompt: a plain view of its view model, shown by Zenrovio.Inspire.Main.
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.RenewalCode
{
	/// <summary>
	/// The renewal-code prompt: instructions, remaining days, account, code, error and OK/cancel of its RenewalCodePromptViewModel.
	/// </summary>
	public partial class RenewalCodePrompt : UserControl
	{
		public RenewalCodePrompt()
		{
			InitializeComponent();
		}
	}
}
