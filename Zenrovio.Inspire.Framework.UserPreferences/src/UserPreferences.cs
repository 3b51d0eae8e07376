using System.Linq;

namespace Zenrovio.Inspire.Framework.UserPreferences
{
    #region UserPreference Enumerations
    /// <summary>
    /// Used to split between Full InSitu, and the rest of Inspire.
    /// </summary>
    public enum InspireMode
    {
        /// <summary>
        /// Starts at 1 so that zero is not a member; a value of zero parsed or cast into this enum
        /// matches neither Full nor Lite.
        /// </summary>
        Full = 1,
        /// <summary>
        /// Implicitly 2, one more than Full; inserting a member before it would shift this number.
        /// </summary>
        Lite
    }

    /// <summary>
    /// All user preferences are listed in this enum.  The order in which the enums are listed below
    /// is the order in which they will be saved and read back from the preferences.xml file.  This order
    /// can be completely different the order of preference definitions below.
    /// </summary>
    public enum UserPreference
    {
        /// <summary>Responsible for determining whether the Speech Mapping Thresholds graph has audiometry thresholds turned on or off by default.</summary>
        DisplayThresholdsOnSplGraph = 4,

        /// <summary>
        /// A number already given to one member must not be reused by another, or a stored value
        /// would be read back as a different preference.
        /// </summary>
        DisplayShadingOnSplGraph = 5,

        /// <summary>Responsible for determining whether the Error Analysis window opens as Advanced or Simple.</summary>
        DefaultEAToAdvancedView = 6,

        /// <summary>Responsible for determining whether the EQ window should open in graphical or numerical view.</summary>
        DefaultGraphicalView = 9,

        /// <summary>Responsible for determining whether R is the default in-situ audiometry tone.</summary>
        InSituAudiometryTone = 10,

        /// <summary>Responsible for determining whether to display Recommended or Mean ReserveGains.</summary>
        ReserveGainPreferences = 11,

        /// <summary>Responsible for determining whether the Modify Reserve prompt will be shown when exiting the
        ///          Experience Manager view.</summary>
        ModifyReserveGainWithoutPrompting = 12,


        ///<summary>Responsible for storing the user preference for changing the target level of soft speech when using NAL-NL1.</summary>
        TargetLevelSoft = 13,

        ///<summary>Responsible for storing the user preference for changing the target level of average speech when using NAL-NL1.</summary>
        TargetLevelMedium = 14,

        ///<summary>Responsible for storing the user preference for changing the target level of loud speech when using NAL-NL1.</summary>
        TargetLevelLoud = 15,

        ///<summary>Responsible for storing the user preference for the setting of the Fitting Formula list WFA radio button.</summary>
        FittingFormulaWFA = 16,

        ///<summary>Responsible for storing the user preference for the setting of the Fitting Formula list NAL-NL1 radio button.</summary>
        FittingFormulaNALNL1 = 19,

        /// <summary>Responsible for storing the user preference for the Fitting Formula list NAL-R radio button.</summary>
        FittingFormulaNALR = 20,

        /// <summary>Responsible for storing the user preference for the Fitting Formula list BERGER radio button.</summary>
        FittingFormulaBERGER = 22,

        /// <summary>Responsible for storing the user preference for the Default Fitting Formula radio button in the Preferences menu.</summary>
        DefaultFittingFormula = 24,

        /// <summary>Responsible for storing the user preference for which response curve should be displayed in the
        ///          Experience Manager view.</summary>
        MulticurveLevelOption = 25,

        /// <summary>Responsible for storing the currently set test input stimulus for ITC.</summary>
        TargetInputStimulus = 26,

        /// <summary>Responsible for storing the status of the "Correct for Binaural to Monaural" switch.</summary>
        BinauralCorrection = 27,

        /// <summary>Responsible for storing the status of the "Correct for aid-alone to aided-unaided" switch.</summary>
        AirboneGapCorrection = 28,

