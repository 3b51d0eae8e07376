/*
 * Turns a button-set value into a Visibility, so each button element can use its own converter
 * instance to decide whether it shows for the current set. Each On... property holds the answer
 * for one set, and by default only OnOK is Visible. The custom sets from CustomMessageBoxButtons
 * are checked first as integers, and only then is the value switched as MessageBoxButtons.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Framework.CustomMessageCore
{
    public class MessageBoxButtonsToVisibilityConverter : IValueConverter
    {
        public MessageBoxButtonsToVisibilityConverter()
        {
            this.OnOK = Visibility.Visible;
            this.OnOKCancel = Visibility.Collapsed;
            this.OnAbortRetryIgnore = Visibility.Collapsed;
            this.OnYesNoCancel = Visibility.Collapsed;
            this.OnYesNo = Visibility.Collapsed;
            this.OnRetryCancel = Visibility.Collapsed;
            this.OnCustom1 = Visibility.Collapsed;
            this.OnCustom1Custom2 = Visibility.Collapsed;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // The custom sets are negative numbers cast into MessageBoxButtons, so they are
            // matched by integer value before the switch; for example, -2 returns
            // OnCustom1Custom2.
            if ((int)value == (int)CustomMessageBoxButtons.Custom1)
            {
                return this.OnCustom1;
            }

            if ((int)value == (int)CustomMessageBoxButtons.Custom1Custom2)
            {
                return this.OnCustom1Custom2;
            }

            switch ((MessageBoxButtons)value)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    return this.OnAbortRetryIgnore;
                case MessageBoxButtons.OK:
                    return this.OnOK;
                case MessageBoxButtons.OKCancel:
                    return this.OnOKCancel;
                case MessageBoxButtons.RetryCancel:
                    return this.OnRetryCancel;
                case MessageBoxButtons.YesNo:
                    return this.OnYesNo;
                case MessageBoxButtons.YesNoCancel:
                    return this.OnYesNoCancel;
            }

            // Any other number that matches no known set makes the element visible.
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter works in one direction only: converting a Visibility back to a button
            // set is not supported.
            throw new NotSupportedException();
        }

        public Visibility OnOK { get; set; }

        public Visibility OnOKCancel { get; set; }

        public Visibility OnAbortRetryIgnore { get; set; }

        public Visibility OnYesNoCancel { get; set; }

        public Visibility OnYesNo { get; set; }

        public Visibility OnRetryCancel { get; set; }

        public Visibility OnCustom1 { get; set; }

        public Visibility OnCustom1Custom2 { get; set; }

    }
}
