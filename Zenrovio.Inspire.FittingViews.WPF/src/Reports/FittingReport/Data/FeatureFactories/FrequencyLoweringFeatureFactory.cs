/*
 * Builds the frequency lowering section of the fitting report with two rows, strength and gain,
 * each holding one value per instrument memory. Both rows first pass every memory through
 * TryGetOverrideStringValue, which settles disabled memories, unavailable frequency lowering and
 * the off choice with "false" or "n/a". Only the remaining memories get a computed value: strength
 * from the side's translated-range position plus one, and gain from the FrequencyTranslationGain
 * adjustment. The single fitting instrument is placed in a left/right pair on its own side,
 * because the view models used here take both sides.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.FrequencyTranslation;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data.FeatureFactories
{
    /// <summary>
    /// FittingReportFeatureFactory creation of Frequency Lowering feature.
    /// </summary>
    public class FrequencyLoweringFeatureFactory : FittingReportFeatureFactory
    {
        /// <summary>
        /// Frequency translation view model.
        /// </summary>
        private readonly FrequencyTranslationViewModel frequencyTranslationViewModel;

        /// <summary>
        /// Fitting instrument.
        /// </summary>
        private readonly FittingInstrument fi;

        /// <summary>
        /// Initializes a new instance of the <see cref="FrequencyLoweringFeatureFactory"/> class.
        /// </summary>
        /// <param name="fi">Fitting instrument.</param>
        /// <param name="frequencyTranslationViewModel">Frequency translation view model.</param>
        public FrequencyLoweringFeatureFactory(FittingInstrument fi, FrequencyTranslationViewModel frequencyTranslationViewModel)
        {
            this.frequencyTranslationViewModel = frequencyTranslationViewModel;
            this.fi = fi;
        }

        /// <inheritdoc/>
        public override FittingReportFeature Create()
        {
            // Returns null when there is no fitting instrument, no audiology instrument, no
            // frequency translation support in its definition, or when the device is a hub.
            if (this.fi == null)
            {
                return null;
            }

            IAudiologyInstrument ai = this.fi.Instrument;
            if (ai == null ||
                !ai.Definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyTranslation) ||
                ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Hub)
            {
                return null;
            }

            // Only this instrument's side is filled in; the opposite side of the pair stays null.
            var fiPair = new GenericPair<FittingInstrument>(null, null);
            fiPair.SetValue(ai.Side, this.fi);

            List<StringValue> strengthValues = ai.Memories.Select(memory =>
            {
                // Disabled memories, unavailable lowering and the off choice return here with
                // their override value.
                if (TryGetOverrideStringValue(memory, fiPair, ai, out StringValue stringValue))
                {
                    return stringValue;
                }

                string value = NotAvailableStringValue;

                // The memory selector ignores its argument and always returns the current memory,
                // so the range view model reads this memory's settings.
                var translatedRangeViewModel = new TranslatedRangeViewModel(
                    fiPair.GetValue(Side.Left),
                    fiPair.GetValue(Side.Right),
                    ai.Side,
                    getMemoryfi => memory);

                PositionAdjustmentViewModel positionAdjustmentViewModel = translatedRangeViewModel.Adjustments.AdjustmentForSide(ai.Side);
                if (memory.Enabled)
                {
                    // The position is shown one higher; for example, position 0 is reported as
                    // "1", formatted with the current culture.
                    value = (positionAdjustmentViewModel.Value + 1).ToString(CultureInfo.CurrentCulture);
                }

                return new StringValue { Value = value };
            }).ToList();

            // Gain applies the same overrides, then reports the FrequencyTranslationGain
            // adjustment's PerformanceString when that adjustment is enabled, otherwise "n/a".
            List<StringValue> gainValues = ai.Memories.Select(memory =>
            {
                if (TryGetOverrideStringValue(memory, fiPair, ai, out StringValue stringValue))
                {
                    return stringValue;
                }

                IMemoryAdjustment gainAdjustment = memory.Adjustments["FrequencyTranslationGain"];

                string value = gainAdjustment.Enabled ? gainAdjustment.PerformanceString : NotAvailableStringValue;

                return new StringValue
                {
                    Value = value
                };
            }).ToList();

            // The strength row comes before the gain row, and both lists have one entry per
            // memory.
            List<FittingReportSubFeature> subFeatures = new List<FittingReportSubFeature>
            {
                new FittingReportSubFeature
                {
                    SubFeatureName = UITranslator.GetString(InspireStringKeys.ELStrengthShort),
                    SubFeatureType = FittingReportSubFeatureType.FrequencyLoweringStrength,
                    Values = strengthValues
                },
                new FittingReportSubFeature
                {
                    SubFeatureName = UITranslator.GetString(InspireStringKeys.Gain),
                    SubFeatureType = FittingReportSubFeatureType.FrequencyLoweringGain,
                    Values = gainValues
                },
            };

            return new FittingReportFeature
            {
                FeatureName = UITranslator.GetString(InspireStringKeys.FittingReportInfoReportTitle_FrequencyLoweringTable),
                SubFeatures = subFeatures
            };
        }

        /// <summary>
        /// Tries to get string value override.
        /// </summary>
        /// <param name="memory">Audiology memory.</param>
        /// <param name="fiPair">Pair of fitting instruments.</param>
        /// <param name="ai">Audiology instrument.</param>
        /// <param name="stringValue">Out parameter for string value.</param>
        /// <returns>
        /// Was string value override True or False.
        /// </returns>
        private bool TryGetOverrideStringValue(IMemory memory, GenericPair<FittingInstrument> fiPair, IAudiologyInstrument ai, out StringValue stringValue)
        {
            // Checks run in order and the first match wins. A disabled memory gives "false";
            // lowering not enabled for this instrument and memory, no enabled adjustment, or a
            // disabled one give "n/a"; choice index 0 gives "false".
            stringValue = null;
            if (!memory.Enabled)
            {
                stringValue = new StringValue { Value = FalseStringValue };
                return true;
            }

            if (!this.frequencyTranslationViewModel.IsEnabledForInstrument(this.fi, memory))
            {
                stringValue = new StringValue { Value = NotAvailableStringValue };
                return true;
            }

            if (!this.TryGetEnabledAdjustment(memory, fiPair, ai.Side, out IOptionAdjustmentViewModel enabledAdjustment))
            {
                stringValue = new StringValue { Value = NotAvailableStringValue };
                return true;
            }

            if (!enabledAdjustment.IsEnabled)
            {
                stringValue = new StringValue { Value = NotAvailableStringValue };
                return true;
            }

            // With Frequency lowering ENABLED setting, the first choice is disabled and is equal to an index of zero.
            if (enabledAdjustment.SelectedChoice.Index == 0)
            {
                stringValue = new StringValue { Value = FalseStringValue };
                return true;
            }

            // Reached only for an enabled memory with frequency lowering switched on at a choice
            // above index 0, so the caller computes the real value.
            return false;
        }

        /// <summary>
        /// Gets enabled adjustment view model.
        /// </summary>
        /// <param name="memory">Audiology memory.</param>
        /// <param name="fiPair">Fitting instruments pair.</param>
        /// <param name="side">Side.</param>
        /// <param name="enabledAdjustment">Out parameter for selected adjustment.</param>
        /// <returns>
        /// Were adjustments retrieved.
        /// </returns>
        private bool TryGetEnabledAdjustment(IMemory memory, GenericPair<FittingInstrument> fiPair, Side side, out IOptionAdjustmentViewModel enabledAdjustment)
        {
            // Reads the memory's FrequencyTranslationEnabled adjustment and wraps it in a proxy
            // for the pair and side. It then has the view model build a binaural composite from
            // that proxy and returns the option adjustment for the requested side.
            enabledAdjustment = null;

            IMemoryAdjustment enabledAdjustmentOfRecipient = memory.Adjustments["FrequencyTranslationEnabled"];
            if (enabledAdjustmentOfRecipient == null)
            {
                // With no enabled adjustment in the memory, the caller reports "n/a".
                return false;
            }

            var newProxy = new FrequencyTranslationViewModel.FrequencyTranslationEnabledProxyAdjustment(
                enabledAdjustmentOfRecipient,
                fiPair.GetValue(Side.Left),
                fiPair.GetValue(Side.Right),
                side);

            // The factory ignores the side it is given and always returns the same proxy.
            BinauralOptionAdjustmentCompositeViewModel compositeAdjustment = this.frequencyTranslationViewModel.RefreshFTEnabledAdjustment(currentSide => newProxy);

            if (compositeAdjustment == null)
            {
                return false;
            }

            enabledAdjustment = compositeAdjustment.AdjustmentForSide(side);
            // Returns true only when the composite has an adjustment for the requested side.
            return enabledAdjustment != null;
        }

        /// <summary>
        /// Gets FrequencyLoweringAdjustment.
        /// </summary>
        /// <param name="memory">Audiology memory.</param>
        /// <returns>
        /// Adjustment.
        /// </returns>
        private static IMemoryAdjustment GetFrequencyLoweringAdjustment(IMemory memory)
        {
            return memory.Adjustments["FrequencyTranslationEnabled"];
        }

        /// <summary>
        /// Gets a value indicating whether is frequency lowering feature available.
        /// </summary>
        /// <param name="memory">Audiology memory.</param>
        /// <returns>
        /// True or False.
        /// </returns>
        private static bool IsFrequencyLoweringAvailable(IMemory memory)
        {
            IMemoryAdjustment adjustment = GetFrequencyLoweringAdjustment(memory);
            return adjustment != null && adjustment.Enabled;
        }

        /// <summary>
        /// Gets a value indicating whether is frequency lowering enabled.
        /// </summary>
        /// <param name="memory">Audiology memory.</param>
        /// <returns>
        /// True or False.
        /// </returns>
        private static bool IsFrequencyLoweringEnabled(IMemory memory)
        {
            if (!IsFrequencyLoweringAvailable(memory))
            {
                return false;
            }

            var adjustment = GetFrequencyLoweringAdjustment(memory) as IPositionAdjustment;
            return adjustment.Position == 1;
        }
    }
}
