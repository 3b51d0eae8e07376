/*
 * Shared helper for feature factories that turn a comfort-class view model into report cell values
 * for one side. Each adjustment's cell text becomes one value. An ear-to-ear value is appended as
 * a final column only when the class supports it. Derived factories wrap these value lists into
 * sub-features.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data.FeatureFactories
{
    public abstract class ComfortClassFeatureFactoryBase : FittingReportFeatureFactory
    {
        /// <summary>
        /// Returns one value per adjustment, in the class's order, then one trailing ear-to-ear
        /// value. For example, three adjustments with ear-to-ear support give four values, and
        /// without that support give three.
        /// </summary>
        protected static List<StringValue> GetSubFeatureValuesForComfortClass(ComfortClassViewModel comfortClass, Side side, bool showEarToEarValueEvenIfDisabled = false)
        {
            var values = comfortClass.ComfortClassAdjustments.Select(
                adj => GetStringValueForComfortClassAdjustment(adj, side)).ToList();

            if (comfortClass.IsEarToEarSupported)
            {
                // The value stays NotAvailableStringValue when the side has no ear-to-ear
                // adjustment, or when it is disabled and the override flag is false; otherwise it
                // is the true or false text, taken from IsSelected.
                var earToEarValue = NotAvailableStringValue;
                var earToEarAdjustment = comfortClass.EarToEarAdjustment.GetAdjustment(side);
                if (earToEarAdjustment != null && (earToEarAdjustment.IsEnabled || showEarToEarValueEvenIfDisabled))
                {
                    earToEarValue = FalseStringValue;
                    if (earToEarAdjustment.IsSelected)
                        earToEarValue = TrueStringValue;
                }

                values.Add(new StringValue
                {
                    Value = earToEarValue
                });
            }

            return values;
        }

        private static StringValue GetStringValueForComfortClassAdjustment(ComfortClassAdjustmentViewModel adjustmentViewModel, Side side)
        {
            return new StringValue
            {
                Value = adjustmentViewModel.CellViewModel.GetText(side)
            };
        }
    }
}
