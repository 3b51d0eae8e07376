/*
 * Stays enabled under a disabled ancestor: its IsEnabled coerce callback returns the value
 * unchanged, ignoring the parent's state.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Shared.Controls.WPF;

public class BreakIsEnabledInheritance : ContentControl
{
    static BreakIsEnabledInheritance()
    {
        IsEnabledProperty.OverrideMetadata(
            typeof(BreakIsEnabledInheritance),
            new UIPropertyMetadata(
                true,
                (_, __) => { },
                (_, x) => x));
    }
}
