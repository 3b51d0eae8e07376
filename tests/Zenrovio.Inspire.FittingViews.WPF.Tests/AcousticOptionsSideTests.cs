using Xunit;
using Zenrovio.Inspire.FittingViews.WPF.AcousticOptions;

namespace Zenrovio.Inspire.FittingViews.WPF.Tests
{
    /// <summary>
    /// Acoustic options: a side whose lists were never built (no device here) turns the blank entry on and off again.
    /// </summary>
    public class AcousticOptionsSideTests
    {
        [Fact]
        public void ASideWithoutListsHidesTheBlankEntryAgain()
        {
            var side = new AcousticOptionsSideViewModel(null, null, false, false) { ShowEmptyOption = true };

            side.ShowEmptyOption = false;

            Assert.False(side.ShowEmptyOption);
        }
    }
}
