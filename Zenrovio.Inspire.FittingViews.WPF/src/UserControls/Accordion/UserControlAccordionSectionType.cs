using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion
{
    /// <summary>
    /// Enumeration for the types of sections that can be associated with a UserControlAccordionItem
    /// </summary>
    public enum UserControlAccordionSectionType
    {
        #region Standard Config Sections

        /// <summary>
        /// User Control Settings Configuration Section
        /// </summary>
        UserControlSettings,

        /// <summary>
        /// Volume Control Reserve Gain Step Size Configuration Section
        /// </summary>
        VCReserveGainStepSize,

        /// <summary>
        /// Tinnitus Reserve Gain Step Size Configuration Section
        /// </summary>
        TinnitusReserveOutputStepSize,

        /// <summary>
        /// Additional Configurations Options Configuration Section
        /// </summary>
        AdditionalConfigurationOptions,

        #endregion

        #region Legacy Gesture List Configuration Section Items

        /// <summary>
        /// Boolean Adjustments Configuration Section
        /// </summary>
        BooleanAdjustments,

        /// <summary>
        /// Legacy User Control Settings Configuration Section
        /// </summary>
        LegacyUserControlSettings,

        /// <summary>
        /// Legacy Manage Phone Calls Configuration Section
        /// </summary>
        ManagePhoneCalls

        #endregion
    }
}
