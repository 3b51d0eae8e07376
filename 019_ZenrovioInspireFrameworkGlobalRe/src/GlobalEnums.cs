using System.Reflection;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    [Obfuscation(Exclude = true)]
    public enum ButtonImageType
    {
        /// <summary>
        /// None is the default value (0) and stands for no image state.
        /// </summary>
        None,
        Disabled,
        Down,
        Normal,
        Over,
        Focused,
        DownFocused,
        DownOver,
        OverFocused,
        Complete
    }

    /// <summary>
    /// Button Theme
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum ButtonTheme
    {
        /// <summary>
        /// None, as value 0, is the default for an unset field.
        /// </summary>
        None,

        ToolbarClient,
        ToolbarAudiogram,
        ToolbarFileNew,
        ToolbarFileOpen,
        ToolbarFileSave,
        ToolbarPrint,
        ToolbarMediaPlayer,
        
        AudiometerNorth,
        AudiometerSouth,
        AudiometerEast,
        AudiometerWest,
        AudiometerCenter,
        AudiometerCounsel,
        BestFitBinaural,
        BestFitLeft,
        BestFitRight,
        CaptureCurveSnapshot,
        CaptureCurveTimeline,
        CaptureCurveDelete,
        Information,
        DemoRoomSideBinaural,
        DemoRoomSideLeft,
        DemoRoomSideRight,
        CurrentSettingString,
        OmniTab,
        DirectionalTab,
        MemoryTab,
        AllMemoryTab,
        Checkmark,
        MuteLeft,
        MuteRight,
        Program,
        ProgramNow,
        BackToSelection,

        MediaPlayerPauseEast,
        MediaPlayerPlayEast,

        MediaPlayerRecordOn,
        MediaPlayerRecordOff,

        MediaPlayerStopOn,
        MediaPlayerStopOff,

        MediaPlayerPauseWest,
        MediaPlayerPlayWest,
        
        ExpandingSmallRightEast,
        ExpandingSmallRightSouth,
        ExpandingSmallRightWest,
        ExpandingSmallRightNorth,
        ExpandingSmallLeftEast,
        ExpandingSmallLeftSouth,
        ExpandingSmallLeftWest,
        ExpandingSmallLeftNorth,
        ExpandingAdjustEast,
        ExpandingAdjustWest,
        ExpandingAdjustSouth,
        ExpandingAdjustNorth,

        FittingRight,
        FittingLeft,
        FittingBinaural,

        StandardUp,
        StandardDown,
        RealTimeDisplay,
        MemoryButton,
        FeedbackCancel,
        OcclusionManagement,
        SelectionScrollLeft,
        SelectionScrollRight,
        ToolbarGraph,
        ToolbarDemoRoom,
        SetGainBelowMSG,

        SoundViewPlay,
        SoundViewPause,
        SoundViewCaptureStillQuarterRound,
        SoundViewCaptureMovieQuarterRound,
        SoundViewDisplayQuarterRound,
        SoundViewViewQuarterRound,
        SoundViewViewCaptures,
        SoundViewCaptureStillPill,
        SoundViewCaptureMoviePill,
        SoundViewSpeechMapWizard,
        SoundViewSpeechMapWizardLarge,
        SoundViewCaptureDelete,

        RealEarMeasurement,
        SelfDiagnostics,
        ResetDataLog,
        ReminderTone,
        VoiceLanguage,
        CopyREMRightToLeft,
        CopyREMLeftToRight,
        DropScreenExpanded,
        DropScreenCollapsed,
        BestFitAutofit,
        InternationalAudioFiles,
        ElectronicOrdering,
        nFusionUpdaterStatus,
        Help,

        TestLowBattery,
        TestMemoryChange,
        TestReminder,
        TestSelfCheckFail,
        TestSelfCheckPass,
        TestShutdown,
        TestStandby,
        TestTelephone,
        TestVolumeControl,
        ScrollBarSmallDown,
        ScrollBarSmallUp,
        ScrollBarSmallIndicator,
        Undo,
        Redo,
        UndoRedoHistory,
        NavCollapseClose,
        NavCollapseOpen,

        ToolbarPlayEast,
        ToolbarPauseEast,
        ToolbarRecord,
        ToolbarStop,
        ToolbarFittingFormulaOption,
        ToolbarStarLink,

        TargetMatchSingle,
        TargetMatchAll,

        BestFitSingle,
        BestFitAll,

        QuickConnect,
        SessionConnect,
        AutoPath,

        BestFitExpanded,
        BestFitCollapsed,
        MemoryLink,
        MemoryUnlink,

        IndicatorPref1,

        EarHookFilterGreen,
        EarHookFilterWhite,
        EarHookFilterOpen,
        EarHookFilterUnfiltered,
        EarHookFilterOccluded,


        ChangeReceiver,
        CloseToast,
        GetStartedBack,
        GetStartedForward,
        GetStartedHome,
        GetStartedPrint,
        GetStartedStop,
        GetStartedUndo,

        // Named by Zenrovio.Inspire.Controls.General (125); looked up by name in the theme resources like the others.
        ArrowUp = 143,
        ArrowDown = 144,
        ArrowLeft = 145,
        ArrowRight = 146,
        PlayMedium = 147,
        StopMedium = 148,
        KnobBindingInkHighlight = 149,
        KnobBindingInkThin = 150,
        KnobBindingLeftHighlight = 151,
        KnobBindingLeftThin = 152,
        KnobBindingRightHighlight = 153,
        KnobBindingRightThin = 154,
        KnobBindingUpHighlight = 155,
        KnobBindingUpThin = 156,
        KnobBindingRightThinHighlight = 157,
        KnobBindingRightThinThin = 158,
        KnobBindingUpThinHighlight = 159,
        KnobBindingUpThinThin = 160,
        VolumeControlBinauralIncrement = 161,
        VolumeControlBinauralDecrement = 162,
        VolumeControlLeftIncrement = 163,
        VolumeControlLeftDecrement = 164,
        VolumeControlRightIncrement = 165,
        VolumeControlRightDecrement = 166
    }
}
