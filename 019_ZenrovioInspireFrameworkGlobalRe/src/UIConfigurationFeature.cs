namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// This enum lists any feature that can be hidden if the UIConfiguration.xml file contains a corresponding
    /// enumFeature node with a RealTimeCapture="false" attribute.
    /// </summary>
    public enum UIConfigurationFeature
    {
        /// <summary>
        /// The enum's summary names a RealTimeCapture="false" attribute as the way to hide a
        /// feature. Members take implicit values from zero by position. Inserting one above an
        /// existing member changes that member's number.
        /// </summary>
        CablesAndConnectors,
        AboutDSLv5,
        SurfLinkMobileFirmwareUpdater,
        ProductFiltering,
        ProductSelectionStyle,
        ProductSelectionTier,
        HearingAidTest,
        AcousticOptions,
        AlwaysShowAudiometerInLeftNav,
        OnlineOrdering,
        EarmoldOrder,
        ServiceRequest,
        ShowExperienceManagerAsAdvancedFeature,
        InspireSetupAccountNumber,
        InspireSetupBillingNumber,
        UseBCAudiogramPointsByDefault,
        PediatricAutoPath,
        T2OnDemandWorksheet,
        InspireHelp,
        ZenrovioOnline,
        InspireEmailSupport,
        AudiologyEmailSupport,
        InspireLogFilesEmail,
        Printing,
        SimulateCros,
        RemoteCloudProgramming,
        RenewalCode,
        // Named by the fitting logic (033) of another version of the program; no file gives their numbers.
        BoneConducationGainRatio = 27,
        ReceiverChange = 28,
        // Named by the framework MVC (130) of another version of the program; no file gives their numbers.
        AdvancedProductServices = 29
    }
}
