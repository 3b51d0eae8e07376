/*
 * Maps environment types and ear sides to report colours taken from the shared colour tables. Each
 * static method starts from a default colour and then overrides it in a switch. Any enum value
 * without a case therefore falls back to that default instead of throwing. The gradient and
 * back-colour lookups return the same first colour for each environment, and SpeechOnly uses the
 * Quiet palette in all three environment lookups.
 */
using System.Drawing;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.DataLogColors;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.Utils
{
    public sealed class ServiceUtils
    {
        /// <summary>
        /// Returns one of two gradient stops for an environment. A colorID of 1 selects the first
        /// stop, and every other value, including 0 or a negative, selects the second. For example,
        /// Quietest with colorID 2 gives QuietColor2, while an unlisted environment gives
        /// DefaultColor1 whatever colorID is.
        /// </summary>
        public static Color GetGradientColorByName(EnvironmentType head, int colorID)
        {
            Color color = FeaturesColors.DefaultColor1;
            switch (head)
            {
                case EnvironmentType.SpeechOnly:
                case EnvironmentType.Quiet:
                    if (colorID == 1)
                        color = FeaturesColors.NormalColor1;
                    else
                        color = FeaturesColors.NormalColor2;
                    break;
                case EnvironmentType.Quietest:
                    if (colorID == 1)
                        color = FeaturesColors.QuietColor1;
                    else
                        color = FeaturesColors.QuietColor2;
                    break;
                case EnvironmentType.TotalWindNoise:
                    if (colorID == 1)
                        color = FeaturesColors.WindColor1;
                    else
                        color = FeaturesColors.WindColor2;
                    break;
                case EnvironmentType.MachineNoise:
                    if (colorID == 1)
                        color = FeaturesColors.MechanicalColor1;
                    else
                        color = FeaturesColors.MechanicalColor2;
                    break;
                case EnvironmentType.Other:
                    if (colorID == 1)
                        color = FeaturesColors.OtherColor1;
                    else
                        color = FeaturesColors.OtherColor2;
                    break;
                case EnvironmentType.NoiseOnly:
                    if (colorID == 1)
                        color = FeaturesColors.NoiseOnlyColor1;
                    else
                        color = FeaturesColors.NoiseOnlyColor2;
                    break;
            }
            return color;
        }

        /// <summary>
        /// Gives a solid background equal to the first gradient stop of GetGradientColorByName for
        /// every listed environment, so a filled area and a gradient of the same environment start
        /// on the same colour.
        /// </summary>
        public static Color GetBackColorByName(EnvironmentType head)
        {
            Color color = FeaturesColors.DefaultColor1;
            switch (head)
            {
                case EnvironmentType.Quiet:
                case EnvironmentType.SpeechOnly:
                    color = FeaturesColors.NormalColor1;
                    break;
                case EnvironmentType.Quietest:
                    color = FeaturesColors.QuietColor1;
                    break;
                case EnvironmentType.TotalWindNoise:
                    color = FeaturesColors.WindColor1;
                    break;
                case EnvironmentType.MachineNoise:
                    color = FeaturesColors.MechanicalColor1;
                    break;
                case EnvironmentType.Other:
                    color = FeaturesColors.OtherColor1;
                    break;
                case EnvironmentType.NoiseOnly:
                    color = FeaturesColors.NoiseOnlyColor1;
                    break;
            }
            return color;
        }

        /// <summary>
        /// Picks the text colour that pairs with an environment's back colour. Each listed
        /// environment gets either black or white text, and an unlisted value keeps
        /// TextColors.DefaultText.
        /// </summary>
        public static Color GetForeColorByName(EnvironmentType head)
        {
            Color color = TextColors.DefaultText;
            switch (head)
            {
                case EnvironmentType.MachineNoise:
                case EnvironmentType.Quiet:
                case EnvironmentType.SpeechOnly:
                case EnvironmentType.Quietest:
                    color = TextColors.BlackText;
                    break;
                case EnvironmentType.NoiseOnly:
                case EnvironmentType.Other:
                case EnvironmentType.TotalWindNoise:
                    color = TextColors.WhiteText;
                    break;
            }
            return color;
        }

        /// <summary>
        /// Only Right and Left are mapped; any other Side value returns EarColors.DefaultEar.
        /// </summary>
        public static Color GetInstrumentColorByID(Side instrument)
        {
            Color color = EarColors.DefaultEar;
            switch (instrument)
            {
                case Side.Right:
                    color = EarColors.RightEar;
                    break;
                case Side.Left:
                    color = EarColors.LeftEar;
                    break;
                default:
                    break;
            }
            return color;
        }
    }
}
