using System;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.OrderSchema;

namespace Zenrovio.Inspire.Framework.MVC.Tests
{
    public class SideUtilTests
    {
        // Job: a fitting side is stored in the office system and read back as the same ear.
        [Theory]
        [InlineData(Side.Left, OfficeSystemSide.Left, HASelectionSide.Left)]
        [InlineData(Side.Right, OfficeSystemSide.Right, HASelectionSide.Right)]
        public void SideMapsToOfficeSystemAndBack(Side side, OfficeSystemSide officeSide, HASelectionSide selectionSide)
        {
            Assert.Equal(officeSide, side.GetOfficeSystemSide());
            Assert.Equal(side, side.GetOfficeSystemSide().GetAudiologySide());
            Assert.Equal(selectionSide, SideUtil.GetHASelectionSide(officeSide));
            Assert.NotEqual(side, SideUtil.GetOppositeSide(side));
            Assert.Equal(side, SideUtil.GetOppositeSide(SideUtil.GetOppositeSide(side)));
        }

        [Fact]
        public void SidesWithoutOneEarAreRejected()
        {
            Assert.Equal(OfficeSystemSide.Unknown, Side.Binaural.GetOfficeSystemSide());
            Assert.Throws<ArgumentException>(() => OfficeSystemSide.Unknown.GetAudiologySide());
            Assert.Throws<ArgumentException>(() => SideUtil.GetHASelectionSide(OfficeSystemSide.Unknown));
            Assert.Throws<ArgumentException>(() => SideUtil.GetOppositeSide(Side.Binaural));
        }
    }
}