        /// <summary>Responsible for determining whether the Best Fit routine is executed when the fitting formula is
        ///          changed. Not user changeable.</summary>
        BestFitPerformedOnFittingFormulaChange = 29,

        /// <summary>Responsible for storing user preference that NRStd data (used for aided-aided-unaided in AutoFit)
        ///          is automatically scaled into a balloon.</summary>
        AutoReadBalloons = 30,

        /// <summary>Responsible for storing the user preference for the autosave status.</summary>
        AutoSave = 32,

        /// <summary>Responsible for storing the user's Bill-to Account number.</summary>
        BillToAccountNumber = 33,

        /// <summary>Responsible for storing the user's ship-to account number.</summary>
        ShipToAccountNumber = 34,

        /// <summary>Responsible for storing the default purchase order number.</summary>
        PurchaseOrderNumber = 35,

        /// <summary>Responsible for storing the shipping type.</summary>
        ShippingType = 36,

        /// <summary>Responsible for storing the ship to type.</summary>
        ShipToType = 37,

        /// <summary>Responsible for storing the desired language booklit for orders.</summary>
        LanguageBooklet = 38,
        /// <summary>Responsible for storing the order warranty information.</summary>
        OrderWarranty = 39,

        /// <summary>Responsible for storing the repair warranty information.</summary>
        RepairWarranty = 40,

        /// <summary>Responsible for storing the service type (repair/recalibrate).</summary>
        ServiceType = 41,

        /// <summary>Responsible for storing the first line of the ship to address.</summary>
        ShipToAddress1 = 42,

        /// <summary>Responsible for storing the second line of the ship to address.</summary>
        ShipToAddress2 = 43,

        /// <summary>Responsible for storing the third line of the ship to address.</summary>
        ShipToAddress3 = 44,

        /// <summary>Responsible for storing the ship to city.</summary>
        ShipToAddress4 = 45,

        /// <summary>Responsible for storing the ship to state.</summary>
        ShipToAddress5 = 46,

        /// <summary>Responsible for storing the user's birthdate (needed for warranty processing).</summary>
        BirthDate = 47,

        /// <summary>Responsible for storing the user's preferred earphone tansducer type.</summary>
        TransducerType = 48,

        /// <summary>Responsible for storing the conversion method used for dB HL display.</summary>
        HLtoSPLConversion = 49,

        /// <summary>Responsible for storing the conversion method used for SPL-rear ear to 2cc cavity.</summary>
        RearEarTo2ccCouplerConversion = 50,

        /// <summary>Responsible for storing the maximum output equation selection.</summary>
        MaximumOutput = 51,

        /// <summary>Responsible for storing a custom speech spectrum.</summary>
        SpeechSpectrum = 52,

        /// <summary>Responsible for storing the user's preferred hearing aid circuit type in EM.</summary>
        HearingAidCircuit = 53,

        /// <summary>Responsible for storing whether adult or pediatric targets are to be used in Inspire.</summary>
        TargetAudience = 54,

        /// <summary>Responsible for storing the local dependent Inspire language used.</summary>
        Locale = 55,

        /// <summary>Responsible for storing the fitting screen view either EXPERT or SIMPLE</summary>
        DefaultFittingScreenView = 56,

        /// <summary>Responsible for storing the enable SessionDesc prompt.</summary>
        EnableSessionDescriptionPrompt = 57,

        /// <summary>Responsible for storing whether or not to show Max Output curve on EM Graph by default</summary>
        DisplayMaxOutputCurve = 58,

        /// <summary>
        /// Every member carries an explicit number, and the numbers have gaps (1 to 3, 7 and 8, 59,
        /// 62 to 64 and others), so a new member needs its own unused number rather than one of the
        /// skipped ones.
        /// </summary>
        LaunchMediaPlayerAutomatically = 60,   
        
