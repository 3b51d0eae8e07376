using System.Collections.Generic;
using System.Windows.Media;

namespace Zenrovio.Shared.Controls.WPF
{
    public static class ColorUtils
    {
        /// <summary>
        /// Goes through HSLColor so that only saturation becomes zero while lightness and alpha
        /// stay the same, which gives a grey of matching brightness.
        /// </summary>
        public static SolidColorBrush RemoveSaturation(SolidColorBrush colorBrush)
        {
            HSLColor color = (HSLColor)System.Drawing.Color.FromArgb(colorBrush.Color.A, colorBrush.Color.R, colorBrush.Color.G, colorBrush.Color.B);
            color.Saturation = 0.0;

            System.Drawing.Color convertedColor = (System.Drawing.Color)color;
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb(convertedColor.A, convertedColor.R, convertedColor.G, convertedColor.B));
        }

        /// <summary>
        /// Returns numberOfIncrements opaque brushes, and the starting alpha is dropped. The first
        /// brush is the starting colour, and pure white is never reached. Zero or a negative count
        /// gives an empty list.
        /// </summary>
        public static IEnumerable<System.Windows.Media.SolidColorBrush> GetColorIncrementsTowardWhite(System.Windows.Media.Color startingColor, int numberOfIncrements)
        {
            var newColors = new List<SolidColorBrush>();

            for (int k = 0; k < numberOfIncrements; k++)
            {
                var newColor = new System.Windows.Media.Color();
                newColor.A = 255;
                newColor.R = GetByteIncrementTowardWhite(startingColor.R, numberOfIncrements, k);
                newColor.G = GetByteIncrementTowardWhite(startingColor.G, numberOfIncrements, k);
                newColor.B = GetByteIncrementTowardWhite(startingColor.B, numberOfIncrements, k);
                newColors.Add(new SolidColorBrush(newColor));
            }

            return newColors;
        }

        /// <summary>
        /// Calculates a value that is the starting value incremented toward 255, the specified number of
        /// times. The values are equally spaced between 255 and the original value.
        /// </summary>
        /// <param name="value">Starting value to work from</param>
        /// <param name="numberOfIncrements">Number of loops to increment</param>
        /// <param name="index">Index should be from 0 to (numberOfIncrements-1)</param>
        private static byte GetByteIncrementTowardWhite(byte value, int numberOfIncrements, int index)
        {
            // The step is (255 - value) / count, multiplied by the index. For example, with a
            // value of 55, 4 increments and an index of 2, the result is 55 + 50 * 2 = 155.
            return (byte)System.Math.Min(255, System.Math.Round(value + ((255 - value) / (double)numberOfIncrements) * index));
        }
    }
}
