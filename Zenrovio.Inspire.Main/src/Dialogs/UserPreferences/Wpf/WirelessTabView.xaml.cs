/*
 * Code-behind for the wireless tab: text boxes wired to the key handler accept only digits and
 * four editing keys, and toggle buttons wired to the click handler stay checked when clicked
 * again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    /// <summary>
    /// Interaction logic for WirelessTabView.xaml
    /// </summary>
    public partial class WirelessTabView : UserControl
    {
        /// <summary>
        /// Holds 24 keys: the top-row digits, the keypad digits, Backspace, Delete, Left and Right.
        /// </summary>
        List<Key> allowedKeys = new List<Key>();

        public WirelessTabView()
        {
            InitializeComponent();

            allowedKeys.Add(Key.D0);
            allowedKeys.Add(Key.D1);
            allowedKeys.Add(Key.D2);
            allowedKeys.Add(Key.D3);
            allowedKeys.Add(Key.D4);
            allowedKeys.Add(Key.D5);
            allowedKeys.Add(Key.D6);
            allowedKeys.Add(Key.D7);
            allowedKeys.Add(Key.D8);
            allowedKeys.Add(Key.D9);
            allowedKeys.Add(Key.NumPad0);
            allowedKeys.Add(Key.NumPad1);
            allowedKeys.Add(Key.NumPad2);
            allowedKeys.Add(Key.NumPad3);
            allowedKeys.Add(Key.NumPad4);
            allowedKeys.Add(Key.NumPad5);
            allowedKeys.Add(Key.NumPad6);
            allowedKeys.Add(Key.NumPad7);
            allowedKeys.Add(Key.NumPad8);
            allowedKeys.Add(Key.NumPad9);
            allowedKeys.Add(Key.Back);
            allowedKeys.Add(Key.Delete);
            allowedKeys.Add(Key.Left);
            allowedKeys.Add(Key.Right);
        }

        /// <summary>
        /// PreviewKeyDown tunnels before the text box handles the key, so setting Handled blocks
        /// it; letters, Tab, Enter, Home and End are all blocked.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (allowedKeys.Contains(e.Key))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// ToggleButton flips IsChecked before raising Click, so forcing true here undoes an
        /// uncheck; a checked button stays checked, like a radio button.
        /// </summary>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton btn = sender as ToggleButton;
            btn.IsChecked = true;
        }
    }
}
