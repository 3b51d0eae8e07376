/*
 * Maps an AdvancedRealEarAnimationType value to a newly built insertion or removal animation
 * control, and maps a control back to its enum value. Convert covers every listed insertion and
 * removal case and gives null for None, for unknown values or for input that is not this enum.
 * ConvertBack recognizes only the directional, omni and RIC control types and returns None for
 * anything else.
 */
using System;
using System.Windows.Data;
using Zenrovio.Inspire.Controls.General.WPF.RealEarAnimations;

namespace Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;

/// <summary>
/// Converter to convert the animation control type enumerator to or from an actual animation control.
/// </summary>
public class AdvancedRealEarAnimationTypeToControlConverter : IValueConverter
{
    /// <summary>
    /// Find the control to display based on the animation type.
    /// </summary>
    /// <param name="value">Must be a AdvancedRealEarAnimationType</param>
    /// <param name="targetType">not used</param>
    /// <param name="parameter">not used</param>
    /// <param name="culture">not used</param>
    /// <returns>AnimationControlBase</returns>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        //on load there is no value set yet, just return null
        if (value is AdvancedRealEarAnimationType)
        {
            // Each matched case builds a new control, so every evaluation of the binding gets its
            // own instance and no control is shared between views.
            switch ((AdvancedRealEarAnimationType)value)
            {
                // Each insertion member has a removal member below for the same device style, and
                // each member maps to a distinct control class.
                case AdvancedRealEarAnimationType.InsertDirectional:
                    return new DirectionalInsertionAnimationControl();
                case AdvancedRealEarAnimationType.InsertOmni:
                    return new OmniInsertionAnimationControl();
                case AdvancedRealEarAnimationType.InsertRIC:
                    return new RenoRicInsertionAnimationControl();
                case AdvancedRealEarAnimationType.InsertRIC13:
                    return new RIC13InsertionAnimationControl();
                case AdvancedRealEarAnimationType.InsertRIC10:
                    return new RIC10InsertionAnimationControl();
                case AdvancedRealEarAnimationType.InsertBTE13:
                    return new BTE13InsertionAnimationControl();
                case AdvancedRealEarAnimationType.InsertPowerBTE13:
                    return new PowerBTE13InsertionAnimationControl();
                case AdvancedRealEarAnimationType.InsertBTE312:
                    return new BTE312InsertionAnimationControl();
                case AdvancedRealEarAnimationType.RemoveDirectional:
                    return new DirectionalRemovalAnimationControl();
                case AdvancedRealEarAnimationType.RemoveOmni:
                    return new OmniRemovalAnimationControl();
                case AdvancedRealEarAnimationType.RemoveRIC:
                    return new RenoRicRemovalAnimationControl();
                case AdvancedRealEarAnimationType.RemoveRIC13:
                    return new RIC13RemovalAnimationControl();
                case AdvancedRealEarAnimationType.RemoveRIC10:
                    return new RIC10RemovalAnimationControl();
                case AdvancedRealEarAnimationType.RemoveBTE13:
                    return new BTE13RemovalAnimationControl();
                case AdvancedRealEarAnimationType.RemovePowerBTE13:
                    return new PowerBTE13RemovalAnimationControl();
                case AdvancedRealEarAnimationType.RemoveBTE312:
                    return new BTE312RemovalAnimationControl();
                // None means no animation, so no control is produced; the default case does the
                // same for values outside the listed members.
                case AdvancedRealEarAnimationType.None:
                    return null;
                default:
                    return null;
            }
        }
        // Reached when the bound value is null or is not this enum, such as before a value is set,
        // so the target shows no content.
        return null;
    }

    /// <summary>
    /// Find the enum value based on the animation type.
    /// </summary>
    /// <param name="value">The animation associated with the enum</param>
    /// <param name="targetType">not used</param>
    /// <param name="parameter">not used</param>
    /// <param name="culture">not used</param>
    /// <returns>AdvancedRealEarAnimationType</returns>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Type checks run in order and the first match wins, and only six control types map back.
        // For example, Convert creates a RIC13InsertionAnimationControl for InsertRIC13, but that
        // control fails every check here and yields None.
        if (value is DirectionalInsertionAnimationControl)
        {
            return AdvancedRealEarAnimationType.InsertDirectional;
        }
        if (value is OmniInsertionAnimationControl)
        {
            return AdvancedRealEarAnimationType.InsertOmni;
        }
        if (value is RenoRicInsertionAnimationControl)
        {
            return AdvancedRealEarAnimationType.InsertRIC;
        }
        if (value is DirectionalRemovalAnimationControl)
        {
            return AdvancedRealEarAnimationType.RemoveDirectional;
        }
        if (value is OmniRemovalAnimationControl)
        {
            return AdvancedRealEarAnimationType.RemoveOmni;
        }
        if (value is RenoRicRemovalAnimationControl)
        {
            return AdvancedRealEarAnimationType.RemoveRIC;
        }
        // Null or any unrecognized object ends here, so ConvertBack never returns null and never
        // throws.
        return AdvancedRealEarAnimationType.None;
    }
}
