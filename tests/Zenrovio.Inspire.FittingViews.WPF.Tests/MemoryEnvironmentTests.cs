using System.Collections.Generic;
using Xunit;
using Zenrovio.Inspire.FittingViews.WPF.UpperGraphs;

namespace Zenrovio.Inspire.FittingViews.WPF.Tests
{
    /// <summary>
    /// The memory environment popup: a Normal Offset entry shows the name of the child picked last.
    /// </summary>
    public class MemoryEnvironmentTests
    {
        [Fact]
        public void ANormalOffsetEntryShowsTheChildPickedLast()
        {
            var voiced = new EnvAdjustmentViewModel { Name = "Voiced Only" };
            var music = new EnvAdjustmentViewModel { Name = "Music" };
            var entry = new EnvAdjustmentViewModel { Name = "Normal Offset", Children = new List<EnvAdjustmentViewModel> { voiced, music } };

            voiced.IsChecked = true;
            Assert.Equal("Voiced Only", entry.Name);

            music.IsChecked = true;
            Assert.Equal("Music", entry.Name);
            Assert.False(voiced.IsChecked);
        }
    }
}
