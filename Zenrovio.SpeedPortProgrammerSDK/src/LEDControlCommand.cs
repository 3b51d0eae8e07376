using System;
using Zenrovio.SpeedPortProgrammerSDK.Interop;

namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// This module wraps the LED Control command report.  It sends it to
    /// the Speed Port Programmer, and parses the response.  It exposes  response 
    /// data to allow a user to control the leds in the programmer.
    /// </summary>
    internal class LEDControlCommand
    {
        private enum Constants 
        { 
            CommandID = 0x0023, 

        }

        private const string m_myClassName = "LEDControlCommand";

        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        /// <summary>
        /// Constructor initializes the packge to the  reset condition.
        /// </summary>
        public LEDControlCommand()
        {
        }

        /// <summary>
        /// This function takes in the hid device and performs the LED action.
        /// </summary>
        /// <param name="programmer"></param>
        public void PerformLEDAction(USBProgrammer programmer, LED_SIDE side, LED_ACTIONS action)
        {
            Byte[] data = this.TranslateSizeAndAction(side, action);
            Logging.Logger.Instance.Log(ClassName, "PerformLEDAction", "ENTER");
            // create the command object, perform the command and evaluate the response
            CommandRequestInfo.PerformCommand(programmer, 
                (UInt16) Constants.CommandID, programmer.GetLoginHandle(), data);

            Logging.Logger.Instance.Log(ClassName, "PerformLEDAction", "Performed a LED control action command");
            Logging.Logger.Instance.Log(ClassName, "PerformLEDAction", "EXIT");
        }

        /// <summary>
        /// Translate the user friendly programmer side value to a programmer
        /// friendly value.
        /// </summary>
        private Byte[] TranslateSizeAndAction(LED_SIDE side, LED_ACTIONS action)
        {
            // Byte 0 is always 0, byte 1 drives the right LED and byte 2 the left LED; an LED left
            // at 0 is given no action.
            Byte[] temp = new byte[3];
            switch (side)
            {
                case LED_SIDE.LEFT_LED:
                    switch (action)
                    {
                        // Action codes are 2 to turn on, 3 to turn off and 4 to flicker, the same
                        // for both sides.
                        case LED_ACTIONS.TURN_ON:
                            temp[2] = 2;
                            break;
                        case LED_ACTIONS.TURN_OFF:
                            temp[2] = 3;
                            break;
                        case LED_ACTIONS.FLICKER:
                            temp[2] = 4;
                            break;
                        default:
                            break;
                    }
                    break;
                case LED_SIDE.RIGHT_LED:
                    switch (action)
                    {
                        case LED_ACTIONS.TURN_ON:
                            temp[1] = 2;
                            break;
                        case LED_ACTIONS.TURN_OFF:
                            temp[1] = 3;
                            break;
                        case LED_ACTIONS.FLICKER:
                            temp[1] = 4;
                            break;
                        default:
                            break;
                    }
                    break;
                case LED_SIDE.BOTH_LEDS:
                    switch (action)
                    {
                        case LED_ACTIONS.TURN_ON:
                            temp[1] = 2;
                            temp[2] = 2;
                            break;
                        case LED_ACTIONS.TURN_OFF:
                            temp[1] = 3;
                            temp[2] = 3;
                            break;
                        case LED_ACTIONS.FLICKER:
                            temp[1] = 4;
                            temp[2] = 4;
                            break;
                        default:
                            break;
                    }
                    break;
                // An unknown side or action leaves all three bytes at 0, and the command is still
                // sent.
                default:
                    break;
            }
            return temp;
        }
    }
}
