/*
 * Mirrors Windows Installer API constants, a callback delegate and the FILETIME structure as
 * internal C# types for use with platform invoke. The values follow the native definitions, so
 * changing a number changes what is passed to or read from the installer. Several enums reuse one
 * value under two names, and several are bit sets meant to be combined with OR.
 */
using System;
using System.Runtime.InteropServices;

namespace Inspire.InstallProcess
{

	// PInvoke signatures
	[StructLayout(LayoutKind.Sequential)]
	internal struct FILETIME
	{
		/// <summary>
		/// The two halves form one 64-bit count of 100-nanosecond intervals: ((ulong)HighDateTime
		/// &lt;&lt; 32) | LowDateTime.
		/// </summary>
		public uint LowDateTime;
		public uint HighDateTime;
	}

	internal enum MsiAssemblyInfo : uint
	{
		NetAssembly = 0,
		Win32Assembly = 1,
	}

	[Flags]
	internal enum PlatformArchitecture : uint
	{
		Current = 0,
		X86 = 1,
		IA64 = 2,
	}

	internal enum MsiAdvertismentOptions : uint
	{
		None = 0,
		Instance = 1
	}

	internal enum MsiCondition : int
	{
		False = 0,
		True = 1,
		None = 2,
		Error = 3
	}

	internal enum MsiCostTree : int
	{
		SelfOnly = 0,
		Children = 1,
		Parents = 2,
		Reserved = 3,
	}

	/// <summary>
	/// Values combine one member from each group by OR; for example, Exe | Directory gives 0x22.
	/// Rollback shares 0x100 with FirstSequence and Commit shares 0x200 with OncePerProcess, so
	/// such a value cannot be told apart by name alone.
	/// </summary>
	internal enum MsiCustomActionType : int
	{
		//Binary
		Dll = 0x00000001,
		Exe = 0x00000002,
		TextData = 0x00000003,
		JScript = 0x00000005,
		VBScript = 0x00000006,
		Install = 0x00000007,

		//Source
		BinaryData = 0x00000000,
		SourceFile = 0x00000010,
		Directory = 0x00000020,
		Property = 0x00000030,

		//Execution
		Continue = 0x00000040,
		Async = 0x00000080,
		FirstSequence = 0x00000100,
		OncePerProcess = 0x00000200,
		ClientRepeat = 0x00000300,
		InScript = 0x00000400,
		Rollback = 0x00000100,
		Commit = 0x00000200,
		NoImpersonate = 0x00000800,
		TSAware = 0x00004000,
		Type64BitScript = 0x00001000,
		HideTarget = 0x00002000,
	}

	internal enum MsiDbPersistMode : int
	{
		ReadOnly = 0,
		Transact = 1,
		Direct = 2,
		Create = 3,
		CreateDirect = 4,
		PatchFile = 8,
	}

	internal enum MsiDbState : int
	{
		Error = -1,
		Read = 0,
		Write = 1,
	}

	[Flags]
	internal enum MsiFeatureInstallState : int
	{
		Advertised = 2,
		Absent = 4,
		Local = 8,
		Source = 16,
		Default = 32
	}

	[Flags]
	internal enum MsiInstallFeatureAttribute : int
	{
		FavorLocal = 1,
		FavorSource = 2,
		FollowParent = 4,
		FavorAdvertise = 8,
		DisallowAdvertise = 0x10,
		NounSupportedAdvertise = 0x20,
		/// <summary>
		/// Equals 0x1F; NounSupportedAdvertise is left out.
		/// </summary>
		All = FavorLocal | FavorSource | FollowParent | FavorAdvertise | DisallowAdvertise
	}

	internal enum MsiInstallLevel : int 
	{
		Default = 0,
		Minimum = 1,
		Maximum = 0xFFFF
	}

	/// <summary>
	/// Progress shares 1 &lt;&lt; 10 with PropertyDump, Initialize shares 1 &lt;&lt; 12 with
	/// Verbose, and Terminate shares 1 &lt;&lt; 13 with ExtraDebug, so neither ToString nor a
	/// switch can distinguish the members of each pair.
	/// </summary>
	[Flags]
	internal enum MsiInstallLogMode : uint
	{
		None = 0,
		FatalExit = (1 << 0),
		Error = (1 << 1),
		Warning = (1 << 2),
		User = (1 << 3),
		Info = (1 << 4),
		ResolveSource = (1 << 6),
		OutOfDiskSpace = (1 << 7),
		ActionStart = (1 << 8),
		ActionData = (1 << 9),
		CommonData = (1 << 11),
		PropertyDump = (1 << 10),
		Verbose = (1 << 12),
		ExtraDebug = (1 << 13),
		Progress = (1 << 10),
		Initialize = (1 << 12),
		Terminate = (1 << 13),
		ShowDialog = (1 << 14),
		/// <summary>
		/// Adds up to 0x4F0F: 0xF from the four lowest flags, 0xF00 from ActionStart, ActionData,
		/// Progress and CommonData, plus 0x4000 for ShowDialog.
		/// </summary>
		ExternalUI = FatalExit | Error | Warning | User | ActionStart | ActionData | Progress | CommonData | ShowDialog
	}