        /// <summary>
        /// This summary and the one on the next line sit after the member on the same line, so they
        /// document the member that follows them, not this one.
        /// </summary>
        IncludeMaxOutputInBestFit = 61,     /// <summary>Responsible for storing whether or not to check MPO when doing Best Fit.</summary>
        /// <summary>
        /// The trailing summary here attaches to Contact below, not to
        /// ShowMatricesInSelectProducts.
        /// </summary>
        ShowMatricesInSelectProducts = 65,   /// <summary>Responsible for storing whether or not to add matrices to the select products screen.</summary>
        /// <summary>
        /// Contact and OnDemandURL are the only members whose names suggest free text rather than a
        /// flag or selection; the enum itself fixes no type for the value.
        /// </summary>
        Contact = 66,

        /// <summary>
        /// A second NAL-NL1 formula entry, separate from FittingFormulaNALNL1 (19); the two numbers
        /// must stay distinct.
        /// </summary>
        FittingFormulaNALNL1Zenrovio = 67,

        /// <summary>
        /// The six SoundView options take consecutive numbers 68 to 73, so any insertion between
        /// them needs a number from outside this run.
        /// </summary>
        UseSpeechForSoundView = 68,
        DisplayAudiometricThresholdsForSoundView = 69,
        DisplaySoftTargetResponseForSoundView = 70,
        DisplayAverageTargetResponseForSoundView = 71,
        DisplayLoudTargetResponseForSoundView = 72,
        DisplayMaxOutputForSoundView = 73,

        DisplayMediaPlayerWaveform = 74,
        DisplayMediaPlayerPicture = 75,

        /// <summary>
        /// Autofit options occupy 76 to 82; 83 to 88 are unused, and the next member takes 89.
        /// </summary>
        AutomaticFirstFit = 76,
        AutofitRealEar = 77,
        AutofitAFI = 78,
        AutofitBestFit = 79,
        AutofitResetDataLog = 80,
        AutofitSelfCheck = 81,
        AutofitFollowUpReminder = 82,
        FittingFormulaDSLIO5 = 89,

        ShowOrderIncentive = 91,

        /// <summary>
        /// Report header options take 92 to 97; the include toggles for the same header were added
        /// later at 207 to 209.
        /// </summary>
        ReportHeaderSelectedOption = 92,    
        ReportHeaderImageFile = 93,         
        ReportHeaderTextLine1 = 94,         
        ReportHeaderTextLine2 = 95,         
        ReportHeaderTextLine3 = 96,         
        ReportHeaderTextLine4 = 97,         

        /// <summary>
        /// The DSL v5 options run from 98 to 100, alongside FittingFormulaDSLIO5 at 89.
        /// </summary>
        DSLv5Audiometry = 98,               
        DSLv5UsenHL = 99,                   
        DSLv5nHLeHLConversion = 100,

        AutomaticCheckFFU = 101,

        FittingFormulaGreener = 102,

        ShowModelingGrid = 103,

        /// <summary>
        /// Product value pairs count down here: value 4 takes 104 and 105, value 1 takes 110 and
        /// 111. Values 5 to 7 continue upward from 154.
        /// </summary>
        ProductValue4Selected = 104,
        ProductValue4Notes = 105,

        ProductValue3Selected = 106,
        ProductValue3Notes = 107,

        ProductValue2Selected = 108,
        ProductValue2Notes = 109,

        ProductValue1Selected = 110,
        ProductValue1Notes = 111,

        /// <summary>
        /// Hearing-aid style flags are scattered across the range: 112 to 116, 132, 152, 153, 160,
        /// 172 to 174 and 176 to 180. Their names cannot be used to predict their numbers.
        /// </summary>
        StyleCICSelected = 112,
        StyleITCSelected = 113,
        StyleITESelected = 114,
        StyleHSSelected = 115,
        StyleRICSelected = 116,

        DefaultDigitalVCRange = 117,

        #region AutoRemPreferences

        /// <summary>
        /// AutoREM input levels, display options and the default experience level take the
        /// contiguous block 118 to 128; 129 is skipped.
        /// </summary>
        AREInputSelectSoftSpeech = 118,
        AREInputSelectAverageSpeech = 119,
        AREInputSelectLoudSpeech = 120,

