/*
 * Checks GenericPair, which holds one value per ear: queries that skip empty sides, writes and
 * reads through Side, conversion of both values, and which Side values it accepts.
 */
using System;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Audiology.Tests
{
    public class GenericPairTests
    {
        [Fact]
        public void APairAnswersPerSideAndSkipsEmptySides()
        {
            var pair = new GenericPair<string>("left aid", null);

            // A null right side counts as empty, so only Left is non-default and Enumerate yields
            // just the left value.
            Assert.Equal(Side.Left, pair.NonDefaultSide);
            Assert.Equal(new[] { "left aid" }, pair.Enumerate());
            Assert.True(pair.Either((aid, side) => aid != null));
            Assert.False(pair.Both((aid, side) => aid != null));

            // Setting Binaural writes both sides, so a predicate that holds on each side gives
            // Binaural from GetTrueSide.
            pair.SetValue(Side.Binaural, "aid");
            Assert.Equal(Side.Binaural, pair.GetTrueSide((aid, side) => aid == "aid"));
            Assert.Equal(Side.Right, pair.ViewFrom(Side.Right).NonDefaultSide);
            // "aid" has three characters, so both converted sides hold 3.
            Assert.Equal(new[] { 3, 3 }, pair.Convert(aid => aid.Length).Enumerate());
        }

        [Fact]
        public void OnlyLeftAndRightHoldAValue()
        {
            var pair = new GenericPair<int>(1, 2);

            // Reading Binaural throws even though writing it works, as shown above. None cannot be
            // written.
            Assert.Throws<ArgumentOutOfRangeException>(() => pair.GetValue(Side.Binaural));
            Assert.Throws<ArgumentOutOfRangeException>(() => pair.SetValue(Side.None, 3));
            // A bool pair of false and false counts as empty on both sides, because false is the
            // default value of bool.
            Assert.Equal(Side.None, new GenericPair<bool>(false, false).NonDefaultSide);
        }
    }
}