	// Install messages passed to callback are passed along with
	// a message type encoded in the high byte.
	internal enum MsiInstallMessage : long
	{
		/// <summary>
		/// To classify a callback messageType, mask it with 0xFF000000 and compare it to these; for
		/// example, 0x0A000007 masks to Progress.
		/// </summary>
		FatalExit = 0x00000000L,
		Error = 0x01000000L,
		Warning = 0x02000000L,
		User = 0x03000000L,
		Info = 0x04000000L,
		FilesInUse = 0x05000000L,
		ResolveSource = 0x06000000L,
		OutOfDiskSpace = 0x07000000L,
		ActionStart = 0x08000000L,
		ActionData = 0x09000000L,
		Progress = 0x0A000000L,
		CommonData = 0x0B000000L,
		Initialize = 0x0C000000L,
		Terminate = 0x0D000000L,
		ShowDialog = 0x0E000000L
	}

	internal enum MsiInstallMode : int
	{
		NoSourceResolution = -3,
		NoDetection = -2,
		Existing = -1,
		Default = 0,
	}

	internal enum MsiInstallType : int
	{
		Default = 0,
		NetworkImage = 1,
		SingleInstance = 2
	}


	/// <summary>
	/// Native code calls back through this delegate, so an instance handed to it must stay
	/// referenced for as long as it is registered, or the garbage collector may free it. LPTStr
	/// marshals the message in the platform's character set.
	/// </summary>
	internal delegate int MsiInstallUIHandler(
		IntPtr context, 
		uint messageType,
		[MarshalAs(UnmanagedType.LPTStr)] string message);

	/// <summary>
	/// Not marked [Flags], but the modifiers from 0x20 to 0x100 are ORed onto a level from 0 to 5;
	/// for example, Basic | ProgressOnly is 0x43.
	/// </summary>
	internal enum MsiInstallUILevel : uint
	{
		NoChange = 0,           // UI level is unchanged
		Default = 1,            // default UI is used
		None = 2,               // completely silent installation
		Basic = 3,              // simple progress and error handling
		Reduced = 4,            // authored UI, wizard dialogs suppressed
		Full = 5,               // authored UI with wizards, progress, errors
		EndDialog = 0x80,     // display success/failure dialog at end of install
		ProgressOnly = 0x40,  // display only progress dialog
		HideCancel = 0x20,    // do not display the cancel button in basic UI
		SourceResOnly = 0x100 // display only the start dialog if the source is resolved.
	}

	/// <summary>
	/// Bits from 0x1000 upward mean different things for each control type: Transparent,
	/// RemovableVolume, Sorted and ImageHandle are all 0x10000, and MultiLine equals Progress95.
	/// </summary>
	[Flags]
	internal enum MsiControlAttribute : int
	{
		Visible = 0x00000001,
		Enabled = 0x00000002,
		Sunken = 0x00000004,
		Indirect = 0x00000008,
		Integer = 0x00000010,
		RTLRO = 0x00000020,
		RightAligned = 0x00000040,
		LeftScroll = 0x00000080,
		/// <summary>
		/// Equals 0xE0, the three right-to-left bits together.
		/// </summary>
		BiDi = RightAligned | RTLRO | LeftScroll,

		// Button
		Transparent = 0x00010000,
		NoPrefix = 0x00020000,
		NoWrap = 0x00040000,
		FormatSize = 0x00080000,
		UsersLanguage = 0x00100000,

		// Edit
		MultiLine = 0x00001000,
		PasswordInput = 0x00200000,

		// Progress
		Progress95 = 0x00001000,

		// Volume Cost
		RemovableVolume = 0x00010000,
		FixedVolume = 0x00020000,
		RemoteVolume = 0x00040000,
		CDRomVolume = 0x00080000,
		RAMDiskVolume = 0x00100000,
		FloppyVolume = 0x00200000,
		ShowRollbackCost = 0x00400000,

		// ListView
		Sorted = 0x00010000,
		ComboList = 0x00020000,

		// CheckBox
		ImageHandle = 0x00010000,
		PushLike = 0x00020000,
		Bitmap = 0x00040000,
		Icon = 0x00080000,
		FixedSize = 0x00100000,
		IconSize16 = 0x00200000,
		IconSize32 = 0x00400000,
		/// <summary>
		/// 0x600000 is IconSize16 and IconSize32 set together.
		/// </summary>
		IconSize48 = 0x00600000,

		// Icon
		HasBorder = 0x01000000,
	}

	internal enum MsiLogAttribute : int
	{
		Append = 0x00000001,
		FlushEachLine = 0x00000002
	}

	internal enum MsiOpenPackageFlags : uint
	{
		None = 0,
		IgnoreMachineState = 1,
	}

	[Flags]
	internal enum MsiReinstallMode : uint
	{
		Repair = 0x00000001,
		FileMissing = 0x00000002,
		FileOlderVersion = 0x00000004,
		FileEqualVersion = 0x00000008,
		FileExact = 0x00000010,
		FileVerify = 0x00000020,
		FileReplace = 0x00000040,
		MachineData = 0x00000080,
		UserData = 0x00000100,
		Shortcut = 0x00000200,
		Package = 0x00000400,
	}

	[Flags]
	internal enum MsiTransformError : int
	{
		None = 0x00000000,
		AddExistingRow = 0x00000001,
		DelMissingRow = 0x00000002,
		AddExistingTable = 0x00000004,
		DelMissingTable = 0x00000008,
		UpdateMissingRow = 0x00000010,
		ChangeCodePage = 0x00000020,
		ViewTransform = 0x00000100,
	}

	internal enum MsiColInfoType
	{
		Names = 0,
		Types =1
	}
}
