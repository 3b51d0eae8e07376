/*
 * Builds the indicator sounds table for Napa devices using volume control indicator Scheme2, with
 * one row for each volume position the fitting reaches. Which rows exist depends on how many
 * volume steps lie above and below home. Each row shows five down to one tone patterns, from
 * maximum to minimum, and the list is built on first read and then cached. Volume-enabled marks
 * come from VC beep adjustments on VolumeSide and appear only when volume is supported and Scheme2
 * is active. Tinnitus and balance marks are switched off.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// IndicatorSoundsControlViewModelForNapaScheme2 is the presentation model for
    /// IndicatorSoundsControl used in DeviceGuide for Napa devices when
    /// VolumeControlIndicatorStyle is set to 1 (Scheme2)
    /// </summary>
    public class IndicatorSoundsControlViewModelForNapaScheme2 : IndicatorSoundsControlViewModelForNapaBase
    {
        /// <summary>
        /// Null until the first read of IndicatorSoundsItems builds the list; after that the same
        /// list is returned, so later changes to instruments or flags are not reflected.
        /// </summary>
        private IList<IndicatorSoundsItem> _indicatorSoundsItems = null;

        public IndicatorSoundsControlViewModelForNapaScheme2(
            GenericPair<FittingInstrument> instruments,
            bool supportVolume,
            bool supportTinnitus,
            bool supportCros)
            : base(instruments, supportVolume, supportTinnitus, supportCros)
        {
        }

        /// <summary>
        /// VolumeControlIndicatorStyle position handled by this subclass; 1 is Scheme2, as the
        /// class summary states.
        /// </summary>
        protected override int DesiredVolumeControlIndicatorStylePosition => 1;

        /// <inheritdoc />
        public override bool ShouldShowVolumeIndicatorEnabledState
        {
            // Unlike the base class, no Tesla check: only volume support and
            // EitherInstrumentSetToScheme2 decide whether volume rows are marked.
            get { return _supportVolume && EitherInstrumentSetToScheme2(); }
        }

        /// <inheritdoc />
        public override bool ShouldShowTinnitusIndicatorEnabledState
        {
            // Tinnitus rows are never marked here, and the rows built below leave
            // IsIndicatorEnabledForTinnitus at false.
            get { return false; }
        }

        /// <inheritdoc />
        public override bool ShouldShowBalanceIndicatorEnabledState
        {
            // Balance marks are off as well.
            get { return false; }
        }

        /// <inheritdoc />
        public override IEnumerable<IndicatorSoundsItem> IndicatorSoundsItems
        {
            get
            {
                // The list is built once, on first access.
                if (_indicatorSoundsItems == null)
                {
                    List<IndicatorSoundsItem> items = new List<IndicatorSoundsItem>();

                    // Step counts come from the base class and decide which optional rows are
                    // added. The home row is always added, so the list is never empty and First
                    // and Last below cannot throw.
                    var stepsAboveHome = GetVolumeStepsAboveHome();
                    var stepsBelowHome = GetVolumeStepsBelowHome();

                    // Example: 1 step above home and 2 below gives rows of 4, 3, 2 and 1 patterns.
                    // The 5-pattern row only appears with at least two steps above home.
                    if (stepsAboveHome >= 2)
                    {
                        // Each volume mark short-circuits on
                        // ShouldShowVolumeIndicatorEnabledState, so the adjustment is only read
                        // for Scheme2 fittings, and only on VolumeSide.
                        var indicatorSoundsItem = new IndicatorSoundsItem
                        {
                            IndicatorTemplateNames = Enumerable.Repeat(GetIndicatorTemplateName(), 5),
                            IndicatorDescription = string.Format(CultureInfo.CurrentCulture, DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.deviceguide_napa_indicatorsoundscontrolviewmodel_indicatorfdescriptionformatstring), 5),
                            IsIndicatorEnabledForVolume = ShouldShowVolumeIndicatorEnabledState && EitherInstrumentHasAdjustmentSetToPosition("VCMaxBeepTonesEnabled", 1, VolumeSide)
                        };
                        items.Add(indicatorSoundsItem);
                    }

                    if (stepsAboveHome >= 1)
                    {
                        var indicatorSoundsItem = new IndicatorSoundsItem
                        {
                            IndicatorTemplateNames = Enumerable.Repeat(GetIndicatorTemplateName(), 4),
                            IndicatorDescription = string.Format(CultureInfo.CurrentCulture, DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.deviceguide_napa_indicatorsoundscontrolviewmodel_indicatorfdescriptionformatstring), 4),
                            IsIndicatorEnabledForVolume = ShouldShowVolumeIndicatorEnabledState && EitherInstrumentHasAdjustmentSetToPosition("VCIncreaseBeepTonesEnabled", 1, VolumeSide)
                        };
                        items.Add(indicatorSoundsItem);
                    }

                    // The home row is kept in a local because its position label is set after the
                    // list is complete.
                    var homeIndicatorSoundsItem = new IndicatorSoundsItem
                    {
                        IndicatorTemplateNames = Enumerable.Repeat(GetIndicatorTemplateName(), 3),
                        IndicatorDescription = string.Format(CultureInfo.CurrentCulture, DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.deviceguide_napa_indicatorsoundscontrolviewmodel_indicatorfdescriptionformatstring), 3),
                        IsIndicatorEnabledForVolume = ShouldShowVolumeIndicatorEnabledState && EitherInstrumentHasAdjustmentSetToPosition("VolumeControlBeepTonesEnabled", 1, VolumeSide)
                    };
                    items.Add(homeIndicatorSoundsItem);

                    // Below home mirrors above: one step adds the 2-pattern row, two or more also
                    // add the 1-pattern row.
                    if (stepsBelowHome >= 1)
                    {
                        var indicatorSoundsItem = new IndicatorSoundsItem
                        {
                            IndicatorTemplateNames = Enumerable.Repeat(GetIndicatorTemplateName(), 2),
                            IndicatorDescription = string.Format(CultureInfo.CurrentCulture, DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.deviceguide_napa_indicatorsoundscontrolviewmodel_indicatorfdescriptionformatstring), 2),
                            IsIndicatorEnabledForVolume = ShouldShowVolumeIndicatorEnabledState && EitherInstrumentHasAdjustmentSetToPosition("VCDecreaseBeepTonesEnabled", 1, VolumeSide)
                        };
                        items.Add(indicatorSoundsItem);
                    }

                    // The minimum row uses its own single-tone description string instead of the
                    // numeric format string.
                    if (stepsBelowHome >= 2)
                    {
                        var indicatorSoundsItem = new IndicatorSoundsItem
                        {
                            IndicatorTemplateNames = Enumerable.Repeat(GetIndicatorTemplateName(), 1),
                            IndicatorDescription = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.deviceguide_napa_indicatorsoundscontrolviewmodel_indicatordescriptionone),
                            IsIndicatorEnabledForVolume = ShouldShowVolumeIndicatorEnabledState && EitherInstrumentHasAdjustmentSetToPosition("VCMinBeepTonesEnabled", 1, VolumeSide)
                        };
                        items.Add(indicatorSoundsItem);
                    }

                    // The limit suffix goes on whichever rows end up first and last, which are the
                    // range ends for this fitting. With no steps on either side, home is both
                    // first and last and gets the suffix twice.
                    items.First().IndicatorDescription += DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.deviceguide_indicatorsoundscontrolviewmodel_indicatordescriptionsuffix);
                    items.Last().IndicatorDescription += DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.deviceguide_indicatorsoundscontrolviewmodel_indicatordescriptionsuffix);

                    // The first row is labelled maximum and the last minimum, even when they are
                    // not the 5- or 1-pattern rows.
                    items.First().PositionDescription = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.deviceguide_indicatorsoundscontrolviewmodel_maximum);
                    items.Last().PositionDescription = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.deviceguide_indicatorsoundscontrolviewmodel_minimum);
                    // Set after the limit labels so that home keeps its start/home label when it
                    // is also the first or last row. Example: with zero steps above home, home is
                    // first, gets the maximum label, and is then relabelled.
                    homeIndicatorSoundsItem.PositionDescription = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.deviceguide_indicatorsoundscontrolviewmodel_starthome);

                    _indicatorSoundsItems = items;
                }

                return _indicatorSoundsItems;
            }
        }

        /// <summary>
        /// Does either side of the device support Napa-style VC switching and have Napa VolumeControlIndicatorStyle set to Scheme2?
        /// </summary>
        /// <returns>returns true if first instrument is a Napa instrument and has Napa-style VC switching with Scheme2, or the second instrument is and has it</returns>
        protected bool EitherInstrumentSetToScheme2()
        {
            // Needs Napa VC switching on some side, checked in the base class. It also needs an
            // instrument whose VolumeControlIndicatorStyle adjustment is at position 1. A missing
            // adjustment gives null, which does not equal 1 and so counts as not set.
            return EitherSideSupportsNapaVCSwitching() && _instruments.Either((instrument, _) => ((IPositionAdjustment)instrument.GetAdjustment("VolumeControlIndicatorStyle"))?.Position == 1);
        }

        /// <summary>
        /// Replaces the base class's Tesla click disclaimer with the Napa indicator disclaimer
        /// text.
        /// </summary>
        public override string Disclaimer
        {
            get { return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.deviceguide_napa_indicatorsoundscontrolviewmodel_indicatordisclaimer); }
        }
    }
}
