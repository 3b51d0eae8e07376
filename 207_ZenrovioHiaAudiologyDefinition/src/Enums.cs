using ObfAttribute = System.Reflection.ObfuscationAttribute;

namespace Zenrovio.Hia.Audiology.Definition
{
	/// <summary>
	/// Each style has its own numeric ID value.
	/// </summary>
	[ObfAttribute(Exclude = true)]
	public enum Style
	{
		/// <summary>
		/// Values come from stored IDs, so never renumber them. Implicit members follow the last
		/// explicit one: ITC = 2, MiniITC = 3, CIC = 4, LowProfile = 5. The value 6 has no member.
		/// </summary>
		ITE = 1,
		ITC,
		MiniITC,
		CIC,
		LowProfile,
		/// <summary>
		/// HalfShell is pinned to 7 and IIC follows as 8. The value 9 has no member.
		/// </summary>
		HalfShell = 7,
		IIC,
		/// <summary>
		/// Values 11 and 12 have no member. The BTE, OTE and Davinci members below run explicitly
		/// from 13 to 18.
		/// </summary>
		CustomHealthable = 10,
		BTE675 = 13,
        BTE312 = 14,
        BTE13 = 15,
		OTE10 = 16,
		Davinci675 = 17,
		Davinci13 = 18,
        /// <summary>
        /// The jump to 33 leaves 19 to 32 unnamed. RIC10 to RIC13 take 34 to 36.
        /// </summary>
        OTE312 = 33,
        RIC10 = 34,
        RIC312 = 35,
        RIC13 = 36,
        Bte = 37,
        ThinTubeBte = 38,
        FullShell = 39,
        Canal = 40,
        MiniCanal = 41,
        BTE_FillInDemoOnly = 42,
        FullShellRieVented = 43,
        _08HdO = 44,
        _10CIC_UP = 45,
        _16HCO = 46,
        _16HdO = 47,

	}

	/// <summary>
	/// The number that represents ITE is 98.  ITE + 1 = 99 = ITC.  ITC + 1 = 100 = CIC.  CIC + 1 = 101 = BTE.  OTE = 103.  OTE + 1 = 104 = MLD.  MLD + 1 = 105 = RIC.
	/// </summary>
	[ObfAttribute(Exclude = true)]
	public enum ShellCode
	{
		/// <summary>
		/// The value 102 has no member, which is why OTE is pinned to 103. Inserting a member after
		/// BTE without an explicit value would take 102.
		/// </summary>
		ITE = 98,
		ITC,
		CIC,
		BTE,
		OTE = 103,
		MLD,
		RIC,
		Lotus,
		Shell_501,
		OpenCanal,
		TympanicMembrane,
		PluggedCanal,
		ROEXPM,
		CIC_EXPM,
		IIC_EXPM,
		RiteCicInside,
		RiteWTw,
		RiteInTheEar,
		H,
		I,
		C
	}

