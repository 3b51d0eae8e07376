// Stand-in for the NOAHlink driver's COM class I2C2 (HI_I2C2Lib), which no registry serves: without the driver no NOAHlink can be logged in, so every device call fails with a COMException.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace HI_I2C2Lib
{
    /// <summary>
    /// The driver's creatable I2C class, reached through <c>new I2C2()</c>.
    /// </summary>
    [ComImport]
    [Guid("9284AC14-419B-4D48-9C14-E02BD19490D0")]     // the stand-in's own interface id
    [CoClass(typeof(I2C2Class))]
    public interface I2C2 : II2C2
    {
    }

    /// <summary>
    /// The calls and events of one I2C interface of the NOAHlink.
    /// </summary>
    public interface II2C2
    {
        event _II2C2Events_OnUserEventEventHandler OnUserEvent;
        event _II2C2Events_OnBatteryStatusEventHandler OnBatteryStatus;
        event _II2C2Events_OnChannelErrorEventHandler OnChannelError;
        event _II2C2Events_OnPowerOffEventHandler OnPowerOff;
        event _II2C2Events_OnSysErrorEventHandler OnSysError;

        void Login(MPEG_Options MPEG, int Reserved1, int Reserved2, SIDE Side, int CodeReuse, ref int StartAddress, ref int EntryPointOffset, ref byte LoginHandle);
        void Logout(byte LoginHandle);
        string GetErrorString(int hr);
        void WriteToLog(string Data);
        void BeginMultiCmd(byte MultiCmdID);
        void EndMultiCmd(byte LoginHandle, byte Execute, out Array Result);
        void SetBattVoltage(byte LoginHandle, VBATT Voltage);
        void EnableBattVoltage(byte LoginHandle, byte Enable);
        void SetOutputVoltage(byte LoginHandle, byte Voltage);
        void SetIOSpecification(byte LoginHandle, IOState State, LevelSelect Level, Pull Pull);
        void SetClockSpecification(byte LoginHandle, PIN Pin, CLOCK_TYPE ClockType, CLOCK_TERMINATION Termination);
        void SetOutputDataLines(byte LoginHandle, PIN Pin, LEVEL Level);
        void GetInputDataLines(byte LoginHandle, out byte Input1, out byte Input2);
        void AllocateInputBuffer(byte LoginHandle, int NumberOfWords);
        void GetInputBuffer(byte LoginHandle, out Array Buffer);
        void SetI2CTiming(byte LoginHandle, byte PpTransmit, byte PtTransmit, uint ByteTimeoutTransmit, byte PpReceive, byte PtReceive, uint ByteTimeoutReceive, uint InitialTimeout);
        void SetupI2C(byte LoginHandle, byte AppendRead, byte LastRead, byte DeviceAddress);
        void EnableIO(byte LoginHandle, byte Enable);
        void SendData(byte LoginHandle, byte UserEventID, int NumberOfBits, ref Array Data);
        void ReceiveData(byte LoginHandle, byte UserEventID, int NumberOfBits, byte Start);
    }

    /// <summary>
    /// Keeps the driver log written to it; every call that needs a logged-in NOAHlink fails, as no
    /// NOAHlink is connected, so no event is ever raised.
    /// </summary>
    public class I2C2Class : I2C2
    {
        private const int NoDevice = unchecked((int)0x80070015);         // device not ready
        private const int InvalidHandle = unchecked((int)0x80070006);    // invalid handle

        private readonly StringBuilder m_Log = new StringBuilder();

        public event _II2C2Events_OnUserEventEventHandler OnUserEvent;
        public event _II2C2Events_OnBatteryStatusEventHandler OnBatteryStatus;
        public event _II2C2Events_OnChannelErrorEventHandler OnChannelError;
        public event _II2C2Events_OnPowerOffEventHandler OnPowerOff;
        public event _II2C2Events_OnSysErrorEventHandler OnSysError;

        public void Login(MPEG_Options MPEG, int Reserved1, int Reserved2, SIDE Side, int CodeReuse, ref int StartAddress, ref int EntryPointOffset, ref byte LoginHandle)
        {
            throw new COMException("No NOAHlink is connected for the " + Side + ".", NoDevice);
        }

        public void Logout(byte LoginHandle) { throw NotLoggedIn(LoginHandle); }

        public string GetErrorString(int hr)
        {
            switch (hr)
            {
                case NoDevice: return "No NOAHlink is connected.";
                case InvalidHandle: return "The login handle is not valid.";
                default: return "NOAHlink driver error 0x" + hr.ToString("X8");
            }
        }

        public void WriteToLog(string Data)
        {
            m_Log.AppendLine(Data);
        }

        public void BeginMultiCmd(byte MultiCmdID) { }
        public void EndMultiCmd(byte LoginHandle, byte Execute, out Array Result) { throw NotLoggedIn(LoginHandle); }
        public void SetBattVoltage(byte LoginHandle, VBATT Voltage) { throw NotLoggedIn(LoginHandle); }
        public void EnableBattVoltage(byte LoginHandle, byte Enable) { throw NotLoggedIn(LoginHandle); }
        public void SetOutputVoltage(byte LoginHandle, byte Voltage) { throw NotLoggedIn(LoginHandle); }
        public void SetIOSpecification(byte LoginHandle, IOState State, LevelSelect Level, Pull Pull) { throw NotLoggedIn(LoginHandle); }
        public void SetClockSpecification(byte LoginHandle, PIN Pin, CLOCK_TYPE ClockType, CLOCK_TERMINATION Termination) { throw NotLoggedIn(LoginHandle); }
        public void SetOutputDataLines(byte LoginHandle, PIN Pin, LEVEL Level) { throw NotLoggedIn(LoginHandle); }
        public void GetInputDataLines(byte LoginHandle, out byte Input1, out byte Input2) { throw NotLoggedIn(LoginHandle); }
        public void AllocateInputBuffer(byte LoginHandle, int NumberOfWords) { throw NotLoggedIn(LoginHandle); }
        public void GetInputBuffer(byte LoginHandle, out Array Buffer) { throw NotLoggedIn(LoginHandle); }
        public void SetI2CTiming(byte LoginHandle, byte PpTransmit, byte PtTransmit, uint ByteTimeoutTransmit, byte PpReceive, byte PtReceive, uint ByteTimeoutReceive, uint InitialTimeout) { throw NotLoggedIn(LoginHandle); }
        public void SetupI2C(byte LoginHandle, byte AppendRead, byte LastRead, byte DeviceAddress) { throw NotLoggedIn(LoginHandle); }
        public void EnableIO(byte LoginHandle, byte Enable) { throw NotLoggedIn(LoginHandle); }
        public void SendData(byte LoginHandle, byte UserEventID, int NumberOfBits, ref Array Data) { throw NotLoggedIn(LoginHandle); }
        public void ReceiveData(byte LoginHandle, byte UserEventID, int NumberOfBits, byte Start) { throw NotLoggedIn(LoginHandle); }

        private static COMException NotLoggedIn(byte LoginHandle)
        {
            return new COMException("No NOAHlink is logged in with handle " + LoginHandle + ".", InvalidHandle);
        }
    }
}
