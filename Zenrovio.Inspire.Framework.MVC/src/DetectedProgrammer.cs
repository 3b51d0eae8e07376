using System;
using System.Linq;
using System.Text;

using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// This object is used to represent Programmer info that we get back from DetectWirelessProgrammer().
    /// It adds extra information about formatting and extra parsing of the programmer info.
    /// It may be unnecessary, but our use of this object isn't very complex right now.  It should be
    /// simple to extend as needed.
    /// </summary>
    public class DetectedProgrammer : IDetectedProgrammer
    {
        public DetectedProgrammer()
        {
        }

        /// <summary>
        /// This form of the constructor automatically parses the necessary info from the given programmer handle
        /// </summary>
        /// <param name="programmerHandle"></param>
        public DetectedProgrammer(string programmerHandle)
        {
            // The handle is parsed without the second option set; every displayed field below
            // comes from this one parse.
            ProgrammerHandleInfo info = ProgrammerHandleParser.ParseHandle(programmerHandle, false);

            // Null unless the handle names a remote programmer, which decides whether a status or
            // a port is shown.
            RemoteProgrammerHandleInfo remoteInfo = info as RemoteProgrammerHandleInfo;

            // Remote is checked before wireless, so a remote programmer gets the remote title even
            // if it is also wireless.
            InspireStringEnums.InspireStringKeys key = info.IsRemote ? InspireStringEnums.InspireStringKeys.Inspire_GlobalViews_WPF_ProgrammerSelection_RemoteProgrammerSelectionDialog_Title
                                                                           : info.IsWireless ? InspireStringEnums.InspireStringKeys.Inspire_GlobalViews_WPF_ProgrammerSelection_SelectProgrammerTypeDialog_SelectionList_WirelessProgrammer
                                                                                             : InspireStringEnums.InspireStringKeys.Inspire_GlobalViews_WPF_ProgrammerSelection_SelectProgrammerTypeDialog_SelectionList_Programmer;

            bool ignoreComPort = info.ProgrammerType.IgnoreComPort();
            // The status resource key is built by appending the remote status to a fixed prefix,
            // so each status value needs a matching string resource. Types that ignore the COM
            // port show a network label instead of a port.
            string comPort = remoteInfo != null ? UITranslator.GetString("Inspire_GlobalViews_WPF_ProgrammerSelection_RemoteProgrammerSelectionDialog_Status_" + remoteInfo.Status) :
                                ignoreComPort ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.Inspire_GlobalViews_WPF_ProgrammerSelection_Wireless_Network) : info.ComPort;

            string name = info.DisplayName;
            // Only a HiPro2 can be shown under its custom name, and only when that name has
            // visible characters; otherwise the display name stays.
            if (info.ProgrammerType == ProgrammerType.HIPRO &&
                !string.IsNullOrWhiteSpace(info.CustomName))
            {
                name = info.CustomName;
            }

            Type = UITranslator.GetString(key);
            Name = name;
            SerialNumber = info.SerialNumber;
            ComPort = comPort;            
            Handle = info.Handle;
            IsHiPro = info.IsHiPro;
            IsHiPro2 = info.IsHiPro2;
            IsWireless = info.IsWireless;
        }

        #region IDetectedProgrammer Members

        public string Type { get; set; }

        public string Name { get; set; }

        public string SerialNumber { get; set; }

        public string ComPort { get; set; }

        public string Handle { get; set; }

        public bool IsHiPro { get; set; }

        public bool IsHiPro2 { get; set; }

        public bool IsWireless { get; set; }

        /// <summary>
        /// Not set by either constructor; it stays false until the caller sets it.
        /// </summary>
        public bool IsSelected { get; set; }
        #endregion
    }
}
