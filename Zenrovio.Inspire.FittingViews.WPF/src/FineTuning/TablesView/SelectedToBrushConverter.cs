/*
 * Chooses a highlight brush for a table cell from multi-binding inputs: values[0] is the selected
 * flag, values[1] the enabled flag, and an optional values[2] marks hover-selected-only. Disabled
 * wins over hover, hover over selected, and selected over normal. Each chosen base brush passes
 * through ModifyBrush, which can scale its RGB channels by a per-state factor. The derived class
 * reads an optional fourth flag that switches enabled cells to a fixed set of opaque brushes, and
 * it defers to the base logic when that flag is false or the cell is disabled.
 */
using System;
using System.Linq;
using System.Text;

using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public class SelectedToBrushConverter : IMultiValueConverter
    {
        public System.Windows.Media.Brush SelectedBrush { get; set; }
        public System.Windows.Media.Brush HoverSelectedOnlyBrush { get; set; }
        public System.Windows.Media.Brush NormalBrush { get; set; }
        public System.Windows.Media.Brush DisabledBrush { get; set; }
        public double SelectedBrush_Modifier { get; set; }
        public double HoverSelectedOnlyBrush_Modifier { get; set; }
        public double NormalBrush_Modifier { get; set; }
        public double DisabledBrush_Modifier { get; set; }

        /// <summary>
        /// The selected, hover and normal defaults share one RGB and differ only in alpha, so
        /// selection strength shows through opacity. The NaN modifiers make ModifyBrush return
        /// these brushes untouched until a modifier is set.
        /// </summary>
        public SelectedToBrushConverter()
        {
            SelectedBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0x60, 0x40, 0x40, 0x80));
            HoverSelectedOnlyBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0x38, 0x40, 0x40, 0x80));
            NormalBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0x18, 0x40, 0x40, 0x80));
            DisabledBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0));
            SelectedBrush_Modifier = HoverSelectedOnlyBrush_Modifier = NormalBrush_Modifier = DisabledBrush_Modifier = double.NaN;
        }

        public virtual object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // First or second values that are not bools give a transparent brush. Fewer than
                // two values throws on the index, and the catch turns that into transparent too.
                if (!(values[0] is bool) || !(values[1] is bool))
                {
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                }
                bool selected = (bool)values[0];
                bool enabled = (bool)values[1];
                bool? hoverSelectedOnly = null;
                // The third value is optional, but when present it must be a bool, otherwise the
                // whole result is transparent.
                if (values.GetLength(0) >= 3)
                {
                    if (!(values[2] is bool))
                    {
                        return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                    }
                    hoverSelectedOnly = (bool)values[2];
                }

                if (!enabled)
                {
                    return ModifyBrush(DisabledBrush, DisabledBrush_Modifier);
                }
                if (hoverSelectedOnly.HasValue && hoverSelectedOnly.Value)
                {
                    return ModifyBrush(HoverSelectedOnlyBrush, HoverSelectedOnlyBrush_Modifier);
                }
                if (selected)
                {
                    return ModifyBrush(SelectedBrush, SelectedBrush_Modifier);
                }
                return ModifyBrush(NormalBrush, NormalBrush_Modifier);
            }
            catch
            {
                return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            }
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private System.Windows.Media.Brush ModifyBrush(System.Windows.Media.Brush brush, double modifier)
        {
            // Non-solid brushes and NaN modifiers pass through as the same instance; only a solid
            // brush with a set modifier produces a new brush.
            if (!(brush is System.Windows.Media.SolidColorBrush) || double.IsNaN(modifier))
            {
                return brush;
            }
            var solidBrush = (System.Windows.Media.SolidColorBrush)brush;
            // Each channel is scaled, clamped to 0..255 and truncated by the byte cast, while
            // alpha is kept: R = 0x40 (64) becomes 96 with modifier 1.5, 44 with 0.7 (from 44.8),
            // and clamps to 255 with 5.
            byte r = (byte)Math.Max(0.0, Math.Min(255.0, solidBrush.Color.R * modifier));
            byte g = (byte)Math.Max(0.0, Math.Min(255.0, solidBrush.Color.G * modifier));
            byte b = (byte)Math.Max(0.0, Math.Min(255.0, solidBrush.Color.B * modifier));
            return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(solidBrush.Color.A, r, g, b));
        }
    }
    public class SelectedToBrushConverter_WithOclPlus : SelectedToBrushConverter
    {
        private System.Windows.Media.Brush _oclPlusBrush;
        private System.Windows.Media.Brush _oclPlusBrushHover;
        private System.Windows.Media.Brush _oclPlusBrushSelected;

        public SelectedToBrushConverter_WithOclPlus()
        {
            _oclPlusBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0xFF, 0xAA, 0x66));
            _oclPlusBrushHover = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0xEE, 0x99, 0x55));
            _oclPlusBrushSelected = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0xDD, 0x88, 0x44));
        }

        public override object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // The fourth value is cast directly, so a non-bool there throws and the catch
                // returns transparent. With three or fewer values, the extra brushes are used for
                // every enabled cell.
                if (values.GetLength(0) >= 4 && !(bool)values[3])
                {
                    return base.Convert(values, targetType, parameter, culture);
                }

                if (!(values[0] is bool) || !(values[1] is bool))
                {
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                }
                bool selected = (bool)values[0];
                bool enabled = (bool)values[1];
                bool? hoverSelectedOnly = null;
                if (values.GetLength(0) >= 3)
                {
                    if (!(values[2] is bool))
                    {
                        return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                    }
                    hoverSelectedOnly = (bool)values[2];
                }

                // Disabled cells fall back to the base method, which reads only the first three
                // values and so returns DisabledBrush with its modifier.
                if (!enabled)
                {
                    return base.Convert(values, targetType, parameter, culture);
                }
                // The hover, selected and plain brushes here are returned as shared instances, and
                // no modifier is ever applied to them.
                if (hoverSelectedOnly.HasValue && hoverSelectedOnly.Value)
                {
                    return _oclPlusBrushHover;
                }
                if (selected)
                {
                    return _oclPlusBrushSelected;
                }
                return _oclPlusBrush;
            }
            catch
            {
                return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            }
        }
    }
}
