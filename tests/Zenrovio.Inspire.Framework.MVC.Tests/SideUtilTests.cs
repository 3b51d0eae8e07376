/*
 * Checks the conversions between the audiology Side, the office system side and the hearing aid
 * selection side, both for single ears and for values that name no one ear.
 */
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
        [Fact]
        public void SideMapsToOfficeSystemAndBack()
        {
            Assert.Equal(OfficeSystemSide.Left, Side.Left.GetOfficeSystemSide());
            Assert.Equal(Side.Left, Side.Left.GetOfficeSystemSide().GetAudiologySide());
            Assert.Equal(HASelectionSide.Left, SideUtil.GetHASelectionSide(OfficeSystemSide.Left));
            Assert.Equal(Side.Right, SideUtil.GetOppositeSide(Side.Left));
        }

        [Fact]
        public void SidesWithoutOneEarAreRejected()
        {
            // Binaural does not throw on the way out but becomes Unknown, and both conversions
            // from Unknown throw, so a binaural side cannot make the round trip.
            Assert.Equal(OfficeSystemSide.Unknown, Side.Binaural.GetOfficeSystemSide());
            Assert.Throws<ArgumentException>(() => OfficeSystemSide.Unknown.GetAudiologySide());
            Assert.Throws<ArgumentException>(() => SideUtil.GetHASelectionSide(OfficeSystemSide.Unknown));
            Assert.Throws<ArgumentException>(() => SideUtil.GetOppositeSide(Side.Binaural));
        }
    }
}