        AREDisplayOptionsSoftResponse = 121,
        AREDisplayOptionsAverageResponse = 122,
        AREDisplayOptionsLoudResponse = 123,

        AREDisplayOptionsTargets = 124,
        AREDisplayOptionsTargetRegions = 125,
        AREDisplayOptionsAudiometricThresholds = 126,
        AREDisplayOptionsUnaidedSpeech = 127,

        ExperienceManagerDefaultLevel = 128,


        #endregion AutoRemPreferences

        /// <summary>Responsible for storing whether or not to display the messageBox when clicking the FF = or >> button in header</summary>
        DisplayAREFFChangeMessage = 130,

        StyleBTESelected = 132,

        DefaultFineTuningToAdvancedView = 133,

        MuteDeviceAutomatically = 134,

        /// <summary>
        /// The tips-for-success members also include the custom text 2 line and the two
        /// pre-populated lines at 165 to 167.
        /// </summary>
        TipsForSuccessTextLineCustom = 135,
        IncludeTipsForSuccessText1 = 136,
        IncludeTipsForSuccessText2 = 137,
        IncludeTipsForSuccessText3 = 138,
        IncludeTipsForSuccessTextCustom = 139,

        OnDemandURL = 140,

        /// <summary>Responsible for storing whether or not to track data for improved reporting</summary>
        TrackUsageData = 141,

        /// <summary>
        /// The numbers 142 to 145 are unused, so the run jumps from 141 to 146.
        /// </summary>
        AccountNumberRemindMe = 146,

        SharcEnvironment = 147,

        IgnoreSerialNumberList = 148,

        ShowDiscoveryToast = 149,

        DisplayNavBarExpanded = 150,

        FittingSummaryCommentsExpanded = 151,

        StyleMiniBTESelected = 152,

        StyleIICSelected = 153,

        ProductValue5Selected = 154,
        ProductValue5Notes = 155,

        ProductValue6Selected = 156,
        ProductValue6Notes = 157,

        ProductValue7Selected = 158,
        ProductValue7Notes = 159,

        StyleOpalRICSelected = 160,

        AccessoryAdvancedRemoteSelected = 161,
        AccessoryIntermediateRemoteSelected = 162,
        AccessoryBasicRemoteSelected = 163,

        AccessoryTVStreamerSelected = 164,
        /// <summary>
        /// 168 is unused; SubjectiveSpaceUpdateModelOnMouseMove takes 169.
        /// </summary>
        TipsForSuccessTextLineCustom2 = 165,
        TipsForSuccessTextLinePrePopulated1 = 166,
        TipsForSuccessTextLinePrePopulated2 = 167,

        SubjectiveSpaceUpdateModelOnMouseMove = 169,

        SubjectiveSpaceAllowRemote = 170,

        /// <summary>
        /// NAL-NL2 comes long after NAL-NL1 (19), so members belonging to one feature are not
        /// grouped by number.
        /// </summary>
        FittingFormulaNALNL2 = 171,

        StyleRIC10Selected = 172,
        StyleRIC13Selected = 173,
        StylePowerBTESelected = 174,
        AccessoryCPEDSelected = 175,

        StyleOpalRIC13Selected = 176,
        StyleOpalCICSelected = 177,
        StyleOpalITCSelected = 178,
        StyleOpalHSSelected = 179,
        StyleOpalITESelected = 180,

        NonDefaultFittingFormula = 181,

        RFProfileCountry = 182,
        EnableReserveGainChangedPrompt = 183,
        
        /// <summary>
        /// True makes the Opal 2 fine-tuning switch start on Table; false or unset makes it start
        /// on Slider.
        /// </summary>
        DefaultFineTuningForOpal2TablesVsSliders = 184, //indicates if, for Opal 2 devices, switch between Table vs Slider FineTuning widget is to 
        // start in "Table" mode.  true means switch starts on Table, false means it starts on Slider (defualt currently/if unset)
        StyleOpalMiniBTESelected = 185,