	/// <summary>
	/// This matches the numeric definition of the AudiologyPackages table exclusively for the AudiologyPackageRevisions.
	/// </summary>
	[ObfAttribute(Exclude = true)]
	public enum CircuitFeaturePackageID
	{
		/// <summary>
		/// The 80 implicit members from here run from 101 to 180, so Four_Memory_VC_IndCoil_AV =
		/// 180. Adding or moving a member anywhere in this run shifts every later ID and breaks the
		/// match with the stored package rows.
		/// </summary>
		One_Memory_Only = 101,
		One_Memory_AV,
		One_Memory_ProgTC,
		One_Memory_ProgTC_AV,
		One_Memory_AutoTC,
		One_Memory_AutoTC_AV,
		One_Memory_ATR,
		One_Memory_ATR_AV,
		One_Memory_VC,
		One_Memory_VC_AV,
		One_Memory_VC_ProgTC,
		One_Memory_VC_ProgTC_AV,
		One_Memory_VC_AutoTC,
		One_Memory_VC_AutoTC_AV,
		One_Memory_VC_ATR,
		One_Memory_VC_ATR_AV,
		Two_Memory_Only,
		Two_Memory_AV,
		Two_Memory_ProgTC,
		Two_Memory_ProgTC_AV,
		Two_Memory_AutoTC,
		Two_Memory_AutoTC_AV,
		Two_Memory_ATR,
		Two_Memory_ATR_AV,
		Two_Memory_VC,
		Two_Memory_VC_AV,
		Two_Memory_VC_ProgTC,
		Two_Memory_VC_ProgTC_AV,
		Two_Memory_VC_AutoTC,
		Two_Memory_VC_AutoTC_AV,
		Two_Memory_VC_ATR,
		Two_Memory_VC_ATR_AV,
		Three_Memory_Only,
		Three_Memory_AV,
		Three_Memory_ProgTC,
		Three_Memory_ProgTC_AV,
		Three_Memory_AutoTC,
		Three_Memory_AutoTC_AV,
		Three_Memory_ATR,
		Three_Memory_ATR_AV,
		Three_Memory_VC,
		Three_Memory_VC_AV,
		Three_Memory_VC_ProgTC,
		Three_Memory_VC_ProgTC_AV,
		Three_Memory_VC_AutoTC,
		Three_Memory_VC_AutoTC_AV,
		Three_Memory_VC_ATR,
		Three_Memory_VC_ATR_AV,
		Four_Memory_Only,
		Four_Memory_AV,
		Four_Memory_ProgTC,
		Four_Memory_ProgTC_AV,
		Four_Memory_AutoTC,
		Four_Memory_AutoTC_AV,
		Four_Memory_ATR,
		Four_Memory_ATR_AV,
		Four_Memory_VC,
		Four_Memory_VC_AV,
		Four_Memory_VC_ProgTC,
		Four_Memory_VC_ProgTC_AV,
		Four_Memory_VC_AutoTC,
		Four_Memory_VC_AutoTC_AV,
		Four_Memory_VC_ATR,
		Four_Memory_VC_ATR_AV,
		One_Memory_IndCoil,
		One_Memory_IndCoil_AV,
		One_Memory_VC_IndCoil,
		One_Memory_VC_IndCoil_AV,
		Two_Memory_IndCoil,
		Two_Memory_IndCoil_AV,
		Two_Memory_VC_IndCoil,
		Two_Memory_VC_IndCoil_AV,
		Three_Memory_IndCoil,
		Three_Memory_IndCoil_AV,
		Three_Memory_VC_IndCoil,
		Three_Memory_VC_IndCoil_AV,
		Four_Memory_IndCoil,
		Four_Memory_IndCoil_AV,
		Four_Memory_VC_IndCoil,
		Four_Memory_VC_IndCoil_AV,

		/// <summary>
		/// The members from here on are pinned explicitly and listed out of numeric order. Check a
		/// new value against every block, because C# accepts duplicate enum values without
		/// complaint.
		/// </summary>
		Four_Memory_CapSwitchVC_ProgTC_AV = 284,

		Four_Memory_CapSwitchVC_IndCoil_AV = 290,

        /// <summary>
        /// One_Memory_DigitalVC_AV is 52.
        /// </summary>
        One_Memory_DigitalVC = 51,
        One_Memory_DigitalVC_AV,

        /// <summary>
        /// This block runs from 65 to 68.
        /// </summary>
        Two_Memory_DigitalVC_AutoTC = 65,
        Two_Memory_DigitalVC_AutoTC_AV,
        Two_Memory_DigitalVC_ATR,
        Two_Memory_DigitalVC_ATR_AV,

        /// <summary>
        /// This block runs from 81 to 84. The values 85 and 86 are unnamed, and the next pin
        /// restarts at 87, ending with Four_Memory_DigitalVC_IndCoil_AV = 90.
        /// </summary>
        Four_Memory_DigitalVC = 81,
        Four_Memory_DigitalVC_AV,
        Four_Memory_DigitalVC_ProgTC,
        Four_Memory_DigitalVC_ProgTC_AV,
        Four_Memory_DigitalVC_ATR = 87,
        Four_Memory_DigitalVC_ATR_AV,
        Four_Memory_DigitalVC_IndCoil,
        Four_Memory_DigitalVC_IndCoil_AV,

        Two_Memory_ATR_FD = 214,


        One_Memory_FD = 201,

        /// <summary>
        /// The value 200 sits just below One_Memory_FD = 201. Neither value collides with the 101
        /// to 180 run.
        /// </summary>
        Five_Memory_VC_IndCoil_AV = 200,

        /// <summary>
        /// The ten Switchless members run from 301 to 310. The implicit count then carries on into
        /// the TouchVC block, which takes 311 to 320.
        /// </summary>
        Four_Memory_Switchless_ATR = 301,
        Four_Memory_Switchless_ATR_AV,
        Four_Memory_Switchless_DigitalVC_ATR,
        Four_Memory_Switchless_DigitalVC_ATR_AV,
        Four_Memory_Switchless_IndCoil,
        Four_Memory_Switchless_IndCoil_AV,
        Four_Memory_Switchless_DigitalVC_IndCoil,
        Four_Memory_Switchless_DigitalVC_IndCoil_AV,
        Four_Memory_Switchless,
        Four_Memory_Switchless_AV,

