using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Simple object that allows process SSI messages sent by the host.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class VirtualInstrumentMsgCmdProc
    {
        private Dictionary<int, IMsgCommand> _commands;
        private VirtualInstrument _vInst;
        
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="vInst">Virtual instrument this processor belongs to.</param>
        /// <param name="commands">A list of the commands the processors supports.</param>
        public VirtualInstrumentMsgCmdProc(VirtualInstrument vInst, Dictionary<int, IMsgCommand> commands)
        {
            _vInst = vInst;
            _commands = commands;
        }

        /// <summary>
        /// Method that will execute the SSI command.
        /// </summary>
        /// <param name="command">SSI command.</param>
        public void ExecuteCommand(byte[] command)
        {
            try
            {
                // A null or empty buffer throws, since at least the command byte at index 0 is
                // needed to choose a handler.
                if ((command != null) && (command.Length >= 1))
                {
                    IMsgCommand cmd = null;
                    // The first byte selects the handler, so the table keys must be values between
                    // 0 and 255.
                    if (_commands.TryGetValue(command[0], out cmd))
                    {
                        cmd.Execute(_vInst, command);
                    }
                    else
                    {
                        throw new System.Exception("Message Command not supported -> " + command[0].ToString(CultureInfo.InvariantCulture));
                    }
                }
                else
                {
                    throw new System.Exception("Invalid input command buffer to the MsgCmdProc");
                }
            }
            catch (System.Exception e)
            {
                // Every failure, including exceptions thrown by the handler, is rethrown under
                // this one message with the real cause kept in InnerException.
                throw new System.Exception("Invalid input command buffer!", e);
            }
        }
    }
}
