using Zenrovio.WirelessProgrammerSDK.Interop;
using Zenrovio.WirelessProgrammerSDK.Logging;
using System;
using System.Globalization;
using System.Linq;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// This class represents the Get and Commit Firmware Image Slot commands.
    /// </summary>
    internal class FirmwareImageSlotCommand
    {
        private const string m_myClassName = "FirmwareImageSlotCommand";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        private enum Constants : int
        {
            // Command IDs.
            GetAvailableSlot_CommandID = 0x2000,            // Command ID of firmware image slot command
            CommitSlot_CommandID = 0x2002,                  // Command ID of commit image slot command

            // Parameter offset.
            SlotID_StartIndex = 0,                          // Output response start index in message for slot identifier
            SlotID_Size = 1,                                // Size in bytes for slot identifier

            OutputResponse_PayloadSize = 1                  // Payload Size
        }

        // Member variables
        IMAGE_SLOT_IDENTIFIER SlotID;                       // Available Firmware Image Slot ID

        /// <summary>
        /// Constructor.
        /// </summary>
        public FirmwareImageSlotCommand()
        {
            // SlotID stays INVALID until a get succeeds, and a failed get never changes it.
            SlotID = IMAGE_SLOT_IDENTIFIER.INVALID;
        }

        /// <summary>
        /// This method gets the available firmware image slot identifier.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        public IMAGE_SLOT_IDENTIFIER GetAvailableSlot(USBProgrammer Programmer)
        {
            StarcomCommandResponseInfo Response;

            Logger.Instance.Log(ClassName, "GetAvailableSlot", "ENTER");

            // The get request carries no payload. The slot identifier comes back in the response.
            Response = StarcomCommandRequestInfo.PerformCommand(Programmer,
                                                                  (UInt16)Constants.GetAvailableSlot_CommandID,
                                                                  Programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "GetAvailableSlot", "Performed a get available firmware image slot command");

            // ProcessResponse sets SlotID as a side effect and throws on a bad response. In that
            // case SlotID keeps its earlier value, but nothing is returned.
            ProcessResponse(Response);

            Logger.Instance.Log(ClassName, "GetAvailableSlot", "EXIT");

            // The field is returned, not a local, so this instance holds the last slot that was
            // read.
            return SlotID;
        }

        /// <summary>
        /// This method commit the firmware image slot.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        public void CommitSlot(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "CommitSlot", "ENTER");

            // The commit names no slot. It sends only the command ID and the login handle, and
            // SlotID is not used here.
            StarcomCommandRequestInfo.PerformCommand(Programmer,
                                                          (UInt16)Constants.CommitSlot_CommandID,
                                                          Programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "CommitSlot", "Performed a commit firmware image slot command");

            Logger.Instance.Log(ClassName, "CommitSlot", "EXIT");
        }

        /// <summary>
        /// This method processes the response of the get available firmware image slot command.
        /// </summary>
        /// <param name="response">The command response info.</param>
        private void ProcessResponse(StarcomCommandResponseInfo response)
        {
            // The payload must be exactly one byte. Any other size throws before SlotID is
            // touched.
            if (response.PayloadSize == (int)Constants.OutputResponse_PayloadSize)
            {
                // Only 0 and 1 map to a slot. Any other byte throws, so INVALID is never set from
                // a response.
                if (response.Payload[0] == 0)
                {
                    SlotID = IMAGE_SLOT_IDENTIFIER.ZERO;
                }
                else if (response.Payload[0] == 1)
                {
                    SlotID = IMAGE_SLOT_IDENTIFIER.ONE;
                }
                else
                {
                    Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (image slot identifier)-> " + response.Payload[0].ToString(CultureInfo.InvariantCulture));
                    throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid image slot identifier -> " + response.Payload[0].ToString(CultureInfo.InvariantCulture));
                }

                Logger.Instance.Log(ClassName, "ProcessResponse", "Firmware Image Slot ID -> " + SlotID.ToString());
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }
        }
    }

}