        Four_Memory_TouchVC,
        Four_Memory_TouchVC_AV,
        Four_Memory_TouchVC_ProgTC,
        Four_Memory_TouchVC_ProgTC_AV,
        Four_Memory_TouchVC_AutoTC,
        Four_Memory_TouchVC_AutoTC_AV,
        Four_Memory_TouchVC_ATR,
        Four_Memory_TouchVC_ATR_AV,
        Four_Memory_TouchVC_IndCoil,
        Four_Memory_TouchVC_IndCoil_AV,

        // Touch Volume Control via Single Capacitor Circuit IDs
        Four_Memory_TouchVCviaSingleCap = 321,
        Four_Memory_TouchVCviaSingleCap_ProgTC = 323,
        Four_Memory_TouchVCviaSingleCap_ProgTC_AV,
        Four_Memory_TouchVCviaSingleCap_AutoTC,
        Four_Memory_TouchVCviaSingleCap_AutoTC_AV,
        Four_Memory_TouchVCviaSingleCap_ATR,
        Four_Memory_TouchVCviaSingleCap_ATR_AV,
        Four_Memory_TouchVCviaSingleCap_IndCoil,
        Four_Memory_TouchVCviaSingleCap_IndCoil_AV,

        // Touch Volume Control via Dual Capacitor Circuit IDs
        Four_Memory_TouchVCviaDualCap = 331,
        Four_Memory_TouchVCviaDualCap_AV,
        Four_Memory_TouchVCviaDualCap_ProgTC,
        Four_Memory_TouchVCviaDualCap_ProgTC_AV,
        Four_Memory_TouchVCviaDualCap_AutoTC,
        Four_Memory_TouchVCviaDualCap_AutoTC_AV,
        Four_Memory_TouchVCviaDualCap_ATR,
        Four_Memory_TouchVCviaDualCap_ATR_AV,
        Four_Memory_TouchVCviaDualCap_IndCoil,
        Four_Memory_TouchVCviaDualCap_IndCoil_AV,
        
        /// <summary>
        /// Implicit numbering runs on from here. ATR_AV = 342, Switchless_ProgTC = 343 and 344, and
        /// Switchless_DigitalVC to its ProgTC_AV take 345 to 348. That chain is why
        /// RockerSwitchVC_ProgTC_AV can be pinned to 349 without a clash.
        /// </summary>
        Four_Memory_RockerSwitchVC_IndCoil_AV = 341,
        Four_Memory_RockerSwitchVC_ATR_AV,

        Four_Memory_Switchless_ProgTC,
        Four_Memory_Switchless_ProgTC_AV,

        Four_Memory_Switchless_DigitalVC,
        Four_Memory_Switchless_DigitalVC_AV,
        Four_Memory_Switchless_DigitalVC_ProgTC,
        Four_Memory_Switchless_DigitalVC_ProgTC_AV,

        Four_Memory_RockerSwitchVC_ProgTC_AV = 349,


        /// <summary>
        /// This block takes 350 to 353, and the analog block takes 354 to 357.
        /// </summary>
        Four_Memory_TouchVCandDigitalVC_ATR = 350,
        Four_Memory_TouchVCandDigitalVC_ATR_AV,
        Four_Memory_TouchVCandDigitalVC_IndCoil,
        Four_Memory_TouchVCandDigitalVC_IndCoil_AV,

        Four_Memory_TouchVCandAnalogVC_ATR = 354,
        Four_Memory_TouchVCandAnalogVC_ATR_AV,
        Four_Memory_TouchVCandAnalogVC_IndCoil,
        Four_Memory_TouchVCandAnalogVC_IndCoil_AV,
        Four_Memory_RockerSwitch_AV = 358
	}

	/// <summary>
	/// This is just a group-by for UI purposes.
	/// </summary>
	[ObfAttribute(Exclude = true)]
	public enum ProductFamilyGroup
	{
		/// <summary>
		/// Destiny = 0 and RenoRIC = 1. The value 2 is unnamed, and Opal follows Topaz as 4.
		/// </summary>
		Destiny,
		RenoRIC,
		Topaz = 3,
		Opal,
		Tatra1,
		Tatra2,
		Roxo,
		TeslaBased,
		TopazBased,
		Surelock,
		CatenaAndC9,
		CIC,
		SerenityFam
	}

