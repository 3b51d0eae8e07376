#region Imports

using System.Reflection;

#endregion Imports

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// ThemeImage enumeration lists all global application images loaded from the theme dictionary
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum ThemeImage
    {
        /// <summary>
        /// A valid image name that represents no image
        /// </summary>
        None,

        /// <summary>
        /// The Best fit behind the Audiogram
        /// </summary>
        BestFitBinaural,
        /// <summary>
        /// Together with BestFitBinaural above, this member completes a left, right and binaural
        /// set. BestFitBinauralRight and BestFitBinauralLeft, much further down, are separate
        /// members with their own values and are not aliases of these.
        /// </summary>
        BestFitLeft,
        BestFitRight,

        // Information icons as displayed in the Nav Bar and throughout the logs
        InformationSmall,

        // Graph Slider Control images
        SliderVertNormal,
        /// <summary>
        /// The vertical slider has four states: normal, focused, inactive and over. The horizontal
        /// sets that follow repeat the same four in the same order. Only the corner sets further
        /// down add a fifth, Selected state.
        /// </summary>
        SliderVertFocused,
        SliderVertInactive,
        SliderVertOver,

        /// <summary>
        /// Plain horizontal slider states, kept in the same order as the vertical set above.
        /// </summary>
        SliderHorizNormal,
        SliderHorizFocused,
        SliderHorizInactive,
        SliderHorizOver,

        /// <summary>
        /// These are the top-variant horizontal states. There are still four of them and no
        /// Selected member.
        /// </summary>
        SliderHorizTopNormal,
        SliderHorizTopFocused,
        SliderHorizTopInactive,
        SliderHorizTopOver,

        /// <summary>
        /// This corner set and the three after it each have five members, ending in Selected. Code
        /// that steps through slider states by a fixed offset must use five here, not four.
        /// </summary>
        SliderHorizRightTopNormal,
        SliderHorizRightTopFocused,
        SliderHorizRightTopInactive,
        SliderHorizRightTopOver,
        SliderHorizRightTopSelected,

        /// <summary>
        /// Right-bottom corner, with the same five states in the same order as right-top.
        /// </summary>
        SliderHorizRightBottomNormal,
        SliderHorizRightBottomFocused,
        SliderHorizRightBottomInactive,
        SliderHorizRightBottomOver,
        SliderHorizRightBottomSelected,

        /// <summary>
        /// Left-top corner, with the same five-state order.
        /// </summary>
        SliderHorizLeftTopNormal,
        SliderHorizLeftTopFocused,
        SliderHorizLeftTopInactive,
        SliderHorizLeftTopOver,
        SliderHorizLeftTopSelected,

        /// <summary>
        /// Left-bottom corner, with the same five-state order.
        /// </summary>
        SliderHorizLeftBottomNormal,
        SliderHorizLeftBottomFocused,
        SliderHorizLeftBottomInactive,
        SliderHorizLeftBottomOver,
        SliderHorizLeftBottomSelected,

        // Instrument and programmer images
        InstrumentConnectedLeft,
        /// <summary>
        /// The left instrument images run connected, disconnected, error and fitting. The right
        /// instrument set after the programmer group uses the same order, but it is not adjacent to
        /// this one.
        /// </summary>
        InstrumentDisconnectedLeft,
        InstrumentErrorLeft,
        InstrumentFittingLeft,

        /// <summary>
        /// The programmer has only three states and no fitting image. The three programmer members
        /// sit between the left and right instrument sets.
        /// </summary>
        ProgrammerConnected,
        ProgrammerDisconnected,
        ProgrammerError,

        /// <summary>
        /// Right instrument images, in the same order as the left set. They are separated from it
        /// by the three programmer members.
        /// </summary>
        InstrumentConnectedRight,
        InstrumentDisconnectedRight,
        InstrumentErrorRight,
        InstrumentFittingRight,

        // Audiogram grab handle, circle and ellipse shaped
        GraphGrabHandleCircleNormal,
        /// <summary>
        /// In the circle set the order is Normal, Present, Over and Selected. The ellipse set below
        /// orders Over before Present. Do not map between the two shapes by position.
        /// </summary>
        GraphGrabHandleCirclePresent,
        GraphGrabHandleCircleOver,
        GraphGrabHandleCircleSelected,

        /// <summary>
        /// The ellipse grab handle orders Over before Present, which differs from the circle set
        /// above.
        /// </summary>
        GraphGrabHandleEllipseNormal,
        GraphGrabHandleEllipseOver,
        GraphGrabHandleEllipsePresent,
        GraphGrabHandleEllipseSelected,

        /// <summary>
        /// Navigation primary indicator shows Left+Right CPNavEarBreak Level in CAOptions
        /// </summary>
        NavigationPrimaryIndicator,
        /// <summary>
        /// Navigation secondary indicator shows Left OR Right CPNavEarBreak Level in CAOptions
        /// </summary>
        NavigationSecondaryIndicator,
        /// <summary>
        /// Navigation check indicator shows No TPFS navigation parameter required in CAOptions
        /// </summary>
        NavigationCheckIndicator,

        // Media Player icons
        /// <summary>
        /// Used in Media Player to show user Press Play on Video
        /// </summary>
        MediaPlayerVideo,

        /// <summary>
        /// Used in Media Player to show user Press Play on Sound
        /// </summary>
        MediaPlayerSound,

        /// <summary>
        /// No summary is given for these small side images. The members ending in ForImageList
        /// further down are distinct values for list use, so the two sets are not interchangeable.
        /// </summary>
        SideSmallRight,
        SideSmallLeft,
        SideSmallBinaural,

        // Undo and Redo images
        UndoNormal,
        /// <summary>
        /// Each undo and redo set has four states in the same order: normal, over, selected and
        /// disabled.
        /// </summary>
        UndoOver,
        UndoSelected,
        UndoDisabled,

        /// <summary>
        /// Undo history states, in the same order as plain undo.
        /// </summary>
        UndoHistoryNormal,
        UndoHistoryOver,
        UndoHistorySelected,
        UndoHistoryDisabled,

        /// <summary>
        /// Redo states, in the same order as undo.
        /// </summary>
        RedoNormal,
        RedoOver,
        RedoSelected,
        RedoDisabled,

        /// <summary>
        /// Redo history states, in the same order as undo history.
        /// </summary>
        RedoHistoryNormal,
        RedoHistoryOver,
        RedoHistorySelected,
        RedoHistoryDisabled,

        /// <summary>
        /// The splash image sits between the redo sets and the image list side images. Its value
        /// depends on every member above it.
        /// </summary>
        WelcomeScreenSplash,

        /// <summary>
        /// The small sides ListBox lookup entry specifier image for the right ear
        /// </summary>
        SideSmallRightForImageList,
        /// <summary>
        /// The small sides ListBox lookup entry specifier image for the left ear
        /// </summary>
        SideSmallLeftForImageList,
        /// <summary>
        /// The small sides ListBox lookup entry specifier image for the binaural setting
        /// </summary>
        SideSmallBinauralForImageList,

        /// <summary>
        /// The Main Manufactureras's logo
        /// </summary>
        MainManufacturerLogo,

        /// <summary>
        /// The View tree's dashed separator spacer;
        /// </summary>
        TreeViewDashedSpacer,

        /// <summary>
        /// SelectionEmpty
        /// </summary>
        SelectionEmpty,

        /// <summary>
        /// Right Instrument Animation - Program
        /// </summary>
        RightInstrumentProgramAnimation,

        /// <summary>
        /// Right Instrument Animation - Read
        /// </summary>
        RightInstrumentReadAnimation,

        /// <summary>
        /// Left Instrument Animation - Program
        /// </summary>
        LeftInstrumentProgramAnimation,

        /// <summary>
        /// Left Instrument Animation - Read
        /// </summary>
        LeftInstrumentReadAnimation,

        /// <summary>
        /// Right best fit.
        /// </summary>
        BestFitBinauralRight,

        /// <summary>
        /// Left best fit.
        /// </summary>
        BestFitBinauralLeft,

        /// <summary>
        /// SelectionButtonNormalLeft, etc
        /// </summary>
        SelectionNormalLeft,
        /// <summary>
        /// The summary above the first member of this block stands for the whole block. Selection
        /// images come in left, middle and right pieces for each state, so each state uses three
        /// consecutive members.
        /// </summary>
        SelectionNormalMiddle,
        SelectionNormalRight,

        /// <summary>
        /// Over state, in the same left, middle and right order.
        /// </summary>
        SelectionOverLeft,
        SelectionOverMiddle,
        SelectionOverRight,

        /// <summary>
        /// Focus state pieces.
        /// </summary>
        SelectionFocusLeft,
        SelectionFocusMiddle,
        SelectionFocusRight,

        /// <summary>
        /// The combined over-and-focus state has its own three pieces. It is not built from the
        /// Over and Focus pieces.
        /// </summary>
        SelectionOverFocusLeft,
        SelectionOverFocusMiddle,
        SelectionOverFocusRight,

        /// <summary>
        /// Down state pieces.
        /// </summary>
        SelectionDownLeft,
        SelectionDownMiddle,
        SelectionDownRight,

        /// <summary>
        /// Disabled state pieces. This is the last of the six three-piece groups.
        /// </summary>
        SelectionDisabledLeft,
        SelectionDisabledMiddle,
        SelectionDisabledRight,

        // Sound Calibration
        SoundCalibrationCenterOff,
        /// <summary>
        /// The speaker positions for sound calibration each have Off, On and Calibrated images.
        /// Couch and Monitor each have a single image and are placed alphabetically among the
        /// speaker positions. Because of that, the groups of three are not evenly spaced.
        /// </summary>
        SoundCalibrationCenterOn,
        SoundCalibrationCenterCalibrated,
        SoundCalibrationCouch,
        SoundCalibrationFrontLeftOff,
        SoundCalibrationFrontLeftOn,
        SoundCalibrationFrontLeftCalibrated,
        SoundCalibrationFrontRightOff,
        SoundCalibrationFrontRightOn,
        SoundCalibrationFrontRightCalibrated,
        SoundCalibrationMonitor,
        SoundCalibrationRearLeftOff,
        SoundCalibrationRearLeftOn,
        SoundCalibrationRearLeftCalibrated,
        SoundCalibrationRearRightOff,
        SoundCalibrationRearRightOn,
        SoundCalibrationRearRightCalibrated,

        /// <summary>
        /// Wait Animation (Gears)
        /// </summary>
        WaitAnimation,

        /// <summary>
        /// Graph Kneepoint Circle Normal
        /// </summary>
        GraphKneepointCircleNormal,

        /// <summary>
        /// Graph Kneepoint Circle Disabled
        /// </summary>
        GraphKneepointCircleDisabled,

        /// <summary>
        /// Graph Directional Indicator Normal
        /// </summary>
        GraphDirectionalIndicatorNormal,

        /// <summary>
        /// Graph Directional Indicator Disabled
        /// </summary>
        GraphDirectionalIndicatorDisabled,

        /// <summary>
        /// Graph Tinnitus Indicator Normal
        /// </summary>
        GraphTinnitusIndicator,

        /// <summary>
        /// Graph Tinnitus Indicator Disabled
        /// </summary>
        GraphTinnitusIndicatorDisabled,

        ///<summary>
        /// The image for the Left icon next to Sound Tracker Analysis stuff
        /// </summary>
        SoundTracLeftImage,

        ///<summary>
        /// The image for the Right icon next to Sound Tracker Analysis stuff
        /// </summary>
        SoundTracRightImage,


        ///<summary>
        /// The image for the wind felt while SoundTraking - Large
        /// </summary>
        SoundTracFeatureWindBig,

        ///<summary>
        /// The image for the wind felt while SoundTracking - Small
        /// </summary>
        SoundTracFeatureWindSmall,

        ///<summary>
        /// The image for the mechanical noise felt while SoundTraking - Large
        /// </summary>
        SoundTracFeatureMechanicalBig,

        ///<summary>
        /// The image for the mechanical noise felt while SoundTraking - Small
        /// </summary>
        SoundTracFeatureMechanicalSmall,

        ///<summary>
        /// The image for the Other noise felt while SoundTraking - Large
        /// </summary>
        SoundTracFeatureOtherBig,

        ///<summary>
        /// The image for the Other noise felt while SoundTraking - Small
        /// </summary>
        SoundTracFeatureOtherSmall,

        ///<summary>
        /// The image for the Quiter felt while SoundTraking - Large
        /// </summary>
        SoundTracFeatureQuietBig,

        ///<summary>
        /// The image for the Quiter felt while SoundTraking - Small
        /// </summary>
        SoundTracFeatureQuietSmall,

        ///<summary>
        /// The image for the right side indicator within Sound Analysis
        /// </summary>
        SideIndicatorBlipRight,

        ///<summary>
        /// The image for the left side indicator within Sound Analysis
        /// </summary>
        SideIndicatorBlipLeft,

        /// <summary>
        /// The common sounds are listed alphabetically, with no summaries. Adding a sound in
        /// alphabetical order shifts the values of every later member of the enum.
        /// </summary>
        CommonSoundsAirplane,
        CommonSoundsBlowDryer,
        CommonSoundsChainsaw,
        CommonSoundsClock,
        CommonSoundsDog,
        CommonSoundsDrill,
        CommonSoundsFire,
        CommonSoundsGuitar,
        CommonSoundsHelicopter,
        CommonSoundsHummer,
        CommonSoundsInfant,
        CommonSoundsLawnmower,
        CommonSoundsLoudspeaker,
        CommonSoundsOceanWaves,
        CommonSoundsPiano,
        CommonSoundsTalking,
        CommonSoundsTelephone,
        CommonSoundsVacuum,
        CommonSoundsWhisper,

        /// <summary>
        /// These four completion images have no summaries.
        /// </summary>
        RealEarMeasurementComplete,
        SelfDiagnosticsComplete,
        ResetDataLogComplete,
        ReminderToneComplete,

        /// <summary>
        /// Displayed first for each line of text in Lifestyle Solution.
        /// </summary>
        TextBullet,

        /// <summary>
        /// The gauge pass and fail images are listed Fail before Pass, left before right.
        /// </summary>
        GaugeFailLeft,
        GaugePassLeft,
        GaugeFailRight,
        GaugePassRight,

        /// <summary>
        /// AutoFit Background
        /// </summary>
        AutofitBackground,

        /// <summary>
        /// Audiogram UCL symbols when paired with other ears 
        /// </summary>
        AudiogramUCLSymbolBlack,

        /// <summary>
        /// Self Check for Right Ear
        /// </summary>
        SelfCheckEarRight,

        /// <summary>
        /// Self Check for Left Ear
        /// </summary>
        SelfCheckEarLeft,

        /// <summary>
        /// Quiet GreenGuy assoc'd with a report
        /// </summary>
        QuietGreenGuy,

        /// <summary>
        /// The image for the wait static dot image.
        /// </summary>
        WaitStatic,

        /// <summary>
        /// RTC Input Plus Gain for left ear
        /// </summary>
        RealTimeCaptureInputPlusGainLeft,

        /// <summary>
        /// RTC Input Plus Gain for right ear
        /// </summary>
        RealTimeCaptureInputPlusGainRight,

        /// <summary>
        /// RTC Input for left ear
        /// </summary>
        RealTimeCaptureInputLeft,

        /// <summary>
        /// RTC Input for right ear
        /// </summary>
        RealTimeCaptureInputRight,

        /// <summary>
        /// RTC Output for left ear
        /// </summary>
        RealTimeCaptureOutputLeft,

        /// <summary>
        /// RTC Output for right ear
        /// </summary>
        RealTimeCaptureOutputRight,

        /// <summary>
        /// The image for Horizontal version of the Pushpin
        /// </summary>
        PushPinHorizontal,

        /// <summary>
        /// The image for Vertical version of the Pushpin
        /// </summary>
        PushPinVertical,

        /// <summary>
        /// The image for the fitting formula endcap that appears at the left (and sometimes right) edge of the group box header.
        /// </summary>
        FittingFormulaEndCap,

        /// <summary>
        /// The image for speech mapping calibration window.
        /// </summary>
        SpeechMappingCalibrateCenterAnimation,

        /// <summary>
        /// The image for speech mapping calibration window.
        /// </summary>
        SpeechMappingCalibrateRightAnimation,

        /// <summary>
        /// The main leftpanel getting started menu icon image.
        /// </summary>
        NavBarItemGettingStarted,

        /// <summary>
        /// The main leftpanel data log menu icon image.
        /// </summary>
        NavBarItemDataLog,

        /// <summary>
        /// The main leftpanel product select menu icon image.
        /// </summary>
        NavBarItemSelectProducts,

        /// <summary>
        /// The main leftpanel fitting menu icon image.
        /// </summary>
        NavBarItemFitting,

        /// <summary>
        /// The main leftpanel hearing aid test menu icon image.
        /// </summary>
        NavBarItemHearingAidTest,

        /// <summary>
        /// The main leftpanel counseling toolsmenu icon image.
        /// </summary>
        NavBarItemCounselingTools,

        /// <summary>
        /// Each hearing aid test piece has six states: normal, disable, down, focus, over and
        /// over-focus. The state is spelled "Disable" here, while the selection images above use
        /// "Disabled".
        /// </summary>
        HearingAidTestLeftNormal,
        HearingAidTestLeftDisable,
        HearingAidTestLeftDown,
        HearingAidTestLeftFocus,
        HearingAidTestLeftOver,
        HearingAidTestLeftOverFocus,

        /// <summary>
        /// Right piece states, in the same order as the left piece.
        /// </summary>
        HearingAidTestRightNormal,
        HearingAidTestRightDisable,
        HearingAidTestRightDown,
        HearingAidTestRightFocus,
        HearingAidTestRightOver,
        HearingAidTestRightOverFocus,

        /// <summary>
        /// The middle piece comes after the right piece here, unlike the left, middle and right
        /// order used for the selection images.
        /// </summary>
        HearingAidTestMiddleNormal,
        HearingAidTestMiddleDisable,
        HearingAidTestMiddleDown,
        HearingAidTestMiddleFocus,
        HearingAidTestMiddleOver,
        HearingAidTestMiddleOverFocus,

        /// <summary>
        /// Memory link images, listed binaural, left and then right.
        /// </summary>
        MemoryLinkBinaural,
        MemoryLinkLeft,
        MemoryLinkRight,

        /// <summary>
        /// Dock images, with no summaries.
        /// </summary>
        DockCounselingTools,
        DockTest,
        DockOrderProducts,
        DockHelp,
        DockProgrammer,
        DockWireless,
        DockCommunity,
        DockProductInfo,

        // DSL Logo
        DSLLogo,

        /// <summary>
        /// Firmware Upgrade Available Image
        /// </summary>
        FirmwareUpgradeAvailable,

        /// <summary>
        /// Manufacturer logo that replaces the Inspire logo at the top-left of the reports.
        /// </summary>
        ManufacturerReportHeaderLogo,

        /// <summary>
        /// The main leftpanel getting started menu icon image - focus version.
        /// </summary>
        NavBarItemGettingStartedFocus,

        /// <summary>
        /// The main leftpanel data log menu icon image - focus version.
        /// </summary>
        NavBarItemDataLogFocus,

        /// <summary>
        /// The main leftpanel product select menu icon image - focus version.
        /// </summary>
        NavBarItemSelectProductsFocus,

        /// <summary>
        /// The main leftpanel fitting menu icon image - focus version.
        /// </summary>
        NavBarItemFittingFocus,

        /// <summary>
        /// The main leftpanel hearing aid test menu icon image - focus version.
        /// </summary>
        NavBarItemHearingAidTestFocus,

        /// <summary>
        /// The main leftpanel counseling toolsmenu icon image - focus version.
        /// </summary>
        NavBarItemCounselingToolsFocus,

        /// <summary>
        /// Auto Path Background Image
        /// </summary>
        AutoPathBackgroundPediatrics,

        /// <summary>
        /// Checkmark overlay
        /// </summary>
        Checkmark,

        // Named by Zenrovio.Inspire.Controls.General; looked up by name in the theme resources like the others.
        GeneralBinauralIcon = 238,
        GeneralLeftIcon = 239,
        GeneralRightIcon = 240,
        VolumeControlFilledCenterBarTopThumbRight = 241,
        VolumeControlFilledCenterBarTopThumbRightOver = 242,
        VolumeControlFilledCenterBarTopThumbRightSelected = 243,
        VolumeControlFilledCenterBarTopThumbRightFocused = 244,
        VolumeControlFilledCenterBarTopThumbRightDisabled = 245,
        VolumeControlFilledCenterBarTopThumbLeft = 246,
        VolumeControlFilledCenterBarTopThumbLeftOver = 247,
        VolumeControlFilledCenterBarTopThumbLeftSelected = 248,
        VolumeControlFilledCenterBarTopThumbLeftFocused = 249,
        VolumeControlFilledCenterBarTopThumbLeftDisabled = 250,
        VolumeControlFilledCenterBarBottomThumbRight = 251,
        VolumeControlFilledCenterBarBottomThumbRightOver = 252,
        VolumeControlFilledCenterBarBottomThumbRightSelected = 253,
        VolumeControlFilledCenterBarBottomThumbRightFocused = 254,
        VolumeControlFilledCenterBarBottomThumbRightDisabled = 255,
        VolumeControlFilledCenterBarBottomThumbLeft = 256,
        VolumeControlFilledCenterBarBottomThumbLeftOver = 257,
        VolumeControlFilledCenterBarBottomThumbLeftSelected = 258,
        VolumeControlFilledCenterBarBottomThumbLeftFocused = 259,
        VolumeControlFilledCenterBarBottomThumbLeftDisabled = 260,
        WirelessComnIndicationBinaural = 261,
        WirelessComnIndicationL = 262,
        WirelessComnIndicationR = 263,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        ReferencePoint = 264,
        ReferencePoint_Inactive = 265,
        TinnitusCueOffSmall = 266,
        TinnitusCueOnSmall = 267,
        // Names that Zenrovio.Inspire.Main uses.
        Applicator_Upgrade_Notification = 268,
        Both = 269,
        Both_Small = 270,
        Bullet = 271,
        CIC2ReceivedRotatingAnimation = 272,
        ComboBoxGraphicBinauralArrow = 273,
        ComboBoxGraphicLeftArrow = 274,
        ComboBoxGraphicRightArrow = 275,
        ComfortEditSelected = 276,
        ComfortEditUnSelected = 277,
        Couch = 278,
        DirectionalIndicatorImage = 279,
        DirectionalIndicatorImageEvent = 280,
        EarLeftBlue = 281,
        EarLeftRed = 282,
        EarRightBlue = 283,
        EarRightRed = 284,
        Empty = 285,
        FM_Directional_Indicator_3 = 286,
        FM_Directional_Indicator_4 = 287,
        GraphGrabHandleCircleFirstLevelRollover = 288,
        GraphGrabHandleCircleRegular = 289,
        GraphGrabHandleEllipseRegular = 290,
        GraphGrabHandleEllipseRollover = 291,
        HearingAidIconSmall = 292,
        IMAGE_MAIN_BACKGROUND_IMAGE = 293,
        Instruments = 294,
        KneepointDisabled = 295,
        KneepointEnabled = 296,
        Left = 297,
        LeftEarIconSmall = 298,
        LeftMemoryLink = 299,
        Left_AdaptiveSpeechMap = 300,
        Left_RealEar = 301,
        Left_SimulatedEar = 302,
        Left_Small = 303,
        Main_Bullet = 304,
        Main_Fitting__Real_Ear__Animation = 305,
        MemoryBothLinked = 306,
        MemoryLeftLinked = 307,
        MemoryRightLinked = 308,
        MusicClasInstBasi = 309,
        MusicFire = 310,
        MusicFrog = 311,
        MusicJazzInstBasi = 312,
        MusicKitc = 313,
        MusicPhone = 314,
        MusicTruc = 315,
        MusicVoca = 316,
        MusicWawe = 317,
        MusicWomnScre = 318,
        Right = 319,
        RightEarIconSmall = 320,
        RightMemoryLink = 321,
        Right_AdaptiveSpeechMap = 322,
        Right_RealEar = 323,
        Right_SimulatedEar = 324,
        Right_Small = 325,
        SavingOrLoadingPleaseAnimatedGIF = 326,
        SideLeft_small = 327,
        SoundCalibrationLcCalibrated = 328,
        SoundCalibrationLcNotCalibrated = 329,
        SoundCalibrationLcVolume = 330,
        SoundCalibrationRcCalibrated = 331,
        SoundCalibrationRcNotCalibrated = 332,
        SoundCalibrationRcVolume = 333,
        SoundCalibrationTrfTlfCalibrated = 334,
        SoundCalibrationTrfTlfNotCalibrated = 335,
        SoundCalibrationTrfTlfVolume = 336,
        SoundCalibrationTrgCalibrated = 337,
        SoundCalibrationTrgNotCalibrated = 338,
        SoundCalibrationTrgVolume = 339,
        SoundCalibrationTrrTrlCalibrated = 340,
        SoundCalibrationTrrTrlNotCalibrated = 341,
        SoundCalibrationTrrTrlVolume = 342,
        Spinner_Blue = 343,
        SymbolAir = 344,
        SymbolErrorRight = 345,
        TonesPresentedHighlightedImage = 346,
        TypeClap = 347,
        TypeEngineMotorcycl = 348,
        TypeTelevision = 349,
        TypeThunder = 350,
        Zenrovio_L16x27 = 351,
        Zenrovio_R16x27 = 352,
        _undefined = 353,
    }
}
