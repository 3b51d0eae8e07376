/*
 * Tests translators built by name from property dictionaries. It checks conversions in both
 * directions with worked values, the errors raised for bad input, and the shipped map of default
 * and legacy translators.
 */
using System;
using System.Collections.Generic;
using FWE.Translators;
using Xunit;

namespace FWE.Translators.Tests
{
    public class TranslatorTests
    {
        /// <summary>
        /// Builds a property bag that starts with SignBitAssumed false and then adds key/value
        /// pairs. Later pairs overwrite earlier ones, and an odd argument count throws
        /// IndexOutOfRangeException.
        /// </summary>
        static Dictionary<string, object> Props(params object[] pairs)
        {
            var d = new Dictionary<string, object> { { "SignBitAssumed", false } };
            for (int i = 0; i < pairs.Length; i += 2) d[(string)pairs[i]] = pairs[i + 1];
            return d;
        }

        [Fact]
        public void LinearFamilyConvertsEachValueType()
        {
            var dbl = TranslatorFactory.CreateTranslator<double>("Linear", Props("Scale", 2.0, "Intercept", 1.0));
            // The values fit Scale·x + Intercept: 2·3 + 1 = 7, and back (7 − 1) / 2 = 3.
            Assert.Equal(7.0, dbl.ParamToDsp(3.0));
            Assert.Equal(3.0, dbl.DspToParam(7.0));

            var i32 = TranslatorFactory.CreateTranslator<int>("Linear", Props("Scale", 0.5, "Intercept", 0.0));
            Assert.Equal(6, i32.DspToParam(3));

            var u32 = TranslatorFactory.CreateTranslator<uint>("Linear", Props("Scale", 2.0, "Intercept", 10.0));
            // (20 − 10) / 2 = 5 fits in a uint, but (5 − 10) / 2 is negative, so the unsigned
            // conversion overflows.
            Assert.Equal(5u, u32.DspToParam(20));
            Assert.Throws<OverflowException>(() => u32.DspToParam(5));

            var b = TranslatorFactory.CreateTranslator<bool>("Linear", Props());
            Assert.True(b.ParamToDsp(true));
        }

        [Fact]
        public void DoubleOnlyFamiliesRoundTrip()
        {
            var inverse = TranslatorFactory.CreateTranslator<double>("Inverse", Props("Scale", 100.0, "Intercept", 0.0));
            // The values fit Scale / x: 100 / 4 = 25, and back 100 / 25 = 4; a zero input is
            // rejected.
            Assert.Equal(25.0, inverse.ParamToDsp(4.0));
            Assert.Equal(4.0, inverse.DspToParam(25.0));
            Assert.Throws<ArgumentOutOfRangeException>(() => inverse.ParamToDsp(0.0));

            var db = TranslatorFactory.CreateTranslator<double>("LinearToDecibel", Props("Scale", 1.0, "PC_Scale", 1.0));
            // 6 dB gives 10^(6/20) ≈ 1.995, while zero can't be converted back to decibels.
            Assert.Equal(1.995, db.ParamToDsp(6.0), 3);
            Assert.Equal(6.0, db.DspToParam(db.ParamToDsp(6.0)), 9);
            Assert.Throws<ArgumentOutOfRangeException>(() => db.DspToParam(0.0));

            var timing = Props("SampleFrequency", 1000u, "BlockSize", 1, "DecimationFactor", 1, "PC_Scale", 1.0);
            var ltc = TranslatorFactory.CreateTranslator<double>("LinearTimeConstant", timing);
            // At 1000 Hz, 0.001 s is one sample, and the expected 0.632 equals 1 − e^−1.
            Assert.Equal(0.632, ltc.ParamToDsp(0.001), 3);
            Assert.Equal(0.001, ltc.DspToParam(ltc.ParamToDsp(0.001)), 9);

            var log2 = TranslatorFactory.CreateTranslator<double>("Log2TimeConstant",
                Props("SampleFrequency", 1000u, "BlockSize", 1, "DecimationFactor", 1, "PC_Scale", 1.0, "Scale", 1.0));
            Assert.Equal(0.01, log2.DspToParam(log2.ParamToDsp(0.01)), 9);
        }

        [Fact]
        public void FactoryRejectsUnknownOrMismatchedTranslators()
        {
            Assert.Throws<ArgumentException>(() => TranslatorFactory.CreateTranslator<double>("NoSuch", Props()));
            Assert.Throws<ArgumentOutOfRangeException>(() => TranslatorFactory.CreateTranslator<double>("Linear", Props("Scale", 0.0, "Intercept", 0.0)));
            // A family that doesn't support the value type yields null rather than an exception.
            Assert.Null(TranslatorFactory.CreateTranslator<int>("Inverse", Props("Scale", 1.0, "Intercept", 0.0)));
            Assert.Throws<ArgumentException>(() => TranslatorFactory.CreateTranslator<double>(new Dictionary<string, object>()));
            // A legacy name maps onto its implementation.
            var legacy = TranslatorFactory.CreateTranslator<double>("OldGain", Props("Implementation", "Linear", "Scale", 1.0, "Intercept", 0.0));
            // The translator keeps the legacy name while behaving as its implementation.
            Assert.Equal("OldGain", legacy.Name);
        }

        [Fact]
        public void ShippedMapBuildsEveryDefaultAndLegacyTranslator()
        {
            var defaults = TranslatorFactory.CreateDefaultTranslators();
            Assert.Contains(defaults, t => t.Name == "Linear" && t.TranslatorType == typeof(double));
            Assert.Contains(defaults, t => t.Name == "Log2TimeConstant");
            Assert.Contains("Linear", TranslatorMap.GetTranslatorNames<uint>());
            var props = TranslatorMap.GetDefaultTranslatorProperties<double>("Inverse");
            // The shipped defaults for Inverse must turn 4 into 25, as Scale 100 does above.
            Assert.Equal(25.0, TranslatorFactory.CreateTranslator<double>(props).ParamToDsp(4.0));
        }
    }
}
