/*
 * Supplies the progress-bar view model for one side's logged user volume. Step size, reserve-gain
 * choices and attenuation choices come from a shared VolumeControlViewModel, and range limits come
 * from the instrument's VolumeControlManager. The constructor activates the shared view model and
 * Deactivate clears that flag. On a data-log refresh, RefreshAdditionalData turns the logged
 * volume control position into averageVolumeStep, which AverageStep returns, and re-derives
 * CurrentVolumeControlType. For analog controls, the programmed and maximum settings come from the
 * instrument's gain adjustment rather than from the reserve steps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
	public class UserVolumeData : ProgressBarViewModel<IOptionAdjustmentChoice>
	{
		protected readonly VolumeControlViewModel volumeControlViewModel;
		protected int averageVolumeStep;
		private DataLogVolumeControlType _CurrentVolumeControlType;

		public UserVolumeData(FittingInstrument fittingInstrument, VolumeControlViewModel volumeControlViewModel) : base(fittingInstrument)
		{
			this.volumeControlViewModel = volumeControlViewModel;

			Activate();
		}

		public void Activate()
		{
			volumeControlViewModel.IsActive = true;
		}

		/// <summary>
		/// Fine Tuning Screen's Volume Control and Data Logging Usage Data share the underlying Binaural VolumeControlViewModel.  Both screens are updated if one changes
		/// To allow Volume control data to remain when exiting Fine Tuning Screen, we should not deactivate the view model during Dispose.
		/// </summary>
		public void Deactivate()
		{
			volumeControlViewModel.IsActive = false;
		}

		/// <summary>
		/// The step size is the taper of this side's selected VC step-size choice, truncated to an
		/// int. It falls back to 1 when the composite or the side's adjustment is missing.
		/// </summary>
		protected override int StepSize
		{
			get
			{
				BinauralOptionAdjustmentCompositeViewModel compositeStep = volumeControlViewModel.VCStepSizeAdjustment;

				if (compositeStep == null)
				{
					return 1;
				}

				IOptionAdjustmentViewModel viewModel = compositeStep.AdjustmentForSide(Side);

				return viewModel == null ? 1 : ((int)viewModel.SelectedChoice.Taper);
			}
		}

		/// <summary>
		/// The upper bound adds the usable upward VC steps to the programmed setting, so programmed
		/// 8 with 4 upward steps gives 12.
		/// </summary>
		public override int SelectionRangeMaximum
		{
			get
			{
				return ProgrammedSetting + FittingInstrument.Instrument.VolumeControlManager.NumberOfUsableVCStepsUpward;
			}
		}
		/// <summary>
		/// The lower bound is clamped at 0, so programmed 2 with 5 downward steps gives max(0, -3)
		/// = 0.
		/// </summary>
		public override int SelectionRangeMinimum
		{
			get
			{
				return Math.Max(0, ProgrammedSetting - FittingInstrument.Instrument.VolumeControlManager.NumberOfUsableVCStepsDownward);
			}
		}

		/// <summary>
		/// Returns this side's reserve-gain choices, or an empty sequence when the composite or
		/// side adjustment is absent, so callers never receive null.
		/// </summary>
		protected override IEnumerable<IOptionAdjustmentChoice> GetReserveSteps()
		{
			BinauralOptionAdjustmentCompositeViewModel compositeStep = volumeControlViewModel.ReserveGainAdjustment;
			if (compositeStep == null)
			{
				return Enumerable.Empty<IOptionAdjustmentChoice>();
			}

			IOptionAdjustmentViewModel viewModel = compositeStep.AdjustmentForSide(Side);

			return viewModel == null ? Enumerable.Empty<IOptionAdjustmentChoice>() : viewModel.AvailableChoices;
		}

		protected override IEnumerable<IOptionAdjustmentChoice> GetAttenuationSteps()
		{
			IAudiologyInstrument instrument = FittingInstrument.Instrument;
			if (instrument == null)
			{
				return Enumerable.Empty<IOptionAdjustmentChoice>();
			}

			// Instruments with a sequential analog volume control get generated attenuation
			// choices that cover up to 20 in StepSize increments, instead of the attenuation-limit
			// adjustment's choices.
			if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AnalogVolumeControlSequential))
			{
				List<FakeAttenuationAdjustmentChoice> choices = new List<FakeAttenuationAdjustmentChoice>();
				int numberOfFakeChoices = 20 / StepSize; // intentionally integer division for truncation

				for (int index = 1; index <= numberOfFakeChoices; index++)
				{
					// Tapers step downward from -StepSize. StepSize 3 gives 20/3 = 6 choices with
					// tapers -3, -6, ..., -18 at indices 0 to 5.
					int fakeAttenuation = 0 - (index * StepSize);
					choices.Add(new FakeAttenuationAdjustmentChoice(index - 1, fakeAttenuation));
				}
				return choices;
			}

			BinauralOptionAdjustmentCompositeViewModel compositeStep = volumeControlViewModel.AttenuationLimitAdjustment;
			if (compositeStep == null)
			{
				return Enumerable.Empty<IOptionAdjustmentChoice>();
			}

			IOptionAdjustmentViewModel viewModel = compositeStep.AdjustmentForSide(Side);

			// A disabled attenuation-limit adjustment is treated like a missing one and yields no
			// steps.
			return viewModel == null || !viewModel.IsEnabled ? Enumerable.Empty<IOptionAdjustmentChoice>() : viewModel.AvailableChoices;
		}

		protected override void RefreshAdditionalData(IDataLogMemoryV1 dataLogMemory, IList<IOptionAdjustmentChoice> adjustments)
		{
			IsTooltipApplicable = true;
			// Half the step size, floored at 1 so the division below never divides by zero.
			// StepSize 4 gives 2, and StepSize 1 gives 0, which becomes 1.
			int realStepSize = Math.Max(StepSize / 2, 1);
			int rawStepForDivide = dataLogMemory.VolumeControlPosition / realStepSize;
			// An invalid logged position turns the tooltip off and stores -1 as the average step.
			if (!dataLogMemory.IsVolumeControlPositionValid)
			{
				IsTooltipApplicable = false;
				averageVolumeStep = -1;
			}
			else if (dataLogMemory.VolumeControlPosition > -1)
			{
				// A non-negative position counts down from the top of the range. Position 6 with
				// realStepSize 2 gives a raw value of 3, and with a maximum of 12 the average step
				// is 9.
				averageVolumeStep = SelectionRangeMaximum - rawStepForDivide;
			}
			else
			{
				// Remaining negative positions are passed through unchanged.
				averageVolumeStep = dataLogMemory.VolumeControlPosition;
			}

			// The volume control type is re-derived on every refresh, so the mapping's
			// LeftMeasurementExists and RightMeasurementExists read the current type.
			RefreshCurrentVolumeControlType();
		}

		/// <summary>
		/// The order of the checks matters. A disabled control or a physical type of None gives
		/// None before the analog rotary flag is consulted; only then does that flag choose Analog
		/// over Digital.
		/// </summary>
		protected virtual void RefreshCurrentVolumeControlType()
		{
			if (!FittingInstrument.Instrument.VolumeControlManager.IsAnyVolumeControlEnabled)
			{
				CurrentVolumeControlType = DataLogVolumeControlType.None;
			}
			else if (FittingInstrument.Instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.None)
			{
				CurrentVolumeControlType = DataLogVolumeControlType.None;
			}
			else if (FittingInstrument.Instrument.UserControlManager.IsAnalogRotaryVolumeControlEnabled)
			{
				CurrentVolumeControlType = DataLogVolumeControlType.Analog;
			}
			else
			{
				CurrentVolumeControlType = DataLogVolumeControlType.Digital;
			}
		}

		protected override int GetProgrammedSettingFromReserveGainSteps(IEnumerable<IOptionAdjustmentChoice> reserveSteps)
		{
			// The type is refreshed first, so the analog branch reflects the instrument's present
			// state rather than the state at the last data-log refresh.
			RefreshCurrentVolumeControlType();
			if (CurrentVolumeControlType != DataLogVolumeControlType.Analog)
			{
				return base.GetProgrammedSettingFromReserveGainSteps(reserveSteps);
			}

			IAdjustment adjustment = GetAnalogGainAdjustment();
			if (adjustment == null)
			{
				return 0;
			}

			// The analog setting counts down from the top of the gain taper. With 16 taper entries
			// the maximum is 15, and gain position 5 gives a programmed setting of 10. A missing
			// gain adjustment yields 0.
			return GetMaximumSettingFromReserveGainSteps(reserveSteps) - adjustment.Position;
		}

		/// <summary>
		/// Non-analog types defer to the base reserve-step calculation. The analog branch returns
		/// the gain taper's last index, or 0 when there is no gain adjustment.
		/// </summary>
		protected override int GetMaximumSettingFromReserveGainSteps(IEnumerable<IOptionAdjustmentChoice> reserveSteps)
		{
			RefreshCurrentVolumeControlType();
			if (CurrentVolumeControlType != DataLogVolumeControlType.Analog)
			{
				return base.GetMaximumSettingFromReserveGainSteps(reserveSteps);
			}

			IAdjustment adjustment = GetAnalogGainAdjustment();
			if (adjustment == null)
			{
				return 0;
			}

			return adjustment.Taper.Count - 1; // due to zero indexing
		}

		protected IAdjustment GetAnalogGainAdjustment()
		{
			return FittingInstrument.Instrument.VolumeControlManager.GainAdjustment;
		}

		/// <summary>
		/// Returns the value computed in RefreshAdditionalData, where -1 marks an invalid logged
		/// position.
		/// </summary>
		public override int AverageStep
		{
			get
			{
				return averageVolumeStep;
			}
		}

		/// <summary>
		/// Looks up the gain taper entry at a position and rounds it to an int with
		/// Convert.ToInt32. A missing adjustment or a negative position, such as -1, returns 0.
		/// </summary>
		public int GetTaperValueFromPosition(int position)
		{
			IAdjustment adjustment = GetVolumeAdjustment();
			if (adjustment != null && position > -1)
			{
				return Convert.ToInt32(adjustment.Taper[position]);
			}

			return 0;
		}

		private IAdjustment GetVolumeAdjustment()
		{
			return FittingInstrument.Instrument.VolumeControlManager.GainAdjustment;
		}

		/// <summary>
		/// The setter raises property-changed through SetProperty; the mapping's Exists overrides
		/// read this value.
		/// </summary>
		public DataLogVolumeControlType CurrentVolumeControlType
		{
			get { return _CurrentVolumeControlType; }
			set { SetProperty(ref _CurrentVolumeControlType, value, () => CurrentVolumeControlType); }
		}
	}
}