        /// <summary>
        /// The numbers 186 to 189 continue directly from StyleOpalMiniBTESelected at 185.
        /// </summary>
        HearingAidLockCode = 186,

        VoiceLanguage = 187,
        VoiceLanguageGeneral = 188,

        ApplyDefaultExperienceLevelAtBestFit = 189,

        // This preference does nothing, but is here to allow Inspire to run without deleting the preferences
        // file generated by the version of Noah it is associated with.
        DummyPreference = 190,
        /// <summary>
        /// It lies between the two dummy members, 190 and 192, whose removal would break reading a
        /// preferences file that still contains them.
        /// </summary>
        StyleOpalBTESelected = 191,
        // Again, this preference does nothing, but is here to allow Inspire to run without deleting the preferences
        // file generated by the version of Noah it is associated with.
        DummyPreference2 = 192,
        /// <summary>
        /// The numbers 194 and 195 are unused.
        /// </summary>
        ShowPatientNamesInToast = 193,

        EnableAutoAcclimatizationAltCurveMode = 196,

        /// <summary>Responsible for storing the current mode the application is in. So far this is Full and LITE mode.</summary>
        InspireMode= 197,

        /// <summary>
        /// These two related flags take consecutive numbers 198 and 199.
        /// </summary>
        IgnoreFittingFormulaConflictFlag = 198,
        IgnoreFittingFormulaConflictFlagUseDefault = 199,


        /// <summary>Responsible for storing the user preference for Adjust up and Adjust down user control on the fitting
        /// </summary>
        SupportDownUpUserControl = 200,

        /// <summary>Responsible for storing the user preference for Adjust left equal right increase decrease user control on the fitting
        /// </summary>
        SupportLeftRaiseRightLowerUserControl = 201,

        /// <summary>Responsible for storing the user preference for sprinkler increase user control on the fitting
        /// </summary>
        SupportSprinklerIncreaseUserControl = 202,

        /// <summary>Responsible for storing the user preference for NavigationBarOrder on the fitting
        ///  format is item X of the NavigationBar.  I.e. because i only use 5 items the order will be 
        ///   c:0;p:1;g:2;c:3;p:4;
        /// 
        /// items can be added to insert between available items and the code will try to always insert
        /// in the same order as we currently have Unless the existing order was modified 
        /// in which case  we will respect that order and insert the new item in the beginning
        /// when in doubt.
        /// </summary>
        NavBarOrder = 203,

        /// <summary>Responsible for storing the user preference for NavigationBarOrder on the fitting for
        /// the INSPIRE LITE interface
        /// </summary>
        NavBarInspireLiteOrder = 204,

        /// <summary>Responsible for storing the user preference for NavigationBarOrder hidden items.
        /// items in here will not be in the toSwap nor toRight collections. It is automatically managed
        /// but can also be removed via the Preferences
        /// </summary>
        NavBarHiddenItems = 205,

        /// <summary>Responsible for showing or hiding the user controls popup when clicking on 
        /// Device LTE, or ProInHear
        /// </summary>
        ShowUserControlsPopup = 206,

        /// <summary>Responsible for storing toggle for including the patient name in the report header</summary>
        ReportHeaderIncludePatientName = 207,

        /// <summary>Responsible for storing toggle for including the session date in the report header</summary>
        ReportHeaderIncludeSessionDate = 208,

        /// <summary>Responsible for storing toggle for including the patient date of birth in the report header</summary>
        ReportHeaderIncludePatientDateOfBirth = 209,

        /// <summary>
        /// Text entries 210 to 217 pair by position with the include flags 218 to 225: text N
        /// matches include N, eight numbers later.
        /// </summary>
        DeviceGuideTipsForSuccessText1 = 210,

        DeviceGuideTipsForSuccessText2 = 211,

        DeviceGuideTipsForSuccessText3 = 212,

        DeviceGuideTipsForSuccessText4 = 213,

        DeviceGuideTipsForSuccessText5 = 214,

        DeviceGuideTipsForSuccessText6 = 215,

        DeviceGuideTipsForSuccessText7 = 216,

