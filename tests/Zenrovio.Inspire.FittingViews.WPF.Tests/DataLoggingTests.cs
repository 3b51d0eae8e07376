/*
 * Tests the view-model rows of the data logging screen. The rows hold a left and a right value,
 * and each row's CurrentSide decides which ears it shows. A formatter may mark an ear as having
 * logged too little, and that ear then shows the translated not-available text. Changing the side
 * raises PropertyChanged only for the per-ear properties whose state changes.
 */
using System.Collections.Generic;
using InspireStringEnums;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.Tests
{
    /// <summary>
    /// Data logging: each row of the logged statistics holds both ears' values; the screen's side shows one
    /// ear or both, and an ear that logged too little shows "not available".
    /// </summary>
    public class DataLoggingTests
    {
        [Fact]
        public void ARowShowsTheEarsOfTheCurrentSideAndNotAvailableWhereTooLittleWasLogged()
        {
            // 99.9 is the left value and 40 the right; the formatter's predicate accepts only
            // Left. Before any side is set, the row reports no measurement.
            var row = new DataLoggingMeasuredValueMapping("Usage", 99.9, 40, new PercentMeasurementFormatter(side => side == Side.Left));
            Assert.False(row.MeasurementExists);

            var changed = new List<string>();
            row.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            row.CurrentSide = Side.Binaural;

            Assert.True(row.LeftMeasurementExists && row.RightMeasurementExists);
            Assert.Contains(nameof(row.MeasurementExists), changed);
            // 99.9 shows as 99%, so the percent text is cut off and not rounded.
            Assert.Equal("99%", row.LeftFormattedMeasurement);
            Assert.Equal(UITranslator.GetString(InspireStringKeys.DataLogging_Stat_NotAvailable), row.RightFormattedMeasurement);

            changed.Clear();
            row.CurrentSide = Side.Right;
            Assert.False(row.LeftMeasurementExists);
            Assert.True(row.RightMeasurementExists);
            // Going from Binaural to Right raises exactly the two per-ear flags, in this order;
            // MeasurementExists is not raised again.
            Assert.Equal(new[] { nameof(row.LeftMeasurementExists), nameof(row.RightMeasurementExists) }, changed);
        }

        [Fact]
        public void AFallRowShowsAMeasurementThatOnlyTheRightEarLogged()
        {
            // Only the right ear's data reports a measurement, and that is enough for the row to
            // have one.
            var row = new FallEmergencyDataViewModel("Falls",
                new MeasurementExistsData(false, () => { }, () => false),
                new MeasurementExistsData(true, () => { }, () => true));

            Assert.True(row.MeasurementExists);
        }

        [Fact]
        public void AnEarHiddenByASideChangeAnnouncesItsValueAndText()
        {
            var row = new DataLoggingMeasuredObjectMapping<string>("Setting", "Omni", "Directional") { CurrentSide = Side.Binaural };
            var changed = new List<string>();
            row.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // Leaving Binaural for Right hides the left ear: its value turns null, and both the
            // value and its formatted text announce the change.
            row.CurrentSide = Side.Right;

            Assert.Null(row.LeftMeasurement);
            Assert.Contains(nameof(row.LeftMeasurement), changed);
            Assert.Contains(nameof(row.LeftFormattedMeasurement), changed);
        }
    }
}
