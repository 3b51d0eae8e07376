/*
 * Numeric identifiers attached to menu items. FileClose is 1; every other member is a hexadecimal
 * value between 0x8021 and 0x808e. Members are grouped by name in the source but their values are
 * not in order, so check the values already in use before adding one; two members with the same
 * value cannot be told apart, since Enum.ToString returns only one name for that value.
 */
namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Values used to associate with menu items
    /// </summary>
    public enum MenuItemEnum
    {
        FileClose = 1,

        Preferences_General = 0x8021,
        Preferences_Target = 0x8022,
        /// <summary>
        /// Its value, 0x808a, lies near the top of the range, apart from the other Preferences
        /// values that begin at 0x8021.
        /// </summary>
        Preferences_AutoRealEar = 0x808a,
        Preferences_Shipping = 0x8025,
        Preferences_AudioFileMgmt = 0x8052,
        Preferences_SoundView = 0x805b,
        Preferences_Updates = 0x8064,
        Preferences_Reports = 0x8068,
        Preferences_Wireless = 0x8074,	

        Tools_Communications = 0x8028,
        Tools_Communications_Wireless = 0x8084,
        Tools_ResetDataLog = 0x8056,
        Tools_SoundCalibration = 0x8057,
        Tools_UpgradeFirmware = 0x8069,

        Display_GraphToolBox = 0x802a,
        Display_GV_2CG = 0x802c,
        Display_GV_2CSPL = 0x802d,
        Display_GV_SIG = 0x8031,
        Display_GV_SRESPL = 0x8032,
        Display_ModelDataExport = 0x8033,
        Display_GV_Multicurve = 0x8034,
        Display_GO_RTM = 0x806b,

        Display_Speech = 0x805d,
        Display_Sinusoid = 0x805e,
        Display_Input = 0x807c,

        // Help
        Help_PFS_PFS = 0x8037,
        Help_PFS_ZenrovioOnline = 0x803b,
        Help_PFS_StarLink = 0x8058,
        Help_PFS_About = 0x803a,
        Help_PFS_CablesAndConnectors = 0x805c,
        Help_DSLv5_About = 0x806a,

        // clipboard functions
        Edit_CopyLTOR = 0x8040,
        Edit_CopyRTOL = 0x8041,	
        Edit_Redo = 0x8044,
        Edit_Undo = 0x8045,	
        /// <summary>
        /// Display and Tools members sit here among the Edit group; their place in the source
        /// carries no meaning, only the values matter.
        /// </summary>
        Display_TechnicalToolbox = 0x8049,
        Tools_MediaPlayer = 0x805a,
        
        //Email Support
        Help_EMailSupport = 0x8051,
        Help_EMailSupportAudiology = 0x8059,	
        /// <summary>
        /// Separators are given ids like commands, one member per separator.
        /// </summary>
        Help_EmailSupport_Separator = 0x8066,		
        
        Zenrovio_New = 0x8054,	
        Zenrovio_Open = 0x8042,	
        Zenrovio_Save = 0x8043,	
        Zenrovio_SaveAs = 0x8053,	
        Zenrovio_Print = 0x8046,
        Zenrovio_PrintSeparator = 0x8065,
        Separator = 0x8055,	

        Tools_OpenCustomUITestScreen = 0x805f,

        Tools_AutomaticFitWizard = 0x8061,
        Help_Updater_CheckForUpdates = 0x8060,
        Help_Updater_Separator = 0x8062,	

        Tools_Pediatric_AutoPath = 0x8073,
        Tools_SetToShipSettings =  0x8075,
        Tools_WirelessDiagnostics = 0x8076,

        Tools_StartRemoteProgrammer = 0x8077,

        Tools_LiveStyleGuide = 0x8079,
        Tools_SwapFit = 0x807a,

        Tools_ShowTranslations = 0x807b,
        Tools_DeviceAccessSettings = 0x8085,
		
		Tools_SerialNumberOverride = 0x807e,
        Help_T2RemoteProgramming = 0x807d,
        Tools_FeedbackManager = 0x807f,

        Tools_SurroundTown = 0x8080,
        Preferences_Configuration = 0x8083,
        Help_EndUserLicenseAgreement = 0x8086,
        Help_CloudProgrammingPatientConsent = 0x8087,
        Display_DeviceGain = 0x8088,
        Tools_ClearRealEarMeasurement = 0x8089,
        Tools_CloudEnvironment = 0x808b,
        Tools_ShipMode = 0x808c,
        Help_ReportAProblem = 0x808d,
        /// <summary>
        /// Highest value in the enum, 0x808e.
        /// </summary>
        Help_PreviousProblemSubmissions = 0x808e
    }
}
