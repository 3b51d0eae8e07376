/*
 * Builds the rows of the indicator-sounds table for the first volume indicator scheme, from the
 * maximum level at the top down to the minimum. A five-entry availability matrix is derived from
 * the base class's step counts and the support flags. Each row is emitted only if some control is
 * available at that level. Within a row, each control's enabled flag also needs its Should-show
 * property and the matching device adjustment at position 1. The list is built on first read and
 * cached for the life of the object, so later changes to the instruments are not reflected.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
	/// <summary>
	/// Selects instruments whose VolumeControlIndicatorStyle is at position 0 when volume side is
	/// computed, and shows volume state only when that scheme applies.
	/// </summary>
	public class IndicatorSoundsControlViewModelForNapaScheme1 : IndicatorSoundsControlViewModelForNapaBase
	{
		private readonly bool _supportsAccessoryVolume;
		/// <summary>
		/// Null until IndicatorSoundsItems is first read; it then holds the finished list for every
		/// later read.
		/// </summary>
		private IList<IndicatorSoundsItem> _indicatorSoundsItems;

		public IndicatorSoundsControlViewModelForNapaScheme1(GenericPair<FittingInstrument> instruments,
			bool supportVolume, bool supportTinnitus, bool supportCros, bool supportsAccessoryVolume) : base(instruments,
			supportVolume, supportTinnitus, supportCros)
		{
			_supportsAccessoryVolume = supportsAccessoryVolume;
		}

		/// <summary>
		/// Read by the base constructor before _supportsAccessoryVolume is assigned, which is
		/// harmless because this override returns a constant.
		/// </summary>
		protected override int DesiredVolumeControlIndicatorStylePosition => 0;

		/// <summary>
		/// EitherInstrumentSetToScheme1 returns true for devices without switching support, so
		/// those show volume state whenever volume is supported.
		/// </summary>
		public override bool ShouldShowVolumeIndicatorEnabledState => _supportVolume && EitherInstrumentSetToScheme1();

		public override bool ShouldShowTinnitusIndicatorEnabledState => _supportTinnitus;

		public override bool ShouldShowBalanceIndicatorEnabledState => _supportCros;

		public override bool ShouldShowAccessoryVolumeIndicatorEnabledState => _supportsAccessoryVolume;

		public override IEnumerable<IndicatorSoundsItem> IndicatorSoundsItems
		{
			get
			{
				// Building once means the matrix, the translator lookups and the adjustment checks
				// run only on the first read.
				if (_indicatorSoundsItems == null)
				{
					var indicatorSoundsItems = new List<IndicatorSoundsItem>();
					// Keys run 5 (maximum) down to 1 (minimum), with 3 as home; rows are added in
					// that order, so the list reads top to bottom.
					var indicatorAvailabilityMatrix = GetIndicatorAvailabilityMatrix();

					// Maximum row: available when any control has at least one step above home, or
					// when accessory volume is supported at all.
					if (indicatorAvailabilityMatrix[5].AnyIndicatorAvailable)
					{
						// Five tones are shown, and the count 5 is formatted into the translated
						// text to match.
						var MaxVolume = new IndicatorSoundsItem
						{
							PositionDescription = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideMaxVolumeLocationPartIndicatorSounds),
							IndicatorTemplateNames = Enumerable.Repeat(GetIndicatorTemplateName(), 5),
							IndicatorDescription = String.Format(CultureInfo.CurrentCulture, DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.nDeviceGuideMaxVolumePartIndicatorSoundsBlockText), 5),
							IsIndicatorEnabledForVolume =
								indicatorAvailabilityMatrix[5].VolumeAvailable
								&& ShouldShowVolumeIndicatorEnabledState
								&& EitherInstrumentHasAdjustmentSetToPosition("VCMaxBeepTonesEnabled", 1, VolumeSide),
							IsIndicatorEnabledForTinnitus =
								indicatorAvailabilityMatrix[5].TinnitusAvailable
								&& ShouldShowTinnitusIndicatorEnabledState
								&& EitherInstrumentHasAdjustmentSetToPosition("TinnitusMaxIndicatorTonesEnabled", 1),
							IsIndicatorEnabledForBalance =
								indicatorAvailabilityMatrix[5].BalanceAvailable
								&& ShouldShowBalanceIndicatorEnabledState
								&& EitherInstrumentHasAdjustmentSetToPosition("BalanceMaxIndicatorTonesEnabled", 1),
							DoesIndicatorExistForAccessoryVolume = ShouldShowAccessoryVolumeIndicatorEnabledState,
							IsIndicatorEnabledForAccessoryVolume =
								indicatorAvailabilityMatrix[5].AccessoryVolumeAvailable
								&& ShouldShowAccessoryVolumeIndicatorEnabledState
								&& EitherInstrumentHasAdjustmentSetToPosition("AccessoryVolumeMaxIndicatorEnabled", 1)
						};

						indicatorSoundsItems.Add(MaxVolume);
					}

					// One-step-up row: needs at least two steps above home for volume, tinnitus or
					// balance, so with exactly one step only the maximum row appears for that
					// control.
					if (indicatorAvailabilityMatrix[4].AnyIndicatorAvailable)
					{
						// Devices with switching support report upward clicks under a separate
						// increase adjustment; other devices use one intermediate adjustment for
						// both directions.
						var useAccountForVolumeControl = EitherSideSupportsNapaVCSwitching() ? "VCIncreaseBeepTonesEnabled" : "VCIntermediateBeepTonesEnabled";
						var OneStepUp = new IndicatorSoundsItem
						{
							PositionDescription = null,
							IndicatorTemplateNames = ClickIndicatorTemplateNameEnumerable,
							IndicatorDescription = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideClickIndicatorSoundsBlockText),
							IndicatorDescriptionTemplateNameOverride = ClickTextStyleName,
							IsIndicatorEnabledForVolume =
								indicatorAvailabilityMatrix[4].VolumeAvailable
								&& ShouldShowVolumeIndicatorEnabledState
								&& EitherInstrumentHasAdjustmentSetToPosition(useAccountForVolumeControl, 1, VolumeSide),
							IsIndicatorEnabledForTinnitus =
								indicatorAvailabilityMatrix[4].TinnitusAvailable
								&& ShouldShowTinnitusIndicatorEnabledState
								&& EitherInstrumentHasAdjustmentSetToPosition("TinnitusStepIndicatorTonesEnabled", 1),
							IsIndicatorEnabledForBalance =
								indicatorAvailabilityMatrix[4].BalanceAvailable
								&& ShouldShowBalanceIndicatorEnabledState
								&& EitherInstrumentHasAdjustmentSetToPosition("BalanceStepIndicatorTonesEnabled", 1),
							DoesIndicatorExistForAccessoryVolume = ShouldShowAccessoryVolumeIndicatorEnabledState,
							IsIndicatorEnabledForAccessoryVolume =
								indicatorAvailabilityMatrix[4].AccessoryVolumeAvailable
								&& ShouldShowAccessoryVolumeIndicatorEnabledState
								&& EitherInstrumentHasAdjustmentSetToPosition("AccessoryVolumeStepIndicatorEnabled", 1)
						};

						indicatorSoundsItems.Add(OneStepUp);
					}

					// Home row: availability depends only on the support flags, never on step
					// counts, and accessory volume is never marked as existing here.
					if (indicatorAvailabilityMatrix[3].AnyIndicatorAvailable)
					{
						// Reuses the maximum-volume text with a count of 3 so the description
						// matches the three tones shown.
						var HomeLevel = new IndicatorSoundsItem
						{
							PositionDescription = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideHomeLocationPartIndicatorSounds),
							IndicatorTemplateNames = Enumerable.Repeat(GetIndicatorTemplateName(), 3),
							IndicatorDescription = string.Format(CultureInfo.CurrentCulture, DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.nDeviceGuideMaxVolumePartIndicatorSoundsBlockText), 3),
							IsIndicatorEnabledForVolume =
								indicatorAvailabilityMatrix[3].VolumeAvailable 
								&& ShouldShowVolumeIndicatorEnabledState
								&& EitherInstrumentHasAdjustmentSetToPosition("VolumeControlBeepTonesEnabled", 1, VolumeSide),
							IsIndicatorEnabledForTinnitus =
								indicatorAvailabilityMatrix[3].TinnitusAvailable
								&& ShouldShowTinnitusIndicatorEnabledState
								&& EitherInstrumentHasAdjustmentSetToPosition("TinnitusHomeIndicatorTonesEnabled", 1),
							IsIndicatorEnabledForBalance =
								indicatorAvailabilityMatrix[3].BalanceAvailable
								&& ShouldShowBalanceIndicatorEnabledState
								&& EitherInstrumentHasAdjustmentSetToPosition("BalanceHomeIndicatorTonesEnabled", 1),
							DoesIndicatorExistForAccessoryVolume = false,
							IsIndicatorEnabledForAccessoryVolume =
								indicatorAvailabilityMatrix[3].AccessoryVolumeAvailable
								&& ShouldShowAccessoryVolumeIndicatorEnabledState
						};

						indicatorSoundsItems.Add(HomeLevel);
					}

					if (indicatorAvailabilityMatrix[2].AnyIndicatorAvailable)
					{
						// When accessory volume is the only control available at this level, the
						// step-down row is left out entirely.
						if (!indicatorAvailabilityMatrix[2].IsAccessoryVolumeOnlyAvailableIndicator)
						{
							// Same choice as the step-up row, but with the decrease adjustment for
							// devices that support switching.
							var useAccountForVolumeControl = EitherSideSupportsNapaVCSwitching() ? "VCDecreaseBeepTonesEnabled" : "VCIntermediateBeepTonesEnabled";
							var OneStepDown = new IndicatorSoundsItem
							{
								PositionDescription = null,
								IndicatorTemplateNames = ClickIndicatorTemplateNameEnumerable,
								IndicatorDescription = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideClickIndicatorSoundsBlockText),
								IndicatorDescriptionTemplateNameOverride = ClickTextStyleName,
								IsIndicatorEnabledForVolume =
									indicatorAvailabilityMatrix[2].VolumeAvailable
									&& ShouldShowVolumeIndicatorEnabledState
									&& EitherInstrumentHasAdjustmentSetToPosition(useAccountForVolumeControl, 1, VolumeSide),
								IsIndicatorEnabledForTinnitus =
									indicatorAvailabilityMatrix[2].TinnitusAvailable
									&& ShouldShowTinnitusIndicatorEnabledState
									&& EitherInstrumentHasAdjustmentSetToPosition("TinnitusStepIndicatorTonesEnabled", 1),
								IsIndicatorEnabledForBalance =
									indicatorAvailabilityMatrix[2].BalanceAvailable 
									&& ShouldShowBalanceIndicatorEnabledState 
									&& EitherInstrumentHasAdjustmentSetToPosition("BalanceStepIndicatorTonesEnabled", 1),
								DoesIndicatorExistForAccessoryVolume = ShouldShowAccessoryVolumeIndicatorEnabledState,
								IsIndicatorEnabledForAccessoryVolume =
									indicatorAvailabilityMatrix[2].AccessoryVolumeAvailable
									&& ShouldShowAccessoryVolumeIndicatorEnabledState
									&& EitherInstrumentHasAdjustmentSetToPosition("AccessoryVolumeStepIndicatorEnabled", 1),
							};
							indicatorSoundsItems.Add(OneStepDown);
						}
					}

					// Minimum row: available when any control has at least one step below home, or
					// when accessory volume is supported; it shows one long tone rather than a
					// repeated template.
					if (indicatorAvailabilityMatrix[1].AnyIndicatorAvailable)
					{
						var MinVolume = new IndicatorSoundsItem
						{
							PositionDescription = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideMinVolumeLocationPartIndicatorSounds),
							IndicatorTemplateNames = Enumerable.Repeat("longToneTemplate", 1),
							IndicatorDescription = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideMinVolumePartIndicatorSoundsBlockText),
							IsIndicatorEnabledForVolume =
								indicatorAvailabilityMatrix[1].VolumeAvailable
								&& ShouldShowVolumeIndicatorEnabledState
								&& EitherInstrumentHasAdjustmentSetToPosition("VCMinBeepTonesEnabled", 1, VolumeSide),
							IsIndicatorEnabledForTinnitus =
								indicatorAvailabilityMatrix[1].TinnitusAvailable
								&& ShouldShowTinnitusIndicatorEnabledState
								&& EitherInstrumentHasAdjustmentSetToPosition("TinnitusMinIndicatorTonesEnabled", 1),
							IsIndicatorEnabledForBalance =
								indicatorAvailabilityMatrix[1].BalanceAvailable
								&& ShouldShowBalanceIndicatorEnabledState
								&& EitherInstrumentHasAdjustmentSetToPosition("BalanceMinIndicatorTonesEnabled", 1),
							DoesIndicatorExistForAccessoryVolume = ShouldShowAccessoryVolumeIndicatorEnabledState,
							IsIndicatorEnabledForAccessoryVolume =
								indicatorAvailabilityMatrix[1].AccessoryVolumeAvailable
								&& ShouldShowAccessoryVolumeIndicatorEnabledState
								&& EitherInstrumentHasAdjustmentSetToPosition("AccessoryVolumeMinIndicatorEnabled", 1)
						};
						indicatorSoundsItems.Add(MinVolume);
					}

					_indicatorSoundsItems = indicatorSoundsItems;
				}

				return _indicatorSoundsItems;
			}
		}

		/// <summary>
		/// Without switching support, every device is treated as using scheme 1; otherwise at least
		/// one instrument must have its indicator style at position 0, the same value
		/// DesiredVolumeControlIndicatorStylePosition returns.
		/// </summary>
		protected bool EitherInstrumentSetToScheme1()
		{
			if (!EitherSideSupportsNapaVCSwitching())
			{
				return true;
			}

			return _instruments.Either((instrument, side) => instrument.GetAdjustment("VolumeControlIndicatorStyle")?.Position == 0);
		}

		public override string Disclaimer => DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideIndicatorSoundsNapaDisclaimer);

		/// <summary>
		/// Step counts are read once per call, and all five entries are built from these same
		/// values.
		/// </summary>
		private IDictionary<int, IndicatatorAvailability> GetIndicatorAvailabilityMatrix()
		{
			var availabilityMatrix = new Dictionary<int, IndicatatorAvailability>();
			var volumeStepsAboveHome = GetVolumeStepsAboveHome();
			var volumeStepsBelowHome = GetVolumeStepsBelowHome();
			var tinnitusStepsAboveHome = GetTinnitusStepsAboveHome();
			var tinnitusStepsBelowHome = GetTinnitusStepsBelowHome();
			var balanceStepsAboveHome = GetBalanceStepsAboveHome();
			var balanceStepsBelowHome = GetBalanceStepsBelowHome();
			// Accessory volume is available on every level except home, whatever the step counts.
			IndicatatorAvailability row1 = new IndicatatorAvailability()
			{
				VolumeAvailable = _supportVolume && (volumeStepsAboveHome >= 1),
				TinnitusAvailable = _supportTinnitus && (tinnitusStepsAboveHome >= 1),
				BalanceAvailable = _supportCros && (balanceStepsAboveHome >= 1),
				AccessoryVolumeAvailable = _supportsAccessoryVolume
			};

			IndicatatorAvailability row2 = new IndicatatorAvailability()
			{
				VolumeAvailable = _supportVolume && (volumeStepsAboveHome >= 2),
				TinnitusAvailable = _supportTinnitus && (tinnitusStepsAboveHome >= 2),
				BalanceAvailable = _supportCros && (balanceStepsAboveHome >= 2),
				AccessoryVolumeAvailable = _supportsAccessoryVolume
			};

			// Home entry, built positionally from the support flags alone with accessory volume
			// off.
			IndicatatorAvailability row3 = new IndicatatorAvailability(_supportVolume, _supportTinnitus, _supportCros, false);

			// Entries for one step below home need two steps downward, mirroring the two entries
			// above home.
			IndicatatorAvailability row4 = new IndicatatorAvailability()
			{
				VolumeAvailable = _supportVolume && (volumeStepsBelowHome >= 2),
				TinnitusAvailable = _supportTinnitus && (tinnitusStepsBelowHome >= 2),
				BalanceAvailable = _supportCros && (balanceStepsBelowHome >= 2),
				AccessoryVolumeAvailable = _supportsAccessoryVolume
			};

			IndicatatorAvailability row5 = new IndicatatorAvailability()
			{
				VolumeAvailable = _supportVolume && (volumeStepsBelowHome >= 1),
				TinnitusAvailable = _supportTinnitus && (tinnitusStepsBelowHome >= 1),
				BalanceAvailable = _supportCros && (balanceStepsBelowHome >= 1),
				AccessoryVolumeAvailable = _supportsAccessoryVolume
			};

			// Variable names count from the top, while keys count from the bottom, so row1 is
			// stored under key 5 and row5 under key 1.
			availabilityMatrix.Add(5, row1);
			availabilityMatrix.Add(4, row2);
			availabilityMatrix.Add(3, row3);
			availabilityMatrix.Add(2, row4);
			availabilityMatrix.Add(1, row5);

			return availabilityMatrix;
		}

		/// <summary>
		/// Availability of each control at one level of the table; a default instance has every
		/// flag false.
		/// </summary>
		internal struct IndicatatorAvailability
		{
			public bool VolumeAvailable;
			public bool TinnitusAvailable;
			public bool BalanceAvailable;
			public bool AccessoryVolumeAvailable;

			public IndicatatorAvailability(bool vcAvailable, bool tinnitusAvailable, bool balanceAvailable, bool accessoryVolumeAvailable)
			{
				VolumeAvailable = vcAvailable;
				TinnitusAvailable = tinnitusAvailable;
				BalanceAvailable = balanceAvailable;
				AccessoryVolumeAvailable = accessoryVolumeAvailable;
			}

			/// <summary>
			/// Decides whether the level's row is emitted at all.
			/// </summary>
			public bool AnyIndicatorAvailable => VolumeAvailable || TinnitusAvailable || BalanceAvailable || AccessoryVolumeAvailable;

			/// <summary>
			/// True only when accessory volume is the sole available control at this level; it is
			/// used to drop the step-down row.
			/// </summary>
			public bool IsAccessoryVolumeOnlyAvailableIndicator => AccessoryVolumeAvailable && !VolumeAvailable && !TinnitusAvailable && !BalanceAvailable;
		}
	}
}