	/// <summary>
	/// This names a tier of the instrument.
	/// </summary>
	public enum ProductTier
	{
		/// <summary>
		/// No member has the value 0, so default(ProductTier) is not a named tier. Economy = 6
		/// comes after Flagship = 5 and does not sit between Low and Entry in numeric order.
		/// </summary>
		EntryLevel = 1,
		Low,
		Mid,
		High,
		Flagship,
        Economy,
	}

	/// <summary>
	/// This is a collection of Firmware codenames.  For our purposes, these names identify what features are allowed in a given firmware.
	/// </summary>
	[ObfAttribute(Exclude = true)]
	public enum Firmware
	{

		/// <summary>
		/// Roxo = 0 is also the default value of an unset Firmware field.
		/// </summary>
		Roxo,
		Tatra,
		Tesla,
		Faraday,
		Hopper,
		Unknown,
		One,
		Two,
		Koala,
		Atlantis,
		DEFAULT,
		App,
		BigBen,
		ClayII,
		Genesis,
		Theta,
		Vivante,
		Zeta
	}

	/// <summary>
	/// This is a collection of broad classifications of features support in the instrument.
	/// </summary>
	[ObfAttribute(Exclude = true)]
	public enum CircuitFeatures
	{
		/// <summary>
		/// The values run from 1 to 13, then jump to 86. CapSwitchVolumeControl is pinned to 89,
		/// leaving 88 unnamed. Switched = 90, TouchVolumeControl = 91 and TouchVCviaSingleCap = 92
		/// follow. The value 93 is unnamed before TouchVCviaDualCap = 94, and RockerSwitch = 95.
		/// </summary>
		SingleMemory = 1,
		MultiMemory,  //2
		VolumeControl,
		Directional,
		ProgrammableTelecoil, 
		AutomaticTelecoil, 
		AutomaticTelephoneResponse,
		OneMemory,
		TwoMemory, 
		ThreeMemory,
		FourMemory, 
		InductionCoil,
		FixedDirectional, //13
		FiveMemory = 86,
		DigitalVolumeControl,
		CapSwitchVolumeControl = 89,
		Switched,
        TouchVolumeControl,
        TouchVCviaSingleCap,
        TouchVCviaDualCap = 94,
        RockerSwitch
	}

	public enum ProductType
	{
		/// <summary>
		/// Custom = 0 is the default value of an unset ProductType.
		/// </summary>
		Custom,
		Standard,
		EarMold
	}

	public enum FitDepth
	{
		/// <summary>
		/// Aperture = 0 is the default value of an unset FitDepth.
		/// </summary>
		Aperture,
		FirstBend,
		SecondBend,
		Unknown,
		ITC
	}

	public enum RICReceiverTypeEnum
	{
		/// <summary>
		/// Unknown = 0 is the default, so an unset receiver type reads as Unknown.
		/// </summary>
		Unknown,
		StockReceiver,
		CustomReceiver,
		CustomHeartRateReceiver,
		Earmold,
		Thirty35
	}


