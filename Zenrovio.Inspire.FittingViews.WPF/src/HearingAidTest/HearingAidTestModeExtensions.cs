/*
 * Maps the three active HearingAidTestMode values onto the instrument TestMode of the same name.
 * Any other value, such as Default, Mixed or Unknown, throws ArgumentException.
 */
using Zenrovio.Hia.Audiology.Instrument;
using System;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidTest
{
    public static class HearingAidTestModeExtensions
    {
        public static TestMode ToTestMode(this HearingAidTestMode hearingAidTestMode)
        {
            switch (hearingAidTestMode)
            {
                case HearingAidTestMode.FullOnGain:
                    return TestMode.FullOnGain;
                case HearingAidTestMode.UserGain:
                    return TestMode.UserGain;
                case HearingAidTestMode.ReferenceTestGain:
                    return TestMode.ReferenceTestGain;
            }
            throw new ArgumentException("Unable to convert " + hearingAidTestMode + " to TestMode.");
        }
    }
}
