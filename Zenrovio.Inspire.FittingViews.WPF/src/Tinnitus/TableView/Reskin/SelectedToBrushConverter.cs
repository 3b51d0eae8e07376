/*
 * Picks a cell background brush from a binding's selected, enabled and optional hover-only flags,
 * in the priority disabled, hover-only, selected, normal. Each of the four brushes can be scaled
 * by its own modifier before it is returned; with the default NaN modifiers the configured brush
 * instance comes back as is. Malformed input yields a new transparent brush instead of an
 * exception.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    /// <summary>
    /// Here we're converting selected state (a bool) to whatever the configured
    /// selected / highlighted color is set to (and a transparent brush on invalid input).
    /// </summary>
    public class SelectedToBrushConverter  : IMultiValueConverter
    {
        public Brush SelectedBrush { get; set; } 

        public Brush HoverSelectedOnlyBrush { get; set; } 

        public Brush NormalBrush { get; set; }

        public Brush DisabledBrush { get; set; }

        public double SelectedBrush_Modifier { get; set; }

        public double HoverSelectedOnlyBrush_Modifier { get; set; }

        public double NormalBrush_Modifier { get; set; }

        public double DisabledBrush_Modifier { get; set; }

        public SelectedToBrushConverter()
        {
            SelectedBrush = new SolidColorBrush(Color.FromArgb(0x60, 0x40, 0x40, 0x80));
            HoverSelectedOnlyBrush = new SolidColorBrush(Color.FromArgb(0x38, 0x40, 0x40, 0x80));
            NormalBrush = new SolidColorBrush(Color.FromArgb(0x18, 0x40, 0x40, 0x80));
            DisabledBrush = new SolidColorBrush(Color.FromArgb(0xff, 0xc0, 0xc0, 0xc0));

            // NaN makes ModifyBrush return the brush unchanged; setting one of these from XAML
            // darkens or lightens only that state's brush.
            NormalBrush_Modifier = DisabledBrush_Modifier = HoverSelectedOnlyBrush_Modifier = SelectedBrush_Modifier = double.NaN;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The catch below also covers a null array or fewer than two values, whose indexing
            // throws, so a binding with too few sources falls back to transparent.
            try
            {
                if (!(values[0] is Boolean) || !(values[1] is Boolean))
                {
                    return new SolidColorBrush(Colors.Transparent);
                }

                bool isSelected = (bool)values[0];
                bool isEnabled = (bool)values[1];
                bool? isOnlyHoverSelected = null;
                // The hover-only flag is read only when exactly three values are bound; with two,
                // or with four or more, it stays null and plays no part.
                if (values.GetLength(0) == 3)
                {
                    if (!(values[2] is Boolean))
                    {
                        return new SolidColorBrush(Colors.Transparent);
                    }

                    isOnlyHoverSelected = (bool)values[2];
                }

                // Disabled overrides every other state, and hover-only overrides selected.
                if (!isEnabled)
                {
                    return ModifyBrush(DisabledBrush, DisabledBrush_Modifier);
                }

                if (isOnlyHoverSelected.HasValue && isOnlyHoverSelected == true)
                {
                    return ModifyBrush(HoverSelectedOnlyBrush, HoverSelectedOnlyBrush_Modifier);
                }

                if (isSelected)
                {
                    return ModifyBrush(SelectedBrush, SelectedBrush_Modifier);
                }

                return ModifyBrush(NormalBrush, NormalBrush_Modifier);
            }
            catch
            {
                return new SolidColorBrush(Colors.Transparent);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Multiplies each RGB channel by the modifier, clamps to 0..255 and truncates to a byte,
        /// keeping alpha; for example R=64 with modifier 1.5 gives 96, and with 5.0 gives 320,
        /// clamped to 255. Brushes other than SolidColorBrush pass through unchanged.
        /// </summary>
        private Brush ModifyBrush(Brush brush, double modifier)
        {
            if (!(brush is SolidColorBrush) || Double.IsNaN(modifier))
            {
                return brush;
            }

            var colorBrush = (SolidColorBrush)brush;
            var newRed = (byte)Math.Max(0.0d, Math.Min(255.0d, ((double)colorBrush.Color.R) * modifier));
            var newGreen = (byte)Math.Max(0.0d, Math.Min(255.0d, ((double)colorBrush.Color.G) * modifier));
            var newBlue = (byte)Math.Max(0.0d, Math.Min(255.0d, ((double)colorBrush.Color.B) * modifier));
            return new SolidColorBrush(Color.FromArgb(colorBrush.Color.A, newRed, newGreen, newBlue));
        }
    }
}