	[ObfAttribute(Exclude = true)]
	public enum ProductFamily
	{
		/// <summary>
		/// Most families use a block of five consecutive IDs in the order Flagship, HighEnd,
		/// MidLevel, LowEnd, EntryLevel. For example, Unau runs from 575 to 579. Members are not
		/// listed in numeric order, so check for duplicates across the whole enum before adding a
		/// value.
		/// </summary>
		UnauFlagship = 575,
		UnauHighEnd = 576,
		UnauMidLevel = 577,
		UnauLowEnd = 578,
		UnauEntryLevel = 579,
		UnicornFlagship = 580,
		UnicornHighEnd = 581,
		UnicornMidLevel = 582,
		UnicornLowEnd = 583,
		UnicornEntryLevel = 584,
		UrchinFlagship = 585,
		UrchinHighEnd = 586,
		UrchinMidLevel = 587,
		UrchinLowEnd = 588,
		UrchinEntryLevel = 589,
		UrialFlagship = 590,
		UrialHighEnd = 591,
		UrialMidLevel = 592,
		UrialLowEnd = 593,
		UrialEntryLevel = 594,
		UmbrellabirdFlagship = 595,
		UmbrellabirdHighEnd = 596,
		UmbrellabirdMidLevel = 597,
		UmbrellabirdLowEnd = 598,
		UmbrellabirdEntryLevel = 599,
		MedtronicMedBone = 602,
		WalleyeLowEnd = 608,
		NightHawkFlagship = 625,
		NightHawkHighEnd = 626,
		NightHawkMidLevel = 627,
		NightHawkLowEnd = 628,
		NightHawkEntryLevel = 629,
		NewtFlagship = 630,
		NewtHighEnd = 631,
		NewtMidLevel = 632,
		NewtLowEnd = 633,
		NewtEntryLevel = 634,
		NarwhalFlagship = 635,
		NarwhalHighEnd = 636,
		NarwhalMidLevel = 637,
		NarwhalLowEnd = 638,
		NarwhalEntryLevel = 639,
		UnauSoundGearFlagship = 661,
		PythonFlagship = 665,
		PythonHighEnd = 666,
		PythonMidLevel = 667,
		PythonLowEnd = 668,
		PythonEntryLevel = 669,
		QueenFlagship = 670,
		QueenHighEnd = 671,
		QueenMidLevel = 672,
		QueenLowEnd = 673,
		QueenEntryLevel = 674,
		QueenPlusFlagship = 675,
		QueenPlusHighEnd = 676,
		QueenPlusMidLevel = 677,
		QueenPlusLowEnd = 678,
		QueenPlusEntryLevel = 679,
		RabbitFlagship = 685,
		RabbitHighEnd = 686,
		RabbitMidLevel = 687,
		RabbitLowEnd = 688,
		RabbitEntryLevel = 689,
		QuailFlagship = 690,
		QuailHighEnd = 691,
		QuailMidLevel = 692,
		QuailLowEnd = 693,
		QuailEntryLevel = 694,
		QuailPlusFlagship = 695,
		QuailPlusHighEnd = 696,
		QuailPlusMidLevel = 697,
		QuailPlusLowEnd = 698, 
		QuailPlusEntryLevel = 699,
		/// <summary>
		/// In these groups, Instrument and PDIInstrument IDs are paired but not in a fixed order.
		/// For example, Topaz16 is 750/751 while Topaz12 is 752/753, and those two entries are
		/// listed in reverse.
		/// </summary>
		AliasInstrument = 703, 
		AvanteInstrument = 702, 
		CatenaInstrument = 701, 
		AliasPDIInstrument = 723, 
		AvantePDIInstrument = 722,
		CatenaPDIInstrument = 721, 
		Destiny200Instrument = 724, 
		Destiny200PDIInstrument = 725, 
		Destiny1600Instrument = 728, 
		Destiny1600PDIInstrument = 729, 
		RenoRIC1600PDIInstrument = 733, 
		RenoRIC800PDIInstrument = 737,
		RenoRIC400PDIInstrument = 739, 
		RenoRIC200PDIInstrument = 741, 
		D8EconomyPDIInstrument = 743, 
		D8EconomyInstrument = 744, 
		D4EconomyInstrument = 745, 
		D4EconomyPDIInstrument = 746, 
		D200EconomyInstrument = 748,
		Topaz16Instrument = 750, 
		Topaz16PDIInstrument = 751, 
		Topaz12PDIInstrument = 753, 
		Topaz12Instrument = 752, 
		Topaz8PDIInstrument = 755, 
		Topaz8Instrument = 754, 
		Topaz6PDIInstrument = 757, 
		Topaz6Instrument = 756, 
		Topaz4PDIInstrument = 759, 
		Topaz4Instrument = 758, 
		MagnumEar2Platinum = 762,
		MagnumEar2Gold = 763, 
		MagnumEar2Silver = 764, 
		IndustrialHearingProtection = 765, 
		MaxumFlagshipInstrument = 778,
		LeechHighEnd = 780, 
		IbexFlagshipInstrument = 785,
		IbexHighEndInstrument = 786, 
		IbexMidLevelInstrument = 787, 
		IbexLowEndInstrument = 788, 
		IbexEntryLevelInstrument = 789, 
		Opal8PDIInstrument = 795, 
		Opal8Instrument = 794, 
		Opal6PDIInstrument = 797,
		Opal6Instrument = 796, 
		Opal4PDIInstrument = 799, 
		Opal4Instrument = 798, 
		Opal16Instrument = 790,
		Opal16PDIInstrument = 791, 
		Opal12PDIInstrument = 793, 
		Opal12Instrument = 792, 
		LynxFlagship = 815,
		LynxHighEnd = 816, 
		LynxMidLevel = 817, 
		LynxLowEnd = 818, 
		LynxEntryLevel = 819, 
		LemurFlagship = 835,
		LemurHighEnd = 836,
		LemurMidLevel = 837, 
		LemurLowEnd = 838, 
		LemurEntryLevel = 839, 
		Topaz16NXInstrument = 850, 
		Topaz16NXPDIInstrument = 851, 
		Topaz12NXPDIInstrument = 853,
		Topaz12NXInstrument = 852, 
		Topaz8NXPDIInstrument = 855, 
		Topaz8NXInstrument = 854,
		HydraFlagshipPDIInstrument = 870, 
		HydraHighEndPDIInstrument = 871, 
		HydraMidLevelPDIInstrument = 872, 
		OtterFlagship = 875, 
		OtterHighEnd = 876,
		OtterMidLevel = 877, 
		OtterLowEnd = 878, 
		OtterEntryLevel = 879, 
		ImpalaFlagshipInstrument = 880, 
		ImpalaHighEndInstrument = 881, 
		ImpalaMidLevelInstrument = 882,
		ImpalaLowEndInstrument = 883, 
		ImpalaEntryLevelInstrument = 884,  
		OpalTwo16Instrument = 890, 
		OpalTwo16PDIInstrument = 891, 
		OpalTwo12Instrument = 892,
		OpalTwo12PDIInstrument = 893, 
		OpalTwo8Instrument = 894, 
		OpalTwo8PDIInstrument = 895, 
		OpalTwo6Instrument = 896,
		OpalTwo6PDIInstrument = 897, 
		OpalTwo4Instrument = 898, 
		OpalTwo4PDIInstrument = 899, 
		LionFlagship = 900, 
		LionHighEnd = 901,
		LionMidLevel = 902,
		LionLowEnd = 903, 
		LionEntryLevel = 904, 
		TopazFour4EcoPDIInstrument = 909,
		TopazFour16Instrument = 910, 
		TopazFour16PDIInstrument = 911,
		TopazFour12Instrument = 912,
		TopazFour12PDIInstrument = 913,
		TopazFour8Instrument = 914,
		TopazFour8PDIInstrument = 915,
		TopazFour6Instrument = 916,
		TopazFour6PDIInstrument = 917,
		TopazFour4Instrument = 918,
		TopazFour4PDIInstrument = 919,
		IbexMandarinFlagshipInstrument = 920,
		IbexMandarinHighEndInstrument = 921,
		IbexMandarinMidLevelInstrument = 922,
		IbexMandarinLowEndInstrument = 923,
		IbexMandarinEntryLevelInstrument = 924,
		TopazFourMandarin16Instrument = 935,
		TopazFourMandarin16PDIInstrument = 936,
		TopazFourMandarin12Instrument = 937,
		TopazFourMandarin12PDIInstrument = 938,
		TopazFourMandarin8Instrument = 939,
		TopazFourMandarin8PDIInstrument = 940,
		TopazFourMandarin6Instrument = 941,
		TopazFourMandarin6PDIInstrument = 942,
		TopazFourMandarin4Instrument = 943,
		TopazFourMandarin4PDIInstrument = 944,
		TopazThree16Instrument = 950,
		TopazThree16PDIInstrument = 951,
		TopazThree12Instrument = 952,
		TopazThree12PDIInstrument = 953,
		TopazThree8Instrument = 954,
		TopazThree8PDIInstrument = 955,
		TopazThree6Instrument = 956,
		TopazThree6PDIInstrument = 957,
		TopazThree4Instrument = 958,
		TopazThree4PDIInstrument = 959,
		PigFlagship = 960,
		PigHighEnd = 961,
		PigMidLevel = 962,
		PigLowEnd = 963,
		PigEntryLevel = 964,
		PandaFlagship = 975, 
		PandaHighEnd = 976,
		PandaMidLevel = 977,
		PandaLowEnd = 978,
		PandaEntryLevel = 979,
		PenguinFlagship = 1030, 
		PenguinHighEnd = 1031,
		PenguinMidLevel = 1032,
		PenguinLowEnd = 1033,
		PenguinEntryLevel = 1034,
		PantherFlagship = 1035, 
		PantherHighEnd = 1036,
		PantherMidLevel = 1037,
		PantherLowEnd = 1038,
		PantherEntryLevel = 1039,
		GeckoFlagshipPDIInstrument = 856, 
		GeckoHighEndPDIInstrument = 857, 
		GeckoMidLevelPDIInstrument = 858, 
		GeckoLowEndPDIInstrument = 859, 
		GeckoEntryLevelPDIInstrument = 860, 
		IndriFlagshipInstrument = 970, 
		IndriHighEndInstrument = 971,
		IndriMidLevelInstrument = 972,
		IndriLowEndInstrument = 973,
		IndriEntryLevelInstrument = 974,
		InchwormFlagshipInstrument = 930,
		InchwormHighEndInstrument = 931,
		InchwormMidLevelInstrument = 932,
		InchwormLowEndInstrument = 933,
		InchwormEntryLevelInstrument = 934,
		JaguarFlagship = 980,
		JaguarHighEnd = 981,
		JaguarMidLevel = 982,
		JaguarLowEnd = 983,
		JaguarEntryLevel = 984,
		GorillaFlagshipPDIInstrument = 990, 
		GorillaHighEndPDIInstrument = 991, 
		GorillaMidLevelPDIInstrument = 992, 
		GorillaLowEndPDIInstrument = 993, 
		GorillaEntryLevelPDIInstrument = 994, 
		KuduFlagship = 995,
		KuduHighEnd = 996,
		KuduMidLevel = 997,
		KuduLowEnd = 998,
		KuduEntryLevel = 999,
		KoalaFlagship = 1000,
		KoalaHighEnd = 1001,
		KoalaMidLevel = 1002,
		KoalaLowEnd = 1003,
		KoalaEntryLevel = 1004,
		HumpbackFlagship = 1015,
		HumpbackHighEnd = 1016, 
		HumpbackMidLevel = 1017,
		HumpbackLowEnd = 1018, 
		HumpbackEntryLevel = 1019,
		RobinFlagship = 1040,
		RobinHighEnd = 1041, 
		RobinMidLevel = 1042, 
		RobinLowEnd = 1043,
		RobinEntryLevel = 1044,
		QuokkaFlagship = 1050,
		QuokkaHighEnd = 1051,
		QuokkaMidLevel = 1052,
		QuokkaLowEnd = 1053,
		QuokkaEntryLevel = 1054,
		QuokkaPlusFlagship = 1055,
		QuokkaPlusHighEnd = 1056,
		QuokkaPlusMidLevel = 1057,
		QuokkaPlusLowEnd = 1058,
		QuokkaPlusEntryLevel = 1059,
		RaccoonFlagship = 1060,
		RaccoonHighEnd = 1061,
		RaccoonMidLevel = 1062,
		RaccoonLowEnd = 1063,
		RaccoonEntryLevel = 1064,
		RaccoonPlusFlagship = 1065,
		RaccoonPlusHighEnd = 1066,
		RaccoonPlusMidLevel = 1067,
		RaccoonPlusLowEnd = 1068, 
		RaccoonPlusEntryLevel = 1069,
		RabbitPlusFlagship = 1070,
		RabbitPlusHighEnd = 1071,
		RabbitPlusMidLevel = 1072,
		RabbitPlusLowEnd = 1073,
		RabbitPlusEntryLevel = 1074,
		RobinPlusFlagship = 1075, 
		RobinPlusHighEnd = 1076,
		RobinPlusMidLevel = 1077,
		RobinPlusLowEnd = 1078,
		RobinPlusEntryLevel = 1079,
		RhinoFlagship = 1080, 
		RhinoHighEnd = 1081, 
		RhinoMidLevel = 1082,
		RhinoLowEnd = 1083, 
		RhinoEntryLevel = 1084,
		RhinoPlusFlagship = 1085, 
		RhinoPlusHighEnd = 1086, 
		RhinoPlusMidLevel = 1087,
		RhinoPlusLowEnd = 1088, 
		RhinoPlusEntryLevel = 1089,
		ShrimpPlusFlagship = 1090,
		ShrimpPlusHighEnd = 1091,
		ShrimpPlusMidLevel = 1092,
		ShrimpPlusLowEnd = 1093,
		ShrimpPlusEntryLevel = 1094,
		SharkPlusFlagship = 1095,
		SharkPlusHighEnd = 1096,
		SharkPlusMidLevel = 1097,
		SharkPlusLowEnd = 1098, 
		SharkPlusEntryLevel = 1099,
		SquirrelPlusFlagship = 1100,
		SquirrelPlusHighEnd = 1101, 
		SquirrelPlusMidLevel = 1102, 
		SquirrelPlusLowEnd = 1103,
		SquirrelPlusEntryLevel = 1104,
		SlothPlusFlagship = 1105, 
		SlothPlusHighEnd = 1106, 
		SlothPlusMidLevel = 1107, 
		SlothPlusLowEnd = 1108,
		SlothPlusEntryLevel = 1109,
		QueenLiteFlagship = 1110,
		QueenLiteHighEnd = 1111,
		QueenLiteMidLevel = 1112, 
		QueenLiteLowEnd = 1113, 
		QueenLiteEntryLevel = 1114, 	
		QuailLiteFlagship = 1115,
		QuailLiteHighEnd= 1116,
		QuailLiteMidLevel = 1117, 
		QuailLiteLowEnd = 1118, 
		QuailLiteEntryLevel = 1119,
		QuokkaLiteFlagship = 1120,
		QuokkaLiteHighEnd = 1121, 
		QuokkaLiteMidLevel = 1122, 
		QuokkaLiteLowEnd = 1123, 
		QuokkaLiteEntryLevel = 1124,
		ToadPlusFlagship = 1125, 
		ToadPlusHighEnd = 1126, 
		ToadPlusMidLevel = 1127, 
		ToadPlusLowEnd = 1128,
		ToadPlusEntryLevel = 1129,
		TigerPlusFlagship = 1130,
		TigerPlusHighEnd = 1131,
		TigerPlusMidLevel = 1132,
		TigerPlusLowEnd = 1133, 
		TigerPlusEntryLevel = 1134,
		TurtlePlusFlagship = 1135, 
		TurtlePlusHighEnd = 1136, 
		TurtlePlusMidLevel = 1137, 
		TurtlePlusLowEnd = 1138, 
		TurtlePlusEntryLevel = 1139,
		TurkeyPlusFlagship = 1140,
		TurkeyPlusHighEnd = 1141, 
		TurkeyPlusMidLevel = 1142,
		TurkeyPlusLowEnd = 1143, 
		TurkeyPlusEntryLevel = 1144,
		/// <summary>
		/// Tapir uses 655 to 659, which falls below many IDs listed earlier.
		/// </summary>
		TapirFlagship = 655,
		TapirHighEnd = 656,
		TapirMidLevel = 657, 
		TapirLowEnd = 658,
		TapirEntryLevel = 659,
		TamarinFlagship = 1170,
		TamarinHighEnd = 1171,
		TamarinMidLevel = 1172,
		TamarinLowEnd = 1173,
		TamarinEntryLevel = 1174,
		TamarinPlusFlagship = 1175,
		TamarinPlusHighEnd = 1176,
		TamarinPlusMidLevel = 1177,
		TamarinPlusLowEnd = 1178,
		TamarinPlusEntryLevel = 1179,
		ToucanFlagship = 1180,
		ToucanHighEnd = 1181,
		ToucanMidLevel = 1182,
		ToucanLowEnd = 1183,
		ToucanEntryLevel = 1184,
		ToucanPlusFlagship = 1185,
		ToucanPlusHighEnd = 1186,
		ToucanPlusMidLevel = 1187,
		ToucanPlusLowEnd = 1188,
		ToucanPlusEntryLevel = 1189,
		TakinFlagship = 1190,
		TakinHighEnd = 1191,
		TakinMidLevel = 1192, 
		TakinLowEnd = 1193,
		TakinEntryLevel = 1194,
		TakinPlusFlagship = 1195,
		TakinPlusHighEnd = 1196, 
		TakinPlusMidLevel = 1197,
		TakinPlusLowEnd = 1198,
		TakinPlusEntryLevel = 1199,
		TortoiseFlagship = 1200, 
		TortoiseHighEnd = 1201,
		TortoiseMidLevel = 1202, 
		TortoiseLowEnd = 1203, 
		TortoiseEntryLevel = 1204,
		TortoisePlusFlagship = 1205, 
		TortoisePlusHighEnd =1206, 
		TortoisePlusMidLevel = 1207, 
		TortoisePlusLowEnd = 1208, 
		TortoisePlusEntryLevel = 1209,
		Ghirardelli = 1701,
		Aquila = 1800,
		ChromiumInstrument = 1801,
		ChromiumPDIInstrument = 1802,
		ElementOne4 = 1803,
		ElementOne6 = 1804,
		ElementTwo = 1805,
		EnigmaE = 1806,
		EnigmaTH = 1807,
		FlorenceRIC200PDI = 1808,
		FlorenceRIC200PDIIIC = 1809,
		FlorenceRIC200PDIR = 1810,
		HFlagshipProxy = 1811,
		HHighEndProxy = 1812,
		HLowEndProxy = 1813,
		HMidLevelProxy = 1814,
		SEconomyProxy = 1815,
		SEntryLevelProxy = 1816,
		SFlagshipProxy = 1817,
		SHighEndProxy = 1818,
		SLowEndProxy = 1819,
		SMidLevelProxy = 1820,
		SignatureTourWireless6_1 = 1821,
		SignatureTourWireless6_2 = 1822,
		SoundGear = 1823,
		VanadiumInstrument = 1824,
		VanadiumPDIInstrument = 1825
	}
}
