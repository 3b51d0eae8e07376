/*
 * Runs the CompactFlash II programmer and its detector with no box attached. Detection finds
 * nothing, and opening fails with the driver's open error wrapped in
 * ProgrammerNotRespondingException. Calls that need an open box throw, while handle, protocol and
 * channel arguments are still checked. TranslateCFIIError maps driver codes to text, with a fixed
 * message for a code it does not know.
 */
using System;
using Xunit;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.HardwareProgrammer.CompactFlash2;
using Zenrovio.Hia.HardwareProgrammer.HardwareProgrammerCompactFlash2Interop;

namespace Zenrovio.Hia.HardwareProgrammer.CompactFlash2.HiPro.Tests
{
    public class CompactFlash2Tests
    {
        [Fact]
        public void Detection_without_a_programmer_finds_none()
        {
            var detector = new CompactFlash2ProgrammerDetector();
            // The handle names COM port "2", where no box answers.
            var handle = new CompactFlash2ProgrammerHandle { ComPort = "2" };

            Assert.Empty(detector.Detect());
            Assert.False(detector.Detect(handle));
        }

        [Fact]
        public void Programmer_without_a_box_reports_it_and_refuses_transfers()
        {
            var programmer = new CompactFlash2Programmer();

            // The driver error code sits on the inner ProgrammerCommunicationException, not on the
            // outer exception.
            var open = Assert.Throws<ProgrammerNotRespondingException>(() => programmer.Open());
            Assert.Equal(CFII_Interop.CFII_ERR_DS_OPEN, ((ProgrammerCommunicationException)open.InnerException).ProgrammerCommunicationError);
            Assert.Equal(0, programmer.ErrorCode);   // a closed box reports no error code
            // Both the connection check and the version query fail, each with its own exception
            // type, while the serial number simply comes back null.
            Assert.Throws<ProgrammerNotRespondingException>(() => programmer.IsProgrammerConnected());
            Assert.Throws<ProgrammerInitializationException>(() => programmer.GetProgrammerVersionInfo());
            Assert.Null(programmer.GetSerialNumber());

            // Selecting SSI is accepted on a closed programmer; the transfer on the next line is
            // what fails.
            programmer.InitializeProtocol(ProtocolIdentifier.Protocol_SSI);
            Assert.Throws<ProgrammerException>(() => programmer.GetInputData(0, 1, new byte[1]));
            // Protocol_None is refused outright.
            Assert.Throws<ProgrammerException>(() => programmer.InitializeProtocol(ProtocolIdentifier.Protocol_None));
        }

        [Fact]
        public void Programmer_rejects_foreign_handles_unknown_channels_and_error_codes()
        {
            var programmer = new CompactFlash2Programmer();

            // Only CompactFlash II handles configure it, so a HIPRO handle is out of range, as is
            // channel 2.
            Assert.Throws<ArgumentOutOfRangeException>(() => programmer.Configure(new ProgrammerHandle(ProgrammerType.HIPRO)));
            Assert.Throws<ArgumentOutOfRangeException>(() => programmer.SetActiveChannel(2));
            // -1 is no known code and gets the generic text.
            Assert.Equal("Invalid CFII Error Code.", CompactFlash2Programmer.TranslateCFIIError(-1));
            Assert.Equal("The programmer reported that the requested task has failed.",
                CompactFlash2Programmer.TranslateCFIIError(CFII_Interop.CFII_ERR_DS_TASK_FAILURE));
        }
    }
}
