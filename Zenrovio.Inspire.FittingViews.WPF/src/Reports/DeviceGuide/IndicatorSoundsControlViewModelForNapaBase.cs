/*
 * Decides which ear carries the volume control and counts how far the volume, tinnitus and balance
 * controls can move above or below their home position, for the device-guide indicator-sounds
 * table. The constructor fixes _bothSideSupportVolume and _volumeSide once; VolumeSide,
 * SideIconForVolume and the volume step counters then read those fields. Subclasses supply the
 * disclaimer and the indicator style position used to pick instruments, and build their rows from
 * the step counts.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
	public abstract class IndicatorSoundsControlViewModelForNapaBase : IndicatorSoundsControlViewModel
	{
		protected bool _supportCros;
		protected bool _bothSideSupportVolume;
		protected Side _volumeSide;

		public abstract override string Disclaimer { get; }
		protected abstract int DesiredVolumeControlIndicatorStylePosition { get; }

		public IndicatorSoundsControlViewModelForNapaBase(GenericPair<FittingInstrument> instruments, bool supportVolume,
			bool supportTinnitus, bool supportCros) : base(instruments, supportVolume, supportTinnitus)
		{
			_supportCros = supportCros;
			// This reads the abstract DesiredVolumeControlIndicatorStylePosition from the base
			// constructor, so an override runs before the derived constructor body and must not
			// depend on fields set there.
			SetVolumeSidePropertiesAndFields();
		}

		protected bool EitherSideSupportsNapaVCSwitching()
		{
			return _instruments.Either((instrument, Side) => instrument?.Instrument?.Definition
				?.SupportsAudiologyFeature(AudiologyFeature.VCSwitchingForNapa) ?? false);
		}

		public override bool HasDisclaimer => true;

		protected void SetVolumeSidePropertiesAndFields()
		{
			// True only when, on each side, at least one entry of _volumeIndicators has its
			// adjustment at position 1; a missing adjustment counts as not set.
			_bothSideSupportVolume = _instruments.Both(
				(inst, side) => _volumeIndicators.Any(
					indicator => inst.GetAdjustment(indicator)?.Position == 1
				));

			var position = DesiredVolumeControlIndicatorStylePosition;
			var volumeSide = Side.None;
			// When either side supports switching, only instruments whose
			// VolumeControlIndicatorStyle position equals the subclass's desired position are
			// considered; otherwise both are. Each qualifying side that has volume indicators
			// enabled is added, so the result can be none, one side or both.
			foreach (var instrument in EitherSideSupportsNapaVCSwitching()
				? _instruments.Enumerate().Where(inst =>
					inst.GetAdjustment("VolumeControlIndicatorStyle")?.Position == position)
				: _instruments.Enumerate())
			{
				if (DeviceHasVolumeIndicatorsEnabled(_instruments, instrument.Side))
				{
					volumeSide = volumeSide.AddSide(instrument.Side);
				}
			}

			_volumeSide = volumeSide;
		}

		public override Side VolumeSide => _volumeSide;

		public override Side SideIconForVolume
		{
			get
			{
				if (!_bothSideSupportVolume)
				{
					return Side.None;
				}

				return _volumeSide;
			}
		}

		protected int GetVolumeStepsAboveHome()
		{
			// With no volume side there are no steps. Otherwise the largest upward count across
			// the selected sides wins, e.g. 3 on the left and 5 on the right gives 5; a missing
			// instrument counts as 0.
			if (VolumeSide == Side.None || VolumeSide == default(Side))
			{
				return 0;
			}

			return VolumeSide.GetSingleSideIterator().Max(side =>
				_instruments.GetValue(side)?.Instrument?.VolumeControlManager.NumberOfUsableVCStepsUpward ?? 0);
		}

		protected int GetVolumeStepsBelowHome()
		{
			if (VolumeSide == Side.None || VolumeSide == default(Side))
			{
				return 0;
			}

			return VolumeSide.GetSingleSideIterator().Max(side =>
				_instruments.GetValue(side)?.Instrument?.VolumeControlManager.NumberOfUsableVCStepsDownward ?? 0);
		}

		protected int GetVolumeStepsBelowHomeForFixedRange()
		{
			// A missing adjustment makes the lifted sum null and yields 0; a limit at position 3
			// gives 4 steps.
			return _instruments.Enumerate().Max(instrument => instrument?.GetAdjustment("VolumeControlAttenuationLimit")?.Position + 1 ?? 0);
		}

		protected int GetTinnitusStepsAboveHome()
		{
			return _instruments.Enumerate().Max(instrument =>
				instrument?.GetAdjustment("TinnitusLevelControlReserveOutput")?.Position ?? 0);
		}

		protected int GetTinnitusStepsBelowHome()
		{
			return _instruments.Enumerate()
				.Max(instrument => instrument?.GetAdjustment("TinnitusLevelControlAttenuationLimit")?.Position + 1 ?? 0);
		}

		protected int GetBalanceStepsAboveHome()
		{
			// Only the first instrument of type CrosToRight supplies the balance adjustment; with
			// none, or with no BalanceControl adjustment, the count is 0.
			var balanceAdjustment = _instruments.Enumerate().FirstOrDefault(inst =>
				inst?.Instrument?.CrosBiCrosDeviceType == CrosBiCrosDeviceType.CrosToRight)?.GetAdjustment("BalanceControl");

			if (balanceAdjustment == null)
			{
				return 0;
			}

			// Example: MinEnabledPosition 6 and Position 2 give 4.
			return balanceAdjustment.MinEnabledPosition - balanceAdjustment.Position;
		}

		protected int GetBalanceStepsBelowHome()
		{
			var balanceAdjustment = _instruments.Enumerate().FirstOrDefault(inst =>
					inst?.Instrument?.CrosBiCrosDeviceType == CrosBiCrosDeviceType.CrosToRight)?.GetAdjustment("BalanceControl");

			if (balanceAdjustment == null)
			{
				return 0;
			}

			// Example: Position 2 and MaxEnabledPosition 0 give 2.
			return balanceAdjustment.Position - balanceAdjustment.MaxEnabledPosition;
		}
	}
}
