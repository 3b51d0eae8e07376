namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    /// <summary>
    /// Represents constant values.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Group ID for Battery Size grouping.
        /// </summary>
        public const int GROUP_ID_BATTERY_SIZE = 19;

        /// <summary>
        /// Group ID for Canal Length grouping.
        /// </summary>
        public const int GROUP_ID_CANAL_LENGTH = 40;

        /// <summary>
        /// Group ID for Canal Length grouping - Xano products
        /// </summary>
        public const int GROUP_ID_CANAL_LENGTH_XANO = 879;

        /// <summary>
        /// Group ID for Case Color grouping.
        /// </summary>
        public const int GROUP_ID_CASE_COLOR = 78;

        /// <summary>
        /// Group ID for CROS options grouping.
        /// </summary>
        public const int GROUP_ID_CROS_OPTIONS = 22;

        /// <summary>
        /// Group ID for Directional grouping.
        /// </summary>
        public const int GROUP_ID_DIRECTIONAL = 23;

        /// <summary>
        /// Group ID for Dispenser Controls grouping.
        /// </summary>
        public const int GROUP_ID_DISPENSER_CONTROLS = 36;

        /// <summary>
        /// Group Id for Docurad DX Trimmer grouping.
        /// </summary>
        public const int GROUP_ID_DX_TRIMMER = 141;

        /// <summary>
        /// Group ID for Earhook grouping - Xano products
        /// </summary>
        public const int GROUP_ID_EARHOOK = 321;

        /// <summary>
        /// Group ID for Earmold Color.
        /// </summary>
        public const int GROUP_ID_EARMOLD_COLOR = 223;

        /// <summary>
        /// Group ID for Faceplate Color grouping.
        /// </summary>
        public const int GROUP_ID_FACEPLATE_COLOR = 6;

        /// <summary>
        /// Group ID for Faceplate Designations grouping.
        /// </summary>
        public const int GROUP_ID_FACEPLATE_DESIGNATION = 32;

        /// <summary>
        /// Group ID for Faceplate Options grouping.
        /// </summary>
        public const int GROUP_ID_FACEPLATE_OPTIONS = 15;

        /// <summary>
        /// Group ID for FlexShell options.
        /// </summary>
        public const int GROUP_ID_FLEXSHELL = 51;

        /// <summary>
        /// Group ID for Football CROS options.
        /// </summary>
        public const int GROUP_ID_FOOTBALL_CROS = 79;

        /// <summary>
        /// Group ID for General Pots grouping.
        /// </summary>
        public const int GROUP_ID_GENERAL_POTS = 36;

        /// <summary>
        /// Group ID for General Switches.
        /// </summary>
        public const int GROUP_ID_GENERAL_SWITCH = 24;

        /// <summary>
        /// Group ID for General Switches - Xano
        /// </summary>
        public const int GROUP_ID_GENERAL_SWITCHES = 24;

        /// <summary>
        /// Group ID for Locks options.
        /// </summary>
        public const int GROUP_ID_LOCKS = 50;

        /// <summary>
        /// Group ID for Memory Switches.
        /// </summary>
        public const int GROUP_ID_MEMORY_SWITCHES = 69;

        /// <summary>
        /// Group ID for Microphone Cover.
        /// </summary>
        public const int GROUP_ID_MICROPHONE_COVER = 25;

        /// <summary>
        /// Group ID for memory settings.
        /// </summary>
        public const int GROUP_ID_MULTIMEMORY = 2;

        /// <summary>
        /// Group ID for On/Off switch.
        /// </summary>
        public const int GROUP_ID_ONOFF_SWITCH = 67;

        /// <summary>
        /// Group Id for Receiver Color.
        /// </summary>
        public const int GROUP_ID_RECEIVER_COLOR = 482;

        /// <summary>
        /// Group ID for Receiver Length grouping.
        /// </summary>
        public const int GROUP_ID_RECEIVER_LENGTH = 481;

        /// <summary>
        /// Group Id for RIC Remake Product Flow
        /// </summary>
        public const int GROUP_ID_REMAKE = 75;

        /// <summary>
        /// Group ID for Shell Coating grouping.
        /// </summary>
        public const int GROUP_ID_SHELL_COATING = 48;

        /// <summary>
        /// Group ID for Shell Color grouping.
        /// </summary>
        public const int GROUP_ID_SHELL_COLOR = 5;

        /// <summary>
        /// Group ID for Shell Dip grouping.
        /// </summary>
        public const int GROUP_ID_SHELL_DIP = 16;

        /// <summary>
        /// Group ID for Shell Length grouping.
        /// </summary>
        public const int GROUP_ID_SHELL_LENGTH = 49;

        /// <summary>
        /// Group ID for Shell Material grouping.
        /// </summary>
        public const int GROUP_ID_SHELL_MATERIAL = 14;

        /// <summary>
        /// Group ID for Shell grouping.
        /// </summary>
        public const int GROUP_ID_SHELL_OPTIONS = 7;

        /// <summary>
        /// Group Id for Packaging
        /// </summary>
        public const int GROUP_ID_SHELL_PROCESS = 76;

        /// <summary>
        /// Group ID for Telecoil.
        /// </summary>
        public const int GROUP_ID_TELECOIL = 8;

        /// <summary>
        /// Group ID for Vent grouping.
        /// </summary>
        public const int GROUP_ID_VENT = 31;

        /// <summary>
        /// Group ID for Vent grouping - Xano products
        /// </summary>
        public const int GROUP_ID_VENT_XANO = 875;

        /// <summary>
        /// Group ID for Options grouping.
        /// </summary>
        public const int GROUP_ID_VENTOPTIONS = 5;

        /// <summary>
        /// Group ID for Options grouping.
        /// </summary>
        public const int GROUP_ID_VENTOPTIONS_XANO = 882;

        /// <summary>
        /// Group ID for Volume Control grouping.
        /// </summary>
        public const int GROUP_ID_VOLUME_CONTROL = 21;

        /// <summary>
        /// Group ID for Wax Bell.
        /// </summary>
        public const int GROUP_ID_WAX_BELL = 34;

        /// <summary>
        /// Group ID for Wax Prevention.
        /// </summary>
        public const int GROUP_ID_WAX_PREVENTION = 33;

        /// <summary>
        /// Option ID for Autocoil.
        /// </summary>
        public const int OPTION_ID_AUTOCOIL = 326;

        /// <summary>
        /// Option ID for Autocoil/S.
        /// </summary>
        public const int OPTION_ID_AUTOCOIL_s = 327;

        /// <summary>
        /// Option ID Directional Microphone.
        /// </summary>
        public const int OPTION_ID_DIRECTIONAL_MICROPHONE = 285;

        /// <summary>
        /// Option ID for Directional PDI.
        /// </summary>
        public const int OPTION_ID_DIRECTIONAL_PDI = 802;

        /// <summary>
        /// Option ID for Directional SDP.
        /// </summary>
        public const int OPTION_ID_DIRECTIONAL_SDP = 842;

        /// <summary>
        /// Option ID for Dispenser Scanned Impressions.
        /// </summary>
        public const int OPTION_ID_DISPENSER_SCANNED_IMPRESSIONS = 1562;

        /// <summary>
        /// Option ID for Multi Colored Earmold
        /// </summary>
        public const int OPTION_ID_EARMOLD_SWIRL_COLORS = 1478;

        /// <summary>
        /// Option ID for Full Faceplate.
        /// </summary>
        public const int OPTION_ID_FF = 40;
        /// <summary>
        /// Option IDs are compile-time constants, so callers in other assemblies carry a copy of
        /// each value; changing a number here only reaches them after they are recompiled.
        /// </summary>
        public const int OPTION_ID_FOUR_MEMORY = 1609;
        /// <summary>
        /// These three IDs are consecutive, 175, 176 and 177, but each is referred to by its own
        /// name; a range check would include any ID later added between them.
        /// </summary>
        public const int OPTION_ID_IB = 175;
        public const int OPTION_ID_IC = 176;
        public const int OPTION_ID_ID = 177;

        /// <summary>
        /// Option ID for Induction Coil.
        /// </summary>
        public const int OPTION_ID_INDUCTION_COIL = 1832;

        /// <summary>
        /// Option ID for Long Canal.
        /// </summary>
        public const int OPTION_ID_LONG_CANAL = 56;

        /// <summary>
        /// Option ID for Microphone Cover MCV.
        /// </summary>
        public const int OPTION_ID_MICROPHONE_COVER_MCV = 1852;

        /// <summary>
        /// Option ID Microphone Protector MPR.
        /// </summary>
        public const int OPTION_ID_MICROPHONE_PROTECTOR_MPR = 1912;

        /// <summary>
        /// Option ID for MultiMemory.
        /// </summary>
        public const int OPTION_ID_MULTI_MEMORY = 357;

        /// <summary>
        /// Option ID for Multi Memory Switch.
        /// </summary>
        public const int OPTION_ID_MULTI_MEMORY_SWITCH = 1606;

        /// <summary>
        /// Option ID for Multi Memory Switch Small.
        /// </summary>
        public const int OPTION_ID_MULTI_MEMORY_SWITCH_SMALL = 2082;

        /// <summary>
        /// Option ID for memory button
        /// </summary>
        public const int OPTION_ID_MULTI_MEMORY_BUTTON = 3102;

        /// <summary>
        /// Option ID for No Volume Control.
        /// </summary>
        public const int OPTION_ID_NO_VOLUME_CONTROL = 191;

        /// <summary>
        /// Option ID for No Wax Protection.
        /// </summary>
        public const int OPTION_ID_NO_WAX_PROTECTION = 1341;
        /// <summary>
        /// One memory (1607) is a separate ID from OPTION_ID_SINGLE_MEMORY (356), so a check for a
        /// single memory has to name the one it means.
        /// </summary>
        public const int OPTION_ID_ONE_MEMORY = 1607;

        /// <summary>
        /// Option ID for Programmable Autocoil.
        /// </summary>
        public const int OPTION_ID_PROG_AUTOCOIL = 255;

        /// <summary>
        /// Option ID for Programmable Autocoil /S.
        /// </summary>
        public const int OPTION_ID_PROG_AUTOCOIL_S = 256;

        /// <summary>
        /// Option ID for Programmable Auto Telephone Response.
        /// </summary>
        public const int OPTION_ID_PROGRAMMABLE_AUTO_TELEPHONE_RESPONSE = 1507;

        /// <summary>
        /// Option ID for Programmable Autocoil.
        /// </summary>
        public const int OPTION_ID_PROGRAMMABLE_AUTOCOIL = 255;

        /// <summary>
        /// Option ID for Programmable Telecoil.
        /// </summary>
        public const int OPTION_ID_PROGRAMMABLE_TELECOIL = 286;

        /// <summary>
        /// Option ID for Screw Set Volume Control.
        /// </summary>
        public const int OPTION_ID_SCREW_SET_VOLUME_CONTROL = 89;
        /// <summary>
        /// Volume control IDs are not ordered by size. For example, 3 mm is 2081, 4 mm is 3049 and
        /// 5 mm is 662, so a size cannot be worked out from the number.
        /// </summary>
        public const int OPTION_ID_3MM_VOLUME_CONTROL = 2081;
        /// <summary>
        /// The 4 mm CVC volume control is 31, far below the other 4 mm entries, 3049 and 3061.
        /// </summary>
        public const int OPTION_ID_4MM_CVC_VOLUME_CONTROL = 31;
        public const int OPTION_ID_4MM_VOLUME_CONTROL = 3049;
        public const int OPTION_ID_5MM_VOLUME_CONTROL = 662;
        /// <summary>
        /// The digital sizes are consecutive: 3 mm is 3060, 4 mm is 3061 and 5 mm is 3062. The
        /// analogue sizes above follow no such pattern.
        /// </summary>
        public const int OPTION_ID_3MM_DIGITAL_VOLUME_CONTROL = 3060;
        public const int OPTION_ID_4MM_DIGITAL_VOLUME_CONTROL = 3061;
        public const int OPTION_ID_5MM_DIGITAL_VOLUME_CONTROL = 3062;
        /// <summary>
        /// The push-button volume control is a separate option from every sized control in this
        /// block.
        /// </summary>
        public const int OPTION_ID_PVB_PUSHBUTTON_VOLUME_CONTROL = 3136;

        /// <summary>
        /// Option ID for Short Canal.
        /// </summary>
        public const int OPTION_ID_SHORT_CANAL = 83;

        /// <summary>
        /// Option ID for Single Memory.
        /// </summary>
        public const int OPTION_ID_SINGLE_MEMORY = 356;
        /// <summary>
        /// Two memory (1608) lies between one (1607) and four (1609).
        /// </summary>
        public const int OPTION_ID_TWO_MEMORY = 1608;

        /// <summary>
        /// Option Id for Pediatric Packaging
        /// </summary>
        public const int OPTION_ID_PEDIATRIC_PACKAGING = 3132;

        /// <summary>
        /// Option Id for Admiral AP Matrix 60 tip
        /// </summary>
        public const int OPTION_ID_AP_MATRIX_60 = 3092;

        /// <summary>
        /// Option Id for Admiral AP Matrix 71 tip
        /// </summary>
        public const int OPTION_ID_AP_MATRIX_71 = 3093;

        /// <summary>
        /// Option Id for Admiral Red and Blue tip combined
        /// </summary>
        public const int OPTION_ID_REDBLUE_TIP_COMBINED = 3094;

        /// <summary>
        /// Option Id for Admiral Hear Clear faceplate
        /// </summary>
        public const int OPTION_ID_HEARCLEAR_PLATE = 3082;

        /// <summary>
        /// Option Id for Admiral Hear Clear color by HCB
        /// </summary>
        public const int OPTION_ID_HEARCLEAR_HCB = 3131;

        /// <summary>
        /// Option Id for Admiral Hear Clear color by HBI
        /// </summary>
        public const int OPTION_ID_HEARCLEAR_HBI = 3628;

        /// <summary>
        /// Option Id for destiny 1600 red tip.
        /// </summary>
        public const int OPTION_ID_RED_TIP = 728;

        /// <summary>
        /// Option Id for destiny 1600 blue tip.
        /// </summary>
        public const int OPTION_ID_BLUE_TIP = 729;
        /// <summary>
        /// The shallow shell ID is a single option value, like the long canal (56) and short canal
        /// (83) IDs.
        /// </summary>
        public const int OPTION_ID_SHALLOW_SHELL = 86;

        /// <summary>
        /// Option ID for CL3.
        /// </summary>
        public const int OPTION_ID_CL3 = 265;

        /// <summary>
        /// Option ID for Xano Telecoil - TRN
        /// </summary>
        public const int OPTION_ID_TRN_XANO = 3879;

        /// <summary>
        /// Group ID for Custom Shell options.
        /// </summary>
        public const int OPTION_GROUP_ID_EM_SHELL_OPTIONS = 529;

        /// <summary>
        /// Product Style Id for RIC Absolute Power products.
        /// </summary>
        public const int PRODUCT_STYLE_ID_RIC_ABSOLUTE_POWER = 4;

        /// <summary>
        /// Product Earmold Style Id for RIC Absolute Power products.
        /// </summary>
        public const int PRODUCT_EARMOLD_STYLE_ID_RIC_ABSOLUTE_POWER = 174;

        /// <summary>
        /// Product Line Id for RIC Absolute Power products.
        /// </summary>
        public const int PRODUCT_LINE_ID_RIC_ABSOLUTE_POWER = 7353;

        /// <summary>
        /// Product Family Id for Destiny 1600 products.
        /// </summary>
        public const int PRODUCT_FAMILY_ID_DESTINY1600 = 728;

        /// <summary>
        /// Product Family Id for Destiny 1600 PDI products.
        /// </summary>
        public const int PRODUCT_FAMILY_ID_DESTINY1600_PDI = 729;

        /// <summary>
        /// Product Family Id for Magnum Automatic products.
        /// </summary>
        public const int PRODUCT_FAMILY_ID_MAGNUM_AUTOMATIC = 28;

        /// <summary>
        /// Product Family Id for Magnum Digital products.
        /// </summary>
        public const int PRODUCT_FAMILY_ID_MAGNUM_DIGITAL_V1 = 681;

        /// <summary>
        /// Product Family Id for Magnum Digital products.
        /// </summary>
        public const int PRODUCT_FAMILY_ID_MAGNUM_DIGITAL_V2 = 260;

        /// <summary>
        /// Product Family Id for Magnum Ultra products.
        /// </summary>
        public const int PRODUCT_FAMILY_ID_MAGNUM_ULTRA = 461;

        /// <summary>
        /// Product Family Id for Sound Scope products.
        /// </summary>
        public const int PRODUCT_FAMILY_ID_SOUNDSCOPE = 29;

        /// <summary>
        /// Product Family Id for Wifi RIC products.
        /// </summary>
        public const int PRODUCT_FAMILY_ID_RIC_ABSOLUTE_POWER = 706;

        /// <summary>
        /// Product Family Id for Power RIC 6pin products.
        /// </summary>
        public const int PRODUCT_FAMILY_ID_RIC_POWER_6PIN = 1350;

    }
}
