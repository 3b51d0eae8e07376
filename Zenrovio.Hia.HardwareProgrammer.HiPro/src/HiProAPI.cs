/*
 * Forwards each IHiProAPI call unchanged to the export of the same name in one native DLL, through
 * extern declarations kept in the private static Native class, and returns the DLL's result as it
 * is. The wrappers hold no state of their own and check nothing, so any order the device needs
 * between calls is left to the caller and the DLL. The COM and USB subclasses add no members, so
 * each of them reaches the same imports, and only HighSpeedSupported and AllowHighSpeed are kept
 * per instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Zenrovio.Hia.HardwareProgrammer.HiPro4Transactional
{
    /// <summary>
    /// IHiProAPI bound to the HI-PRO API DLL (the same DLL as HiProAPIBase): each call goes to the DLL export of the
    /// same name. HighSpeedSupported and AllowHighSpeed are flags kept on this side for the connection.
    /// </summary>
    internal abstract class HiProAPI : IHiProAPI
    {
        /// <summary>
        /// Every import below names this file, which the runtime loads through the normal DLL
        /// search on the first call of any import; if it cannot be found, that call throws
        /// DllNotFoundException, and an export missing from it throws EntryPointNotFoundException.
        /// </summary>
        const string HIPRO3_API_DLL_NAME = "HIP32401.DLL";

        /// <summary>
        /// A plain flag that starts false; no import here reads it, so setting it changes only what
        /// callers of this instance see.
        /// </summary>
        public bool HighSpeedSupported { get; set; }

        /// <summary>
        /// Like HighSpeedSupported, it is held only on this instance and passed to no import.
        /// </summary>
        public bool AllowHighSpeed { get; set; }

        /// <summary>
        /// With ref, the native side gets the caller's current value and may overwrite it; the bool
        /// crosses as a four-byte Win32 BOOL, as every bool parameter and result here does by
        /// default.
        /// </summary>
        public bool GetDeviceType(ref bool DeviceType) { return Native.GetDeviceType(ref DeviceType); }
        public bool Logout() { return Native.Logout(); }
        public bool LockComPort() { return Native.LockComPort(); }
        public bool UnLockComPort() { return Native.UnLockComPort(); }
        /// <summary>
        /// ComParam is copied out as a null-terminated ANSI string, the DllImport default, so the
        /// DLL can only read it.
        /// </summary>
        public bool SetComSettings(string ComParam, bool Save) { return Native.SetComSettings(ComParam, Save); }
        /// <summary>
        /// The DLL writes into a buffer as large as the builder's Capacity, so the caller must give
        /// the builder enough capacity before the call.
        /// </summary>
        public bool GetComSettings(StringBuilder ComParam) { return Native.GetComSettings(ComParam); }
        public bool SetUsbSettings(bool UseUsbDrv, bool Save, bool Test) { return Native.SetUsbSettings(UseUsbDrv, Save, Test); }
        public bool SystemReset() { return Native.SystemReset(); }
        public bool GetSystemStatus(out bool Status) { return Native.GetSystemStatus(out Status); }
        /// <summary>
        /// The only import that returns a byte code rather than a success flag.
        /// </summary>
        public byte GetLastHiProError() { return Native.GetLastHiProError(); }
        /// <summary>
        /// Each of the five builders is filled separately, and each needs its own capacity set
        /// beforehand.
        /// </summary>
        public bool GetSystemID(StringBuilder Name, StringBuilder MonVersion, StringBuilder Version, StringBuilder SerialNo, StringBuilder DLLVersion) { return Native.GetSystemID(Name, MonVersion, Version, SerialNo, DLLVersion); }
        public bool GetExtendedSN(StringBuilder SerialNo) { return Native.GetExtendedSN(SerialNo); }
        public bool GetHiProUserID(StringBuilder ID) { return Native.GetHiProUserID(ID); }
        public bool SetHiProUserID(string ID) { return Native.SetHiProUserID(ID); }
        /// <summary>
        /// The ownerid is passed as a 32-bit int; nothing here records who is logged in, so
        /// LoggedIn and AnyLoggedIn ask the DLL each time.
        /// </summary>
        public bool Login(int ownerid) { return Native.Login(ownerid); }
        public bool LoggedIn(int ownerid) { return Native.LoggedIn(ownerid); }
        public bool AnyLoggedIn() { return Native.AnyLoggedIn(); }
        public bool SetHIInterfaceToDefault() { return Native.SetHIInterfaceToDefault(); }
        public bool SetEnable50mAbat(bool Enable) { return Native.SetEnable50mAbat(Enable); }
        /// <summary>
        /// BufSize is an unsigned 16-bit count, so it ranges from 0 to 65535, and a larger int
        /// needs an explicit cast at the call site.
        /// </summary>
        public bool AllocateOutputBuffer(UInt16 BufSize) { return Native.AllocateOutputBuffer(BufSize); }
        public bool SetSelectedHI(int ear) { return Native.SetSelectedHI(ear); }
        public bool SetInputThresholdVoltage(byte value) { return Native.SetInputThresholdVoltage(value); }
        public bool SetIICComSpec(byte DataPin, byte Speed, byte SendAck, byte DevAddr) { return Native.SetIICComSpec(DataPin, Speed, SendAck, DevAddr); }
        /// <summary>
        /// The Bitstream struct is passed by reference, so any change the DLL makes to it comes
        /// back in the caller's same variable.
        /// </summary>
        public bool SetOutputBitStream(ref Bitstream lpBitStream) { return Native.SetOutputBitStream(ref lpBitStream); }
        public bool ExecuteCommandSequence(byte Number) { return Native.ExecuteCommandSequence(Number); }
        public bool SetEnableIO(bool Enable) { return Native.SetEnableIO(Enable); }
        /// <summary>
        /// Status is set by the DLL apart from the bool result, and the caller receives both.
        /// </summary>
        public bool StartIICRead(ushort BlockSize, out byte Status) { return Native.StartIICRead(BlockSize, out Status); }
        public bool GetInputData(ref Bitstream lpBitStream) { return Native.GetInputData(ref lpBitStream); }
        public bool StartIICWrite(ushort ClockStartBit, ushort BlockSize, out byte Status) { return Native.StartIICWrite(ClockStartBit, BlockSize, out Status); }
        /// <summary>
        /// LineData comes back from the DLL as a single byte; this class does not split it into
        /// separate lines.
        /// </summary>
        public bool GetInputDataLines(out byte LineData) { return Native.GetInputDataLines(out LineData); }
        /// <summary>
        /// Learn, End and Execute command sequence calls go straight to the DLL; this class keeps
        /// no record of which sequence numbers exist.
        /// </summary>
        public bool LearnCommandSequence(byte Number) { return Native.LearnCommandSequence(Number); }
        public bool SetOutput4Specification(byte LowSpec, byte HighSpec, byte UpDownSpec) { return Native.SetOutput4Specification(LowSpec, HighSpec, UpDownSpec); }
        public bool SetOutput3Specification(byte LowSpec, byte HighSpec, byte UpDownSpec) { return Native.SetOutput3Specification(LowSpec, HighSpec, UpDownSpec); }
        public bool SetOutputDataLines(byte LineData) { return Native.SetOutputDataLines(LineData); }
        public bool EndCommandSequence() { return Native.EndCommandSequence(); }
        /// <summary>
        /// The four UInt16 values and two edge flags pass by value in this order, which must match
        /// the export's parameter list, because marshalling binds arguments by position, not by
        /// name.
        /// </summary>
        public bool SetInputTimingComSpec(Byte DataPin, bool StartOnEdgeDown, bool EndOnEdgeDown, UInt16 LowLevel, UInt16 HighLevel, UInt16 DataBits, UInt16 TimeOut) { return Native.SetInputTimingComSpec(DataPin, StartOnEdgeDown, EndOnEdgeDown, LowLevel, HighLevel, DataBits, TimeOut); }
        public bool StartDataInput(ushort repCount) { return Native.StartDataInput(repCount); }

        /// <summary>
        /// Private, so the imports are reachable only through the wrappers above; being static,
        /// they belong to the process rather than to any one instance.
        /// </summary>
        private static class Native
        {
            /// <summary>
            /// ExactSpelling stops the runtime from trying A- or W-suffixed names, so each method
            /// name must equal its export name exactly; StdCall must match how the DLL exports its
            /// functions, or the stack is left unbalanced after the call.
            /// </summary>
            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool GetDeviceType(ref bool DeviceType);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool Logout();

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool LockComPort();

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool UnLockComPort();

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool SetComSettings(string ComParam, bool Save);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool GetComSettings(StringBuilder ComParam);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool SetUsbSettings(bool UseUsbDrv, bool Save, bool Test);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool SystemReset();

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool GetSystemStatus(out bool Status);

            /// <summary>
            /// No SetLastError is requested on these imports, so Marshal.GetLastWin32Error tells
            /// nothing about them, and the DLL's own error code has to come from this export.
            /// </summary>
            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern byte GetLastHiProError();

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool GetSystemID(StringBuilder Name, StringBuilder MonVersion, StringBuilder Version, StringBuilder SerialNo, StringBuilder DLLVersion);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool GetExtendedSN(StringBuilder SerialNo);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool GetHiProUserID(StringBuilder ID);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool SetHiProUserID(string ID);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool Login(int ownerid);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool LoggedIn(int ownerid);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool AnyLoggedIn();

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool SetHIInterfaceToDefault();

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool SetEnable50mAbat(bool Enable);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool AllocateOutputBuffer(UInt16 BufSize);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool SetSelectedHI(int ear);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool SetInputThresholdVoltage(byte value);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool SetIICComSpec(byte DataPin, byte Speed, byte SendAck, byte DevAddr);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool SetOutputBitStream(ref Bitstream lpBitStream);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool ExecuteCommandSequence(byte Number);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool SetEnableIO(bool Enable);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool StartIICRead(ushort BlockSize, out byte Status);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool GetInputData(ref Bitstream lpBitStream);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool StartIICWrite(ushort ClockStartBit, ushort BlockSize, out byte Status);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool GetInputDataLines(out byte LineData);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool LearnCommandSequence(byte Number);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool SetOutput4Specification(byte LowSpec, byte HighSpec, byte UpDownSpec);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool SetOutput3Specification(byte LowSpec, byte HighSpec, byte UpDownSpec);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool SetOutputDataLines(byte LineData);

            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool EndCommandSequence();

            /// <summary>
            /// The byte and the UInt16 values go by value unchanged, while the two bools widen to
            /// four-byte BOOLs.
            /// </summary>
            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool SetInputTimingComSpec(Byte DataPin, bool StartOnEdgeDown, bool EndOnEdgeDown, UInt16 LowLevel, UInt16 HighLevel, UInt16 DataBits, UInt16 TimeOut);

            /// <summary>
            /// repCount is unsigned 16-bit, like the other size and count parameters here.
            /// </summary>
            [DllImport(HIPRO3_API_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool StartDataInput(ushort repCount);
        }
    }

    /// <summary>
    /// The API of the HI-PRO on COM1.
    /// </summary>
    internal class HiProAPICom1 : HiProAPI
    {
    }

    /// <summary>
    /// The API of the HI-PRO on COM2.
    /// </summary>
    internal class HiProAPICom2 : HiProAPI
    {
    }

    /// <summary>
    /// The API of the HI-PRO on COM3.
    /// </summary>
    internal class HiProAPICom3 : HiProAPI
    {
    }

    /// <summary>
    /// The API of the HI-PRO on COM4.
    /// </summary>
    internal class HiProAPICom4 : HiProAPI
    {
    }

    /// <summary>
    /// The API of the HI-PRO connected over USB.
    /// </summary>
    internal class SupportApiusb : HiProAPI
    {
    }
}
