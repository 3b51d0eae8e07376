using System;
using System.Globalization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Implementation of <see cref="IMsgCommand">IMsgCommand</see> that is the base class for implementing
    /// specific simulator commands
    /// </summary>
    public class CommandBase : IMsgCommand
    {
        /// <summary>
        /// Zero unless set by the constructor or SetCommandID; it is used only in the "not
        /// supported" message.
        /// </summary>
        private int _commandID;

        /// <summary>
        /// Default constructor
        /// </summary>
        public CommandBase()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandID">Command ID that will be assoicitated with this command instance.</param>
        public CommandBase(int commandID)
        {
            _commandID = commandID;
        }

        #region IMsgCommand Members
        /// <summary>
        /// Sets the command ID used to identify the command in the <see cref="VirtualInstrumentMsgCmdProc">Virtual Instrument Message Command Processor</see>.
        /// </summary>
        /// <param name="commandID">The command ID.</param>
        public void SetCommandID(int commandID)
        {
            _commandID = commandID;
        }

        /// <summary>
        /// Execute the msg command.
        /// </summary>
        /// <param name="vInst">The virtual instrument that this command will be associated with.</param>
        /// <param name="command">The byte array representing the command and any associated data.</param>
        public virtual void Execute(VirtualInstrument vInst, byte[] command)
        {
            // A subclass that doesn't override Execute, such as SSI_CMD_WRITE_CONT or
            // SSI_CMD_TWSS_RESTORE, ends up here and throws.
            throw new Exception("Message Command ID not supported -> " + _commandID.ToString(CultureInfo.InvariantCulture));
        }
        #endregion
    }
}
