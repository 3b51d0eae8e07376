/*
 * Exposes the frequency-translation range slider for one or both instruments. At construction it
 * looks up the FrequencyTranslationRange adjustment in each included instrument's memory and wraps
 * the adjustments it finds in a binaural position container. View commands push slider values into
 * the left or right adjustment and bracket a drag in an undo transaction. The begin command opens
 * the transaction and records start values. The end command compares the final values and either
 * aborts or closes the transaction with the changed sides and an up or down description. The
 * memory source can be injected; by default it is the instrument's current memory.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.FrequencyTranslation
{
	public class TranslatedRangeViewModel : IDisposable, INotifyPropertyChanged
	{
		#region Members
		private FittingInstrument _leftFI;
		private FittingInstrument _rightFI;

		/// <summary>
		/// Every adjustment lookup goes through this, so a caller-supplied function changes which
		/// memory the slider reads.
		/// </summary>
		private Func<FittingInstrument, IMemory> getMemory;

		private Side _currentSide;

		private BinauralPositionMemoryAdjustmentViewModel _adjustments;

		/// <summary>
		/// Start values of a drag. NaN marks a side that was not tracked, and the end command skips
		/// such a side.
		/// </summary>
		double beginValueLeft = double.NaN;
		double beginValueRight = double.NaN;
		#endregion

		#region Constructors

		public TranslatedRangeViewModel(FittingInstrument leftFI, FittingInstrument rightFI, Side currentSide, Func<FittingInstrument, IMemory> getMemory = null)
		{
			_leftFI = leftFI;
			_rightFI = rightFI;
			CurrentSide = currentSide;

			this.getMemory = getMemory ?? ((fi) => {
				return fi.CurrentMemory;
			});

			SideHelper sideHelper = new SideHelper(CurrentSide);

			PositionAdjustmentViewModel leftVM = null;
			if (sideHelper.IsSideIncluded(Side.Left))
			{
				var adjustment = GetTranslatedRangeAdjustment(leftFI);
				if (adjustment != null)
				{
					leftVM = new PositionAdjustmentViewModel(leftFI, adjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.FrequencyTranslation_RangeSlider_PerformanceDescriptorToolTip));
				}
			}

			PositionAdjustmentViewModel rightVM = null;
			if (sideHelper.IsSideIncluded(Side.Right))
			{
				var adjustment = GetTranslatedRangeAdjustment(rightFI);
				if (adjustment != null)
				{
					rightVM = new PositionAdjustmentViewModel(rightFI, adjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.FrequencyTranslation_RangeSlider_PerformanceDescriptorToolTip));
				}
			}

			// CurrentSide is copied into the container so both use the same side selection.
			Adjustments = new BinauralPositionMemoryAdjustmentViewModel(leftVM, rightVM) { CurrentSide = CurrentSide };
		}
		#endregion

		#region Methods

		public void Dispose()
		{
			if (Adjustments != null)
			{
				// Setting Adjustments to null also raises a property change for Adjustments.
				Adjustments.AttemptDispose();
				Adjustments = null;
			}
		}

		#region Helper Methods

		private void OnPropertyChanged(string prop)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
		}

		/// <summary>
		/// Side-based lookup used by MaxPos. For Both it prefers the right instrument and falls
		/// back to the left; any other value gives null.
		/// </summary>
		IAdjustment GetTranslatedRangeAdjustment(Side side)
		{
			switch (side)
			{
			case Side.Left:
				return GetTranslatedRangeAdjustment(_leftFI);

			case Side.Right:
				return GetTranslatedRangeAdjustment(_rightFI);

			case Side.Both:
				var rightAdjustment = GetTranslatedRangeAdjustment(_rightFI);
				if (rightAdjustment != null)
					return rightAdjustment;
				else
					return GetTranslatedRangeAdjustment(_leftFI);

			default:
				return null;
			}
		}

		IAdjustment GetTranslatedRangeAdjustment(FittingInstrument fi)
		{
			// Needs an instrument, a non-null memory from getMemory and frequency-translation
			// support; if any is missing the side is treated as having no range adjustment.
			if ((fi != null) &&
				(getMemory(fi) != null) &&
				(FrequencyTranslationViewModel.InstrumentSupportsFT(fi)))
			{

				return getMemory(fi).Adjustments["FrequencyTranslationRange"];
			}
			else
			{
				return null;
			}
		}

		#endregion Helper Methods
		#endregion Methods

		#region Events

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion Events

		#region Properties

		public Side CurrentSide
		{
			get
			{
				return _currentSide;
			}
			set
			{
				_currentSide = value;
				OnPropertyChanged("CurrentSide");
			}
		}

		public int MaxPos
		{
			get
			{
				// For example, with Both selected and the right instrument lacking frequency
				// translation, the left range's MaxPosition is used; 0 when no side has the
				// adjustment.
				var adjustment = GetTranslatedRangeAdjustment(CurrentSide);
				if (adjustment != null)
				{
					return adjustment.MaxPosition;
				}
				else
				{
					return 0;
				}
			}
		}

		public int MinPos
		{
			// The range always starts at position 0.
			get { return 0; }
		}

		public BinauralPositionMemoryAdjustmentViewModel Adjustments
		{
			set
			{
				_adjustments = value;
				OnPropertyChanged("Adjustments");
			}
			get { return _adjustments; }
		}

		public PositionAdjustmentViewModel LeftAdjustment
		{
			// Passes through the container's slider view model, which is null for a side that was
			// excluded or has no adjustment.
			get { return Adjustments.LeftAdjustment; }
		}

		public PositionAdjustmentViewModel RightAdjustment
		{
			get { return Adjustments.RightAdjustment; }
		}
		#endregion

		#region Commands

		public ICommand LeftValueChanged
		{
			get
			{
				// A new command is created on every get; it ignores any parameter that isn't a
				// boxed double.
				return new DelegateCommand((obj) =>
				{
					if (obj is double value)
					{
						if (LeftAdjustment != null)
						{
							LeftAdjustment.Value = value;
						}
					}
				});
			}
		}

		public ICommand RightValueChanged
		{
			get
			{
				return new DelegateCommand((obj) =>
				{
					if (obj is double value)
					{
						if (RightAdjustment != null)
						{
							RightAdjustment.Value = value;
						}
					}
				});
			}
		}

		/// <summary>
		/// Command executed when the adjustment sequence begins.
		/// </summary>
		public ICommand AdjustmentSequenceBegins
		{
			get
			{
				return new DelegateCommand((obj) =>
				{
                    // Opens an undo transaction for the current side before any value moves;
                    // AdjustmentSequenceEnds has to follow to end or abort it.
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin("", CurrentSide);
                    SideHelper sh = new SideHelper(CurrentSide);

					// A start value is recorded only for an enabled slider on a side within
					// CurrentSide; any other side gets NaN and is ignored at the end.
					if ((LeftAdjustment != null) && LeftAdjustment.IsEnabled &&
						sh.IsSideIncluded(Side.Left))
					{
						beginValueLeft = LeftAdjustment.Value;
					}
					else
					{
						beginValueLeft = double.NaN;
					}

					if ((RightAdjustment != null) && RightAdjustment.IsEnabled &&
						sh.IsSideIncluded(Side.Right))
					{
						beginValueRight = RightAdjustment.Value;
					}
					else
					{
						beginValueRight = double.NaN;
					}
				});
			}
		}

		/// <summary>
		/// Command executed when the adjustment sequence (drag then release the slider)
		/// ends.
		/// </summary>
		public ICommand AdjustmentSequenceEnds
		{
			get
			{
				return new DelegateCommand((obj) =>
				{
					double changeLeft = 0;
					double changeRight = 0;
					SideHelper sh = new SideHelper(CurrentSide);
					SideHelper changedSides = new SideHelper(Side.None);

					// A side counts as changed only if it was tracked at begin and its value
					// differs; for example, begin 3 and end 5 give changeLeft 2.
					if ((LeftAdjustment != null) && LeftAdjustment.IsEnabled &&
						sh.IsSideIncluded(Side.Left) &&
						(!double.IsNaN(beginValueLeft)) &&
						LeftAdjustment.Value != beginValueLeft)
					{
						changedSides.Add(Side.Left);
						changeLeft = LeftAdjustment.Value - beginValueLeft;
					}

					if ((RightAdjustment != null) && RightAdjustment.IsEnabled &&
						sh.IsSideIncluded(Side.Right) &&
						(!double.IsNaN(beginValueRight)) &&
						RightAdjustment.Value != beginValueRight)
					{
						changedSides.Add(Side.Right);
						changeRight = RightAdjustment.Value - beginValueRight;
					}

					// Nothing moved, so the transaction opened at begin is discarded instead of
					// recorded.
					if (changedSides.Side == Side.None)
					{
						GlobalFittingData.Instance.UndoMgr.UndoTransactionAbort();
						return;
					}

					string undoDesc = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TT_CANCELBACK);
					bool btnPressedPos = false;
					bool btnPressedNeg = false;
					
					// TT_CANCELFWD is used only when every change goes up; any downward change,
					// including mixed moves such as left +1 and right -2, keeps TT_CANCELBACK.
					if (changeRight > 0 || changeLeft > 0)
						btnPressedPos = true;
					if (changeRight < 0 || changeLeft < 0)
						btnPressedNeg = true;

					if (btnPressedPos && !btnPressedNeg)
						undoDesc = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TT_CANCELFWD);
					var undoString = string.Format(CultureInfo.InvariantCulture, "{0} {1}", Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.FrequencyTranslation_RangeSlider_PerformanceDescriptorToolTip), undoDesc);
					// Closes the transaction with only the sides that changed, for example Left
					// alone when only the left slider moved.
					GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(changedSides.Side, undoString);   
				});
			}
		}

		#endregion Commands
	}
}
