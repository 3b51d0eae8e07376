namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using Zenrovio.Framework.Logging;
    using Zenrovio.Hia.Audiology.Communications;
    using Zenrovio.Hia.HardwareProgrammer;

    /// <summary>
    /// A communications agent task for initiating a wireless connection.  Requests the Programming Service to assign
    /// the specified instrument to the given side.  This will result in the Programming Service attempting to connect
    /// to the instrument with the specified wireless address.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskInitiateWirelessConnection : CommunicationAgent.Task
    {
        private readonly string _wirelessAddress;
        private readonly bool _mustConnectUnsecured;
        /// <summary>
        /// Stored but not used by the connection request in this class.
        /// </summary>
        private readonly bool _isPublicAddress;

        /// <summary>
        /// A wireless address that is rejected as invalid for the checked programmer types.
        /// </summary>
        private const int DefaultStarcomAddress = 3399341;

        /// <summary>
        /// Initializes a new instance of the TaskInitiateWirelessConnection class.
        /// </summary>
        /// <param name="userCallback">
        /// User supplied callback delegate to invoke upon completion.
        /// </param>
        /// <param name="stateObject">
        /// User supplied state object.
        /// </param>
        /// <param name="commAgent">
        /// Communication Agent.
        /// </param>
        /// <param name="side">
        /// The side corresponding to the wireless instrument.
        /// </param>
        /// <param name="wirelessAddress">
        /// The wireless address of the instrument to initiate communications with.
        /// </param>
        /// <param name="mustConnectUnsecured">
        /// Indicates whether the connection must be unsecured.
        /// </param>
        /// <param name="isPublicAddress">
        /// Indicates whether the wireless address is a public address.
        /// </param>
        public TaskInitiateWirelessConnection(
            AsyncCallback userCallback,
            Object stateObject,
            CommunicationAgent commAgent,
            Side side,
            String wirelessAddress,
            bool mustConnectUnsecured,
            bool isPublicAddress)
            : base(userCallback, stateObject, commAgent, InstrumentOperationInitiator.Consumer, side, InstrumentOperation.InitiateWirelessConnection)
        {
            _wirelessAddress = wirelessAddress;
            _mustConnectUnsecured = mustConnectUnsecured;
            _isPublicAddress = isPublicAddress;
        }

        /// <summary>
        /// Gets a value indicating whether is write task.
        /// </summary>
        /// <value>Always returns false.</value>
        public override bool IsWriteTask
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether if any write operation fails, the entire set of tasks is aborted.
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            get { return false; }
        }

        /// <summary>
        /// The actual task implementation, executed by the communications agent on the comms thread. Requests the Programming Service
        /// to assign the specified instrument to the given side.  This will result in the Programming Service attempting to connect
        /// to the instrument with the specified wireless address.
        /// </summary>
        /// <param name="programmingService">
        /// The programming service.
        /// </param>
        /// <param name="rightInstrumentHandle">
        /// The right instrument handle, if it is null then the task should not program (write to it) the right instrument.
        /// </param>
        /// <param name="leftInstrumentHandle">
        /// The left instrument handle, if it is null then the task should not program (write to it) the left instrument.
        /// </param>
        protected override void ExecuteBodyOnCommThread(
            IProgrammingService programmingService, 
            IAudiologyInstrumentHandle rightInstrumentHandle, 
            IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            // Validation runs before assignment, so a rejected address never reaches the
            // programmer.
            ValidateWirelessAddress(programmingService.Programmer.Handle.ProgrammerType);

            // The secure flag is the inverse of mustConnectUnsecured.
            programmingService.AssignAidToASide(_side, _wirelessAddress, !_mustConnectUnsecured, true);
        }

        /// <summary>
        /// Validates the WirelessAddress of the hearingAid to see if it's something we can handle.
        /// </summary>
        /// <param name="programmerType">the type of programmer we're working with.</param>
        private void ValidateWirelessAddress(Zenrovio.Hia.HardwareProgrammer.ProgrammerType programmerType)
        {
            // The address must be hexadecimal text; anything else, or null, makes ulong.Parse
            // throw before any programmer type is checked.
            ulong addressAsULong = ulong.Parse(_wirelessAddress, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            bool isValidAddress = true;

            switch (programmerType)
            {
                case Zenrovio.Hia.HardwareProgrammer.ProgrammerType.USBWirelessProgrammer:
                case Zenrovio.Hia.HardwareProgrammer.ProgrammerType.Sharc2Programmer:
                    // The comparison is against the constant read as a plain integer, while the
                    // address text was parsed as hexadecimal.
                    if (addressAsULong == TaskInitiateWirelessConnection.DefaultStarcomAddress)
                    {
                        isValidAddress = false;
                    }

                    break;
                // Addresses for this programmer type are accepted without further checks.
                case Zenrovio.Hia.HardwareProgrammer.ProgrammerType.BLEProgrammer:
                    break;
                default:
                    // An unlisted programmer type fails with a general Exception, so adding a new
                    // type requires a case here before any connection can be made.
                    throw new Exception(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Cannot validate the wireless aid's address because the programmer type {0} is unhandled.",
                            programmerType));                
            }

            if (!isValidAddress)
            {
                BasicLogManager.GetLogger(GetType()).Info("TaskInitiateWirelessConnection has encountered an invalid address: " + _wirelessAddress);
                // Carries the side so the caller can tell which aid was rejected.
                throw new InitiateWirelessConnectionAddressException(this._side, "Could not connect to the aid because of an invalid wireless node address.");
            }
        }
    }
}
