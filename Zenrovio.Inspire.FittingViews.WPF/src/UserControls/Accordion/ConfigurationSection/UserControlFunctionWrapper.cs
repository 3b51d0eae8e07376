using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection
{
    /// <summary>
    /// UserControlFunctionWrapper solely exists for the purpose of supplying the controller
    /// with exactly the data elements it requires to render the view's designated
    /// controls, broken down into tightly coupled, easily digestible, elements.
    /// Note:  Side and Gesture Name are not something that can be broken out further since  they
    /// apply at the collection of UCFunction level.
    /// </summary>
    public class UserControlFunctionWrapper
    {
        public UserControlFunctionWrapper(UserControlFunction function)
        {
            Function = function;
        }

        /// <summary>
        /// Side and GestureName are static, so every wrapper shares one value; setting them for one
        /// function collection changes the tooltip of every wrapper, and they must be set before
        /// ToolTip is read.
        /// </summary>
        public static Side Side { get; internal set; }
        public static string GestureName { get; internal set; }
        public UserControlFunction Function { get; private set; }
        
        /// <summary>
        /// Row, column, type and tooltip are read from Function on each access, not cached.
        /// </summary>
        public int Row => Function.GetRow();
        public int Column => Function.GetColumn();
        public FunctionType FunctionType => Function.GetFunctionType();
        public string ToolTip => Function.GetTooltip(Side, GestureName);

        public bool IsSupportedInUserPreferences
        {
            get
            {
                // A new facade is created on every read, so the result reflects the preferences as
                // they stand at that moment rather than when the wrapper was built.
                var functionsToUserPreferences = new GeneralTabUserPreferencesFacade();
                // Increase, toggle and decrease variants each follow their own display preference;
                // any function not listed here is always reported as supported.
                switch (Function)
                {
                    case UserControlFunction.ChangeProgramIncrease:
                    case UserControlFunction.DigitalNoiseReductionIncrease:
                    case UserControlFunction.ChangeVolumeIncrease:
                        return functionsToUserPreferences.DisplaySprinklerIncrease;
                    case UserControlFunction.ChangeProgramToggle:
                    case UserControlFunction.DigitalNoiseReductionToggle:
                    case UserControlFunction.ChangeVolumeToggle:
                        return functionsToUserPreferences.DisplayLRRL;
                    case UserControlFunction.ChangeProgramDecrease:
                    case UserControlFunction.DigitalNoiseReductionDecrease:
                    case UserControlFunction.ChangeVolumeDecrease:
                        return functionsToUserPreferences.DisplayDownUp;
                    default:
                        return true;
                }
            }
        }
    }
}
