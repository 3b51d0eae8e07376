/*
 * Backs a dialog for choosing which ear sides to clear. The host sets the enabled and available
 * flags and the warning text before showing it. The OK and Cancel commands each record a
 * DialogResult and then call the close callback. Afterwards the host reads DialogResult and, on
 * OK, calls GetClearSide to learn which sides were chosen.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.WPF;
using System.Windows.Forms;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar
{
	public class ClearRealEarMeasurementViewModel
	{
		private DelegateCommand _okCommand;
		private DelegateCommand _cancelCommand;
		private readonly Action _close;

		public ClearRealEarMeasurementViewModel(Action close)
		{
			_close = close;
			// Starts as Cancel, so a dialog closed without either command reads as cancelled.
			DialogResult = DialogResult.Cancel;
		}

		public bool RightSideEnabled { get; set; }

		public bool LeftSideEnabled { get; set; }

		public bool RightSideAvailable { get; set; }

		public bool LeftSideAvailable { get; set; }

		public string ClearAutoRealEarMeasurementWarningText { get; set; }

		public DialogResult DialogResult { get; set; }

		/// <summary>
		/// Builds the result from the two enabled flags, adding Right before Left; the combined
		/// Side value comes from SideHelper.
		/// </summary>
		public Side GetClearSide()
		{
			SideHelper sideHelper = new SideHelper();
			if (RightSideEnabled)
			{
				sideHelper.Add(Side.Right);
			}
			if (LeftSideEnabled)
			{
				sideHelper.Add(Side.Left);
			}

			return sideHelper.Side;
		}

		public DelegateCommand OkCommand
		{
			get
			{
				// Created lazily on first read, so every binding gets the same command instance.
				if (_okCommand == null)
				{
					_okCommand = new DelegateCommand(obj =>
					{
						DialogResult = DialogResult.OK;
						// The result is set before closing so the host sees OK once the close
						// callback runs.
						Close();
					});
				}

				return _okCommand;
			}
		}

		public DelegateCommand CancelCommand
		{
			get
			{
				if (_cancelCommand == null)
				{
					_cancelCommand = new DelegateCommand(obj =>
					{
						DialogResult = DialogResult.Cancel;
						Close();
					});
				}

				return _cancelCommand;
			}
		}

		private void Close()
		{
			// A null callback makes closing a no-op, while the DialogResult is still recorded.
			_close?.Invoke();
		}
	}
}
