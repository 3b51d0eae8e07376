/*
 * Builds the frequency-translation gain controls for the left instrument, the right instrument or
 * both. The static CreateVM factory makes a per-side slider view model and a set of up/down button
 * view models, each using the FrequencyTranslationGain adjustment of the instrument's current
 * memory. It then hands both to the constructor. An excluded side, an instrument without frequency
 * translation, or a missing current memory leaves a null entry. The increment and decrement
 * commands pick the left, right or combined up/down adjustment by CurrentSide, and Dispose
 * releases the up/down set before the base class runs.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Globalization;
using System.Windows.Input;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.FrequencyTranslation
{
	public class FTGainAdjustmentViewModel : BinauralPositionMemoryAdjustmentViewModel
	{
		#region Members
		private UpDownBinauralAdjustmentViewModel _binauralUpDownAdjustmentViewModel;
		#endregion

		#region Constructors
		public FTGainAdjustmentViewModel(PositionAdjustmentViewModel leftVM, PositionAdjustmentViewModel rightVM, UpDownBinauralAdjustmentViewModel binauralUpDownAdjustmentViewModel, Side side)
		   : base(leftVM, rightVM)
		{
			CurrentSide = side;
			_binauralUpDownAdjustmentViewModel = binauralUpDownAdjustmentViewModel;
			FlipIncreaseDecreaseUndoText = true;
		}
		#endregion

		#region Static Factory Methods
		public static FTGainAdjustmentViewModel CreateVM(FittingInstrument leftFI, FittingInstrument rightFI, Side currentSide, IBinauralTransactionManager BinauralTransactionMgr)
		{
			SideHelper sideHelper = new SideHelper(currentSide);
			PositionAdjustmentViewModel leftSideVM = null;
			PositionAdjustmentViewModel rightSideVM = null;

			// Only sides included by currentSide get a slider; the other entry stays null.
			if (sideHelper.IsSideIncluded(Side.Left))
			{
				leftSideVM = CreateSideGainPositionVM(leftFI, UITranslator.GetString(InspireStringKeys.FrequencyTranslation_GainSlider_PerformanceDescriptorToolTip));
			}

			if (sideHelper.IsSideIncluded(Side.Right))
			{
				rightSideVM = CreateSideGainPositionVM(rightFI, UITranslator.GetString(InspireStringKeys.FrequencyTranslation_GainSlider_PerformanceDescriptorToolTip));
			}

			// Built separately from the sliders; it is null when no included side yields an
			// up/down view model.
			UpDownBinauralAdjustmentViewModel binauralUpDownVM = CreateBinauralGainUpDownVM(leftFI, rightFI, currentSide, BinauralTransactionMgr);
			return new FTGainAdjustmentViewModel(leftSideVM, rightSideVM, binauralUpDownVM, currentSide);
		}

		private static PositionAdjustmentViewModel CreateSideGainPositionVM(FittingInstrument fi, string tooltip)
		{
			// Instruments without frequency translation get no slider, and the null goes on to the
			// base constructor.
			if (!FrequencyTranslationViewModel.InstrumentSupportsFT(fi))
			{
				return null;
			}

			IMemory mem = fi.CurrentMemory;
			if (mem == null) return null;
			// Looked up by the same key that CreateUpDownVM uses, so the slider and the buttons
			// drive one adjustment.
			IPositionAdjustment gainAdjustment = mem.Adjustments["FrequencyTranslationGain"];

			return new FrequencyTranslationPositionAdjustmentViewModel(fi, gainAdjustment, tooltip);
		}

		private static UpDownBinauralAdjustmentViewModel CreateBinauralGainUpDownVM(FittingInstrument leftFI, FittingInstrument rightFI, Side currentSide, IBinauralTransactionManager BinauralTransactionMgr)
		{
			UpDownAdjustmentViewModel leftViewModel = null;
			UpDownAdjustmentViewModel rightViewModel = null;
			SideHelper sideHelper = new SideHelper(currentSide);

			if (sideHelper.IsSideIncluded(Side.Left))
			{
				leftViewModel = CreateUpDownVM(leftFI, string.Empty);
			}

			if (sideHelper.IsSideIncluded(Side.Right))
			{
				rightViewModel = CreateUpDownVM(rightFI, string.Empty);
			}

			// Returning null rather than an empty container makes IncrementCommand and
			// DecrementCommand return null at their first check.
			if ((rightViewModel == null) && (leftViewModel == null))
			{
				return null;
			}

			UpDownBinauralAdjustmentViewModel viewModel = new UpDownBinauralAdjustmentViewModel {
				LeftAdjustment = leftViewModel,
				RightAdjustment = rightViewModel
			};
			// The combined adjustment, which works through the binaural transaction manager, is
			// built only when both sides have an up/down view model; with one side it is not
			// assigned here.
			if ((rightViewModel != null) && (leftViewModel != null))
			{
				viewModel.BinauralAdjustment = new LeftRightCombinedUpDownAdjustmentViewModel(BinauralTransactionMgr, leftViewModel, rightViewModel);
			}

			return viewModel;
		}

		private static UpDownAdjustmentViewModel CreateUpDownVM(FittingInstrument fi, string tooltip)
		{
			if (!FrequencyTranslationViewModel.InstrumentSupportsFT(fi))
			{
				return null;
			}

			IMemory mem = fi.CurrentMemory;
			if (mem == null) return null;
			// The single gain adjustment is wrapped in a one-element array.
			return new UpDownAdjustmentViewModel(fi, tooltip, mem,
			   new IUpDownAdjustment[] { mem.Adjustments["FrequencyTranslationGain"] });
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// The binaural up down view model if it exists.
		/// </summary>
		public UpDownBinauralAdjustmentViewModel BinauralUpDownAdjustmentViewModel
		{
			get
			{
				return _binauralUpDownAdjustmentViewModel;
			}
		}

		/// <summary>
		/// Command to raise the value of the binaural up down adjustment.
		/// </summary>
		public ICommand IncrementCommand
		{
			get
			{
				if (BinauralUpDownAdjustmentViewModel == null)
				{
					return null;
				}

				// Used for any side other than Left or Right, such as both ears; a single side is
				// replaced by its own adjustment below.
				IUpDownAdjustmentViewModel adjustment = BinauralUpDownAdjustmentViewModel.BinauralAdjustment;
				switch (CurrentSide)
				{
					case Side.Right:
						adjustment = BinauralUpDownAdjustmentViewModel.RightAdjustment;
						break;
					case Side.Left:
						adjustment = BinauralUpDownAdjustmentViewModel.LeftAdjustment;
						break;
				}

				// Null when the chosen side has no up/down view model, for example Left selected
				// while the left instrument lacks frequency translation.
				if (adjustment == null)
				{
					return null;
				}

				// For example, with CurrentSide Right this returns the right adjustment's
				// increment command.
				return adjustment.IncrementCommand.BasicCommand;
			}
		}

		/// <summary>
		/// Command to lower the value of the binaural up down adjustment.
		/// </summary>
		public ICommand DecrementCommand
		{
			get
			{
				if (BinauralUpDownAdjustmentViewModel == null)
				{
					return null;
				}

				// Same side selection as IncrementCommand.
				IUpDownAdjustmentViewModel adjustment = BinauralUpDownAdjustmentViewModel.BinauralAdjustment;
				switch (CurrentSide)
				{
					case Side.Right:
						adjustment = BinauralUpDownAdjustmentViewModel.RightAdjustment;
						break;
					case Side.Left:
						adjustment = BinauralUpDownAdjustmentViewModel.LeftAdjustment;
						break;
				}

				if (adjustment == null)
				{
					return null;
				}

				return adjustment.DecrementCommand.BasicCommand;
			}
		}

		/// <summary>
		/// The tool tip text of the increment button.
		/// </summary>
		public string IncrementToolTipText
		{
			get
			{
				// The localized TT_CANCELFWD text and the gain descriptor, joined by a single
				// space.
				return string.Format(CultureInfo.InvariantCulture, "{0} {1}", UITranslator.GetString(InspireStringKeys.TT_CANCELFWD),
				   UITranslator.GetString(InspireStringKeys.FrequencyTranslation_GainSlider_PerformanceDescriptorToolTip));
			}
		}

		/// <summary>
		/// The tool tip text of the decrement button.
		/// </summary>
		public string DecrementToolTipText
		{
			get
			{
				// Same as the increment text, but it uses TT_CANCELBACK.
				return string.Format(CultureInfo.InvariantCulture, "{0} {1}", UITranslator.GetString(InspireStringKeys.TT_CANCELBACK),
				   UITranslator.GetString(InspireStringKeys.FrequencyTranslation_GainSlider_PerformanceDescriptorToolTip));
			}
		}
		#endregion

		#region Methods
		public override void Dispose()
		{
			// The field is set to null after release, so a second Dispose skips this block and
			// only calls the base class.
			if (_binauralUpDownAdjustmentViewModel != null)
			{
				_binauralUpDownAdjustmentViewModel.AttemptDispose();
				_binauralUpDownAdjustmentViewModel = null;
			}
			base.Dispose();
		}
		#endregion

		#region Nested Classes
		/// <summary>
		/// Gain slider view model whose tooltip shows the performance text for its current position
		/// and the instrument's side.
		/// </summary>
		public class FrequencyTranslationPositionAdjustmentViewModel : PositionAdjustmentViewModel
		{
			public FrequencyTranslationPositionAdjustmentViewModel(FittingInstrument fi, IPositionAdjustment adjustment, string toolTipText)
				: base(fi, adjustment, toolTipText)
			{
				// The side is taken from the instrument once, at construction.
				Side = fi.Side;
			}

			public Side Side { get; private set; }

			public override string ToolTipText
			{
				get
				{
					// The value is truncated to an int to pick the performance string. For
					// example, 2.7 gives position 2, followed by the side text.
					return string.Format(CultureInfo.CurrentCulture, "{0} {1}", GetPerformanceStringForPosition((int)Value), Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding.AdjustmentBindingUtilities.GetSideText(Side));
				}
			}

			protected override void OnAdjustmentPositionChangeAttempted()
			{
				base.OnAdjustmentPositionChangeAttempted();
				// The tooltip depends on Value, so it is re-announced after every attempted
				// position change.
				OnPropertyChanged("ToolTipText");
			}
		}

		#endregion
	}
}
