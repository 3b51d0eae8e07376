using System.Linq.Expressions;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF
{
	/// <summary>
	/// Tooltip model choosing whether to show one shared status, left, right, or both sides.
	/// </summary>
	public class BinauralToolTip : PropertyChangedViewModel
	{
		// Crossover transmitter sound must play out only through the opposite side HA
		private Side _crosTransmitterSide = Side.None;
		// This is used to show select the opposite side as the CROS CT preview is enabled.
		public Side CurrentSide
		{
			get { return _side; }
			set
			{
				// While a CROS transmitter side is set and its data is hidden, the requested side
				// is ignored and the opposite side is always used.
				if (_crosTransmitterSide != Side.None && !CrosProperties.ShowCrosTransmitterData)
				{
					_side = _crosTransmitterSide.OtherSide();
				}
				else
				{
					_side = value;
				}
				// Setter always recomputes the mode, so reassigning the same side still raises
				// change notifications.
				SetMode();
			}
		}

		public string LeftText
		{
			get { return _leftText; }
			set
			{
				_leftText = value;

				SetMode();
			}
		}

		public string RightText
		{
			get { return _rightText; }
			set
			{
				_rightText = value;

				SetMode();
			}
		}

		public bool ShowBinaural
		{
			get { return _mode == StatusMode.Binaural; }
		}

		public bool ShowLeft
		{
			get { return _mode == StatusMode.LeftAndRight || _mode == StatusMode.LeftOnly; }
		}

		public bool ShowRight
		{
			get { return _mode == StatusMode.LeftAndRight || _mode == StatusMode.RightOnly; }
		}

		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
				RaisePropertyChanged(() => Title);
			}
		}

		public BinauralToolTip(Side side, string title, Side crosTransmitterSide = Side.None)
		{
			_crosTransmitterSide = crosTransmitterSide;
			_title = title;
			// Set the side via the property since we toggle channel based on whether or not
			//  the CROS CT preview is active or not.
			CurrentSide = side;
			_leftText = string.Empty;
			_rightText = string.Empty;

			SetMode();
		}

		public BinauralToolTip(Side side, string title, string leftStatus, string rightStatus, Side crosTransmitterSide = Side.None)
		{
			_crosTransmitterSide = crosTransmitterSide;
			_title = title;
			// Set the side via the property since we toggle channel based on whether or not
			//  the CROS CT preview is active or not.
			CurrentSide = side;
			this._leftText = leftStatus;
			this._rightText = rightStatus;

			SetMode();
		}

		private enum StatusMode
		{
			LeftOnly,
			RightOnly,
			LeftAndRight,
			Binaural,
			None
		}

		private void SetMode()
		{
			// With Both, equal texts collapse to one binaural line; two empty or two null texts
			// also count as equal.
			if (CurrentSide == Side.Both)
			{
				if (_leftText == _rightText)
				{
					_mode = StatusMode.Binaural;
				}
				else if (_leftText?.Length > 0 && _rightText?.Length > 0)
				{
					_mode = StatusMode.LeftAndRight;
				}
				else if (_leftText == string.Empty)
				{
					_mode = StatusMode.RightOnly;
				}
				else if (_rightText == string.Empty)
				{
					_mode = StatusMode.LeftOnly;
				}
			}
			else if (CurrentSide == Side.Left)
			{
				_mode = StatusMode.LeftOnly;
			}
			else if (CurrentSide == Side.Right)
			{
				_mode = StatusMode.RightOnly;
			}
			else
			{
				_mode = StatusMode.None;
			}

			// Every derived flag is raised here because any one input can change all of them.
			RaisePropertyChanged(() => CurrentSide);
			RaisePropertyChanged(() => ShowBinaural);
			RaisePropertyChanged(() => ShowLeft);
			RaisePropertyChanged(() => ShowRight);
			RaisePropertyChanged(() => LeftText);
			RaisePropertyChanged(() => RightText);
		}

		private Side _side;
		private string _leftText;
		private string _rightText;
		private string _title;
		private StatusMode _mode;
	}
}
