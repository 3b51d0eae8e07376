/*
 * Turns an LED on, off or toggles it. PerformLEDAction writes a two-byte request, with the LED
 * selector at byte 0 and the action at byte 1. Both bytes pass through translation switches that
 * map the caller's enum by numeric value. The request goes out with the login handle under command
 * 0x2200. An unknown selector or action throws InvalidDataException before anything is sent.
 */
using System;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
    internal class LEDControlCommand
    {
        private const String m_myClassName = "LEDControlCommand";
        private static String ClassName
        {
            get
            {
                return m_myClassName;
            }
        }
        #region commands

        /// <summary>
        /// One enum mixes the command ID, the payload byte positions and sizes, and the LED and
        /// action codes. Several members share numeric values, and the translate methods depend on
        /// those values.
        /// </summary>
        private enum Constants
        {
            CommandID = 0x2200,

            LED_Side_StartIndex = 0,
            LED_Side_Size = 1,

            LED_Action_StartIndex = 1,
            LED_Action_Size = 1,

            InputRequest_PayloadSize = 2,

            LEFT_LED = 0,
            RIGHT_LED = 1,
            POWER_LED = 2,
            BOTH_LEDS = 3,

            TURN_OFF_LED = 0,
            TURN_ON_LED = 1,
            TOGGLE_LED = 2,
        }
        #endregion
        public LEDControlCommand()
        {
        }

        public void PerformLEDAction(USBProgrammer Programmer, LED_SIDE side, LED_ACTIONS action)
        {
            // The buffer is sized from InputRequest_PayloadSize, and the same constant is passed
            // as the length, so the two cannot diverge.
            byte[] InputData = new byte[(int)Constants.InputRequest_PayloadSize];

            Logger.Instance.Log(LEDControlCommand.ClassName, "PerformLEDAction", Logger.SF.Enter);

            // Both translations run before PerformCommand, so a bad side or action aborts the
            // whole call without touching the device.
            InputData[(Int32)Constants.LED_Side_StartIndex] = (byte)TranslateLEDSide(side);
            InputData[(Int32)Constants.LED_Action_StartIndex] = (byte)TranslateLEDAction(action);
            StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.CommandID, Programmer.GetLoginHandle(), (UInt16)Constants.InputRequest_PayloadSize, InputData);

            Logger.Instance.Log(LEDControlCommand.ClassName, "PerformLEDAction", "Performed a LED control action command");

            Logger.Instance.Log(LEDControlCommand.ClassName, "PerformLEDAction", Logger.SF.Exit);
        }

        /// <summary>
        /// Each case returns a Constants member whose numeric value equals the case label. For
        /// example, side 2 yields InputRequest_PayloadSize, which is 2, and byte 2 is written.
        /// Values outside 0 to 3 throw.
        /// </summary>
        private LEDControlCommand.Constants TranslateLEDSide(LED_SIDE side)
        {
            Constants RetVal;
            Int32 TempSide = (byte)side;

            // IMPORTANT: Switch statement works if and only if the enum LED_SIDE stays synchronized with this switch statement...
            switch (TempSide)
            {
                case 0:
                    RetVal = Constants.LED_Side_StartIndex;
                    break;

                case 1:
                    RetVal = Constants.LED_Side_Size;
                    break;

                case 2:
                    RetVal = Constants.InputRequest_PayloadSize;
                    break;

                case 3:
                    RetVal = Constants.BOTH_LEDS;
                    break;

                default:
                    throw new InvalidDataException("Invalid LED side");
            }

            return RetVal;
        }

        /// <summary>
        /// Same scheme as TranslateLEDSide: actions 0, 1 and 2 become bytes 0, 1 and 2, and any
        /// other value throws.
        /// </summary>
        private LEDControlCommand.Constants TranslateLEDAction(LED_ACTIONS action)
        {
            Constants RetVal;
            Int32 TempAction = (byte)action;

            // IMPORTANT: Switch statement works if and only if the enum LED_ACTION stays synchronized with this switch statement...
            switch (TempAction)
            {
                case 1:
                    RetVal = Constants.LED_Side_Size;
                    break;

                case 0:
                    RetVal = Constants.LED_Side_StartIndex;
                    break;

                case 2:
                    RetVal = Constants.InputRequest_PayloadSize;
                    break;

                default:
                    throw new InvalidDataException("Invalid LED action");
            }

            return RetVal;
        }
    }  // <<== end class LEDControlCommand
}
