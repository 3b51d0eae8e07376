namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public enum NavigateTo
    {
        FeedbackCancellation,
        AutoPathReceiverChange,
        ReceiverUpdate,
        ExpertAssistant,
        Band,
        FineTuning,
        QuickFit,
        Welcome,
        /// <summary>
        /// Default and Cancel are resolved from context, not fixed screens. Default goes to Band
        /// when Band is master and otherwise to fine tuning. Cancel goes wherever cancelling the
        /// original context leads, and Current stays put.
        /// </summary>
        Default, // The default => depends on the context.  When Band is the master, this is band, else, it's fine tuning.
        Cancel, // The cancel says take me to where I should go if we cancel the original context.
        Current, // The current says stay in the current mode.
        SetToShipSettings,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Features,
        FitSettingsScreen,
        FittingPage,
        HearingAidLockCode_Cancel,
        HearingAidLockCode_SetToFactorySettings,
        InstrumentConfiguration,
        NextForCurrentPatient,
        None,
        NowOrNext_FittingHome_AcceptFormula_UseCurrent,
        NowOrNext_Inspire_Cancel,
        Programming,
        RealEarCanal,
        ReceiverChangeDialog,
        ReceiverChangeInProgress,
        Receivers,
        Review,
        SystemHardware,
        TunePatientTab,
        // Names that Zenrovio.Inspire.Main uses.
        BinauralFitting,
        FittingSummary,
        ParisChangeDeviceWiredAccessoryReceivedData,
        ParisChangeDeviceWiredAccessorySwitchError,
        PatientSelection,
        PowerOffCompleteError,
        ReceiverChangeComplete,
        Unknown,
        WirelessConnection,
    }
}
