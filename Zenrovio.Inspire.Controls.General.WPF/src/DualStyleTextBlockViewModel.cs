/*
 * View model holding a primary string and a list of secondary strings, both settable through the
 * constructor; each setter goes through the base class's SetProperty with a name string that
 * matches its property.
 */
using Zenrovio.Shared.Controls.WPF;
using System.Collections.Generic;

namespace Zenrovio.Inspire.Controls.General.WPF
{
	public class DualStyleTextBlockViewModel : PropertyChangedViewModel
	{
		private string _primaryText;
		private IList<string> _secondaryText;

		public DualStyleTextBlockViewModel() { }
		public DualStyleTextBlockViewModel(string primaryText, IList<string> secondaryText)
		{
			this.PrimaryText = primaryText;
			this.SecondaryText = secondaryText;
		}

		public string PrimaryText
		{
			get { return _primaryText; }
			set { SetProperty<string>(ref _primaryText, value, "PrimaryText"); }
		}

		public IList<string> SecondaryText
		{
			get { return _secondaryText; }
			set { SetProperty<IList<string>>(ref _secondaryText, value, "SecondaryText"); }
		}
	}
}