        DeviceGuideTipsForSuccessText8 = 217,

        DeviceGuideTipsForSuccessInclude1 = 218,

        DeviceGuideTipsForSuccessInclude2 = 219,

        DeviceGuideTipsForSuccessInclude3 = 220,

        DeviceGuideTipsForSuccessInclude4 = 221,

        DeviceGuideTipsForSuccessInclude5 = 222,

        DeviceGuideTipsForSuccessInclude6 = 223,

        DeviceGuideTipsForSuccessInclude7 = 224,

        DeviceGuideTipsForSuccessInclude8 = 225,

        /// <summary>
        /// From 226 upward every member is consecutive with no gaps, up to 245.
        /// </summary>
        Region = 226,

        Country = 227,

        FittingFormulaMedtronic = 228,

        OneWayMemoryLinking = 229,

        SaveFastData = 230,

        FittingFormulaSHA = 231,

        RemoteCloudProgramming = 232,

        ApplyAutoGainAdjust = 233,

        AutoREMSelectedIMCServer = 234,

        AutoREMIncludeSoftInputLevel = 235,

        AutoREMIncludeLoudInputLevel = 236,

        AutoREMMaxSoundLevel = 237,

        ShowTinnitusWizardPopup = 238,

        DefaultAudioSource = 239,

        DefaultVideoSource = 240,

        AutoREMScanForVerifits = 241,

        AutoREMIPAddressFrom = 242,

        AutoREMIPAddressTo = 243,

        AutoREMSelectedToolStimulus = 244,

        /// <summary>
        /// This is the highest number in use; the next new member would take 246.
        /// </summary>
        EnableHardwareAcceleration = 245,

        // Members that the user preference facades (Zenrovio.Inspire.Framework.UserPreferencesLogicCore) name.
        FittingFormula_Pelvitix = 246,
        FittingFormula_Mild = 247,
        FittingFormula_ModBTE = 248,
        FittingFormula_Subclass80 = 249,
        FittingFormula_MildINV = 250,
        FittingFormula_Milano = 251,
        FittingFormula_Occlusion = 252,
        FittingFormula_Custom = 253,
        FittingFormula_Pediatric = 254,
        FittingFormula_Moderate = 255,
        FittingFormula_Subclass50 = 256,
        FittingFormula_Subclass60 = 257,
        FittingFormula_Adult = 258,
        HiddenFittingFormulas = 259,
        IsExperienceManagerEnabled = 260,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        TargetsDSLv5_ABR_nHL_eHL = 261,
        TargetsDSLv5_TransducerType = 262,
        TargetsDSLv5_nHL_To_eHL = 263,
        TargetsDefaultGain = 264,
        TargetsDefaultLimits = 265,
        TargetsDesiredTargetFormat = 266,
        // Named by the framework MVC (Zenrovio.Inspire.Framework.MVC).
        ProductCatalog = 267,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        REALEAR_INPUT_OPTION_SOFT = 268,
        TeslaMaxSoundLevel = 269,
        TeslaMeasureLoud = 270,
        TeslaMeasureSoft = 271,
        TeslaSelectedStimulus = 272,
        TeslaSelectedTool = 273,
        // Names that Zenrovio.Inspire.Main uses.
        AppTargetsDefaultFormula = 274,
        Ear = 275,
        FormulaRegularized = 276,
        Language = 277,
        RealEarRowDisabled = 278,
        ShippingTab_BillToAccountOptions = 279,
        ShippingTab_ShipToAccountOptions = 280,
        eUserPreference_AutoPathWizard_AFI = 281,
        eUserPreference_AutoPathWizard_BestFit = 282,
        eUserPreference_AutoPathWizard_LanguageSection = 283,
        eUserPreference_AutoPathWizard_REM = 284,
        eUserPreference_AutoPathWizard_ResetDataLog = 285,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        DisableMixedIncompatibleConnections = 286,
        Wireless320KHzNBDeploymentEnabled = 287
    }
    #endregion UserPreference Enumerations
}
