using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.FittingSummary;

namespace Zenrovio.Inspire.FittingViews.WPF.Tests
{
    /// <summary>
    /// Fitting summary: a row for an ear without the adjustment shows an empty value and ignores the
    /// combo box writing a value back.
    /// </summary>
    public class FittingSummaryAdjustmentTests
    {
        [Fact]
        public void ARowWithoutAnAdjustmentIgnoresASelection()
        {
            var row = new MonauralAdjustmentViewModel(Side.Left, null) { AdjustmentName = "PowerOn" };

            row.SelectedValue = "On";

            Assert.Equal(string.Empty, row.SelectedValue);
        }
    }
}
