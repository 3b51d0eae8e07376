/*
 * Names the control images for user controls, grouped by prefix into Custom, BTE, Ric and Rocker
 * variants, with None for no image.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.UserControls
{
    public enum Images
    {
        Custom_PushButtonOff,
        Custom_PushButtonOn,
        Custom_Push,
        Custom_Tap_Push,
        Custom_DualOff,
        Custom_DualRotaryOn,
        Custom_DualPushButtonOn,
        Custom_DualOn,
        Custom_DualPush_Push,
        Custom_DualPush_Push_RotaryOn,
        Custom_DualPush_Tap_Push,
        Custom_DualPush_Tap_Push_RotaryOn,
        Custom_RotaryOff,
        Custom_RotaryOn,
        BTE_Sweep,
        BTE_Sweep_Tap,
        BTE_Tap_Push,
        BTE_Tap_Off,
        BTE_Tap_On,
        BTE_Push,
        Ric_Off,
        Ric_On,
        Ric_Tap_Push,
        Ric_Push,
        Rocker_Off,
        Rocker_On,
        Rocker_Dual,
        /// <summary>
        /// None is last, so its implicit value is 27, which equals the count of named images: 14
        /// Custom, 6 BTE, 4 Ric and 3 Rocker.
        /// </summary>
        None
    }
}
