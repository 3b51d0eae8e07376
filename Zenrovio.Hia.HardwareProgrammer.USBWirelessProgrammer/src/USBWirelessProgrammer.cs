using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Zenrovio.WirelessProgrammerSDK;
using log4net;

namespace Zenrovio.Hia.HardwareProgrammer.USBWirelessProgrammer
{
    /// <summary>
    /// The USB wireless programmer. It takes a USBWirelessProgrammerHandle and, on Open, finds its
    /// programmer through the wireless programmer SDK. The SDK has no session commands (login,
    /// message transfer), so a programmer that is found still cannot be opened, and the message
    /// exchange that the SSI asks for reports the programmer not open.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class USBWirelessProgrammer : ProgrammerBase, IProgrammer
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(USBWirelessProgrammer));

        private USBWirelessProgrammerHandle m_ProgrammerHandle;
        private readonly ChannelMap m_LogicalChannelMap = new ChannelMap();
        private bool m_ProgrammerOpen;
        private int m_ErrorCode;

        public USBWirelessProgrammer()
            : base(ProgrammerType.USBWirelessProgrammer)
        {
        }

        public override ProgrammerHandle Handle
        {
            get { return m_ProgrammerHandle; }
        }

        public override int ErrorCode
        {
            get { return m_ErrorCode; }
        }

        public override int GetError()
        {
            return ErrorCode;
        }

        public override void Configure(ProgrammerHandle handle)
        {
            if (handle is USBWirelessProgrammerHandle)
            {
                m_ProgrammerHandle = (USBWirelessProgrammerHandle)handle;
            }
            else
            {
                throw new ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture,
                    "Expected type USBWirelessProgrammerHandle. Received {0}", handle));
            }
        }

        public override void Open(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (m_ProgrammerHandle == null)
            {
                throw new ProgrammerInitializationException("Programmer handle invalid.");
            }

            string devicePath = m_ProgrammerHandle.DevicePath;
            try
            {
                if (!WirelessProgrammer.Instance.GetProgrammers().Contains(devicePath))
                {
                    throw new ProgrammerNotRespondingException("The USB wireless programmer is not attached: " + devicePath);
                }
                if (WirelessProgrammer.Instance.AnyLoggedIn(devicePath))
                {
                    throw new ProgrammerException("The USB wireless programmer is in use by another session: " + devicePath);
                }
            }
            catch (WirelessProgrammerSDKException ex)
            {
                m_log.Error("USBWirelessProgrammer::Open - Exception", ex);
                throw new ProgrammerNotRespondingException("The USB wireless programmer is not responding: " + devicePath, ex);
            }

            throw new ProgrammerNotRespondingException("The wireless programmer SDK holds no session commands to open " + devicePath);
        }

        public override void Close()
        {
            m_LogicalChannelMap.ClearMap();
            m_ProgrammerOpen = false;
        }

        public override void InitializeProtocol(ProtocolIdentifier protocol)
        {
            if (protocol != ProtocolIdentifier.Protocol_SSI)
            {
                throw new ProgrammerException("Unsupported Protocol ID: " + protocol.ToString());
            }

            USBWirelessProgrammerSSI driver = new USBWirelessProgrammerSSI(this);
            if (!driver.Initialize())
            {
                throw new ProgrammerException("USBWirelessProgrammer SSI Protocol Initialization Failed");
            }
            m_ProtocolDriver = driver;
            m_ProtocolId = ProtocolIdentifier.Protocol_SSI;
        }

        public override ulong[] GetActiveChannels()
        {
            return m_LogicalChannelMap.GetActiveChannels();
        }

        public override bool IsProgrammerConnected()
        {
            return m_ProgrammerOpen;
        }

        public override bool IsInstrumentConnected(ulong channel)
        {
            return m_ProgrammerOpen && !m_LogicalChannelMap.ChannelAvailable((ProgrammerChannel)channel);
        }

        /// <summary>
        /// The largest message the programmer carries to an aid; known only from an open session.
        /// </summary>
        public uint MaxMessageSize()
        {
            throw NotOpen();
        }

        /// <summary>
        /// Sends OutputLength bytes of OutputData to the aid on the active channel and reads
        /// InputLength bytes of its answer into InputData; needs an open session.
        /// </summary>
        public bool SetAndGetData(int OutputOffset, int OutputLength, byte[] OutputData, int InputLength, byte[] InputData)
        {
            throw NotOpen();
        }

        private ProgrammerException NotOpen()
        {
            return new ProgrammerException(ActiveChannel, "Protocol Driver or Programmer have not been initialized.");
        }
    }
}
