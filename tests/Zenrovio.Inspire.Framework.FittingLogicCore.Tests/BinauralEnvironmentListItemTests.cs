using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Tests
{
    // EnvironmentManager's binaural list marks an environment that both ears hold as Binaural;
    // the item's text reads that case as Side.Both, the other version's name for the same value.
    public class BinauralEnvironmentListItemTests
    {
        [Fact]
        public void Environment_held_by_both_ears_shows_right_and_left_names()
        {
            // The steps of EnvironmentManager.CreateEnvironmentListItemsForBinaural: the right
            // ear's item, then the left ear's name added and the item marked Binaural.
            var item = new EnvironmentListItem(Side.None, Side.Right, "Quiet", null, null);
            item.SupportedSide = Side.Binaural;
            item.LeftText = "Noise";

            Assert.Equal("Quiet/Noise", item.ToString());
        }
    }
}
