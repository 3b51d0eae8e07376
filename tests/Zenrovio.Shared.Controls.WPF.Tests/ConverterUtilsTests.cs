/*
 * Checks ConverterUtils.TryType, which finds a value of a given type either as the value itself or
 * inside an array of bound values, and which fills a pair from exactly two values.
 */
using System;
using Zenrovio.Shared.Controls.WPF;
using Xunit;

namespace Zenrovio.Shared.Controls.WPF.Tests
{
    public class ConverterUtilsTests
    {
        [Fact]
        public void TryTypeTakesTheValueOrTheFirstMatchInsideABoundArray()
        {
            Assert.True(ConverterUtils.TryType("a", out string direct));
            Assert.Equal("a", direct);

            // 1 and null are skipped; "b" is the first string, so "c" is never taken.
            Assert.True(ConverterUtils.TryType(new object[] { 1, null, "b", "c" }, out string inArray));
            Assert.Equal("b", inArray);

            Assert.False(ConverterUtils.TryType(new object[] { 1, null }, out string missing));
            Assert.Null(missing);
        }

        [Fact]
        public void TryTypePairNeedsExactlyTwoValuesFillingBothSlots()
        {
            // Order does not matter: "key" fills the string slot and true fills the bool slot.
            Assert.True(ConverterUtils.TryType(new object[] { "key", true }, out Tuple<bool, string> pair));
            Assert.Equal(Tuple.Create(true, "key"), pair);

            Assert.False(ConverterUtils.TryType(new object[] { "a", "b" }, out Tuple<bool, string> sameType));
            Assert.False(ConverterUtils.TryType(new object[] { true, "a", 3 }, out Tuple<bool, string> tooMany));
            Assert.Null(tooMany);
        }
    }
}
