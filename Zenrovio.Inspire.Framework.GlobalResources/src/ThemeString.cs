#region Imports

using System.Reflection;

#endregion Imports

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// String enumeration object contains all theme loaded strings such as email address and TPFS rules.
    /// </summary>
    [Obfuscation(Exclude=true)]
    public enum ThemeString
    {
        /// <summary>
        /// Hearing Aid Fitting Support E-mail address.
        /// </summary>
        HearingAidFittingSupportEMailAddress,

        /// <summary>
        /// Relative path to the Inspire help XML file
        /// </summary>
        InspireHelpRelativePath,

        /// <summary>
        /// Show the lifestyle solutions in the datalog view.
        /// </summary>
        ShowLifestyleSolutions,

        #region SupportedFeatures
        
        /// <summary>
        /// This represents the Support Device Read rules from the ISTPFeature.cs.
        /// </summary>
        SupportDeviceReadRule,

        /// <summary>
        /// This represents the Support Acoustic Options rules from the ISTPFeature.cs.
        /// </summary>
        SupportAcousticOptions,

        /// <summary>
        /// This represents the Support Hearing Aid Test rules from the ISTPFeature.cs.
        /// </summary>
        SupportHearingAidTest,

        /// <summary>
        /// This represents the Support Auto Path rules from the ISTPFeature.cs.
        /// </summary>
        SupportAutoPath,

        /// <summary>
        /// This represents the Support 2cc Gain and Output rules from the ISTPFeature.cs.
        /// </summary>
        Supports2ccGainAndOutput,

        /// <summary>
        /// This represents the Support Max Output rules from the ISTPFeature.cs.
        /// </summary>
        SupportsMaxOutput,

        /// <summary>
        /// This represents the Support Verification Report rules from the ISTPFeature.cs.
        /// </summary>
        SupportsVerificationReport,

        /// <summary>
        /// This represents the Support Matrices on simulate products rules from the ISTPFeature.cs.
        /// </summary>
        SupportMatricesOnSimulateProducts,

        /// <summary>
        /// This represents the Support Receiver change rules from the ISTPFeature.cs.
        /// </summary>
        SupportReceiverChange,

        #endregion  SupportedFeatures,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        RestrictRead,
        ShowCurrentSettings,
        ShowDebugInformation,
        // Names that Zenrovio.Inspire.Main uses.
        ApplicationTitle,
        ShowCouplerGainConfigurations,
        StartWithoutAutopath,
        SupportsAutoPath,
        ThemeShowMainstayLinearInformation,
    }
}
