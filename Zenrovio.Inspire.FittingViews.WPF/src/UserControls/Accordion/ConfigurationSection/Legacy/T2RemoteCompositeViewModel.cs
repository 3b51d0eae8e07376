/*
 * Passes every adjustment argument through to the base composite view model and keeps only a
 * tinnitus flag of its own. It adds a right and a left command, each of which sets its side's
 * popup flag to true; the flag raises change notification so a bound view can show that side's
 * popup.
 */
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
	public class T2RemoteCompositeViewModel : UserControlCompositeViewModel
	{
		/// <summary>
		/// Set once by the constructor and exposed read-only through IsAnyDeviceTinnitus, so it
		/// never needs change notification.
		/// </summary>
		private readonly bool _eitherDeviceSupportsTinnitus;

		public T2RemoteCompositeViewModel(IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> booleanAdjustments,
			BinauralOptionAdjustmentCompositeViewModel optionAdjustment,
			BinauralBooleanAdjustmentCompositeViewModel earToEarAdjustment,
			bool isEarToEarConfigurationSupported,
			bool eitherDeviceSupportsTinnitus,
			string name,
			string defaultText)
			: base(
				booleanAdjustments,
				optionAdjustment,
				earToEarAdjustment,
				isEarToEarConfigurationSupported,
				name,
				defaultText
			)
		{
			_eitherDeviceSupportsTinnitus = eitherDeviceSupportsTinnitus;
		}

		private DelegateCommand _showRightT2RemotePopupCommand;
		/// <summary>
		/// Built on first access and reused after that; the command parameter is ignored.
		/// </summary>
		public DelegateCommand ShowRightT2RemotePopupCommand => _showRightT2RemotePopupCommand ?? (_showRightT2RemotePopupCommand = new DelegateCommand(_ =>
		{
			// The command only ever sets the flag to true, so any reset must come through the
			// property setter.
			ShowRightT2RemotePopup = true;
		}));

		private bool _showRightT2RemotePopup;
		public bool ShowRightT2RemotePopup
		{
			get => _showRightT2RemotePopup;
			set
			{
				// The lambda names the property that SetProperty reports as changed.
				SetProperty(ref _showRightT2RemotePopup, value, () => ShowRightT2RemotePopup);
			}
		}

		private DelegateCommand _showLeftT2RemotePopupCommand;
		/// <summary>
		/// Same lazy pattern as the right command, but for the left side's own flag.
		/// </summary>
		public DelegateCommand ShowLeftT2RemotePopupCommand => _showLeftT2RemotePopupCommand ?? (_showLeftT2RemotePopupCommand = new DelegateCommand(_ =>
		{
			ShowLeftT2RemotePopup = true;
		}));

		private bool _showLeftT2RemotePopup;
		public bool ShowLeftT2RemotePopup
		{
			get => _showLeftT2RemotePopup;
			set
			{
				SetProperty(ref _showLeftT2RemotePopup, value, () => ShowLeftT2RemotePopup);
			}
		}

		public bool IsAnyDeviceTinnitus => _eitherDeviceSupportsTinnitus;
	}
}
