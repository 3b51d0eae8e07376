/*
 * Dispatches a raw command buffer to the slave command registered under the byte at
 * Slave_Command_Offset. The caller supplies the dictionary, and CommandList returns that same
 * object, which the capabilities commands enumerate. Every failure is rethrown as one exception
 * with the original as its inner exception. That includes an unknown ID, a null or empty buffer,
 * and an exception from the command itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class VirtualInstrumentSlaveCmdProc
    {
        private Dictionary<int, ISlaveCommand> _commands;
        private VirtualInstrument _vInst;

        public VirtualInstrumentSlaveCmdProc(VirtualInstrument vInst, Dictionary<int, ISlaveCommand> commands)
        {
            _vInst = vInst;
            _commands = commands;
        }

        public Dictionary<int, ISlaveCommand> CommandList()
        {
            return _commands;
        }

        public void ExecuteCommand(byte [] command)
        {
            try
            {
                if (command != null && command.Length >= 1)
                {
                    ISlaveCommand slaveCommand = null;

                    // The buffer must reach index Slave_Command_Offset. A shorter buffer throws
                    // inside the try and is wrapped like any other failure.
                    if (_commands.TryGetValue((int)command[_vInst.SSIControlStructure.Slave_Command_Offset], out slaveCommand))
                    {
                        slaveCommand.Execute(_vInst, command);
                    }
                    else
                    {
                        throw new Exception("Slave Command not supported -> " + command[0].ToString(CultureInfo.InvariantCulture));
                    }   
                }
                else
                {
                    throw new Exception("Invalid input command buffer to the SlaveCmdProc");
                }
            }
            catch (Exception e)
            {
                // The outer message is always the same, so callers must check InnerException to
                // find the cause.
                throw new Exception("Invalid input command buffer!", e);
            }
        }
    }
}
