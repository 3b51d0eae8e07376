using System;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Framework.Remoting
{
    /// <summary>
    /// Facts about this computer that the updater sends with its checks and events.
    /// </summary>
    public static class ClientData
    {
        public static string MachineName
        {
            get { return Environment.MachineName; }
        }

        public static string OSVersionString
        {
            get { return Environment.OSVersion.VersionString; }
        }

        public static byte OSBitWidth
        {
            get { return (byte)(Environment.Is64BitOperatingSystem ? 64 : 32); }
        }

        /// <summary>
        /// The local clock, so the server can tell whether it is right.
        /// </summary>
        public static DateTime Time
        {
            get { return DateTime.Now; }
        }

        /// <summary>
        /// The name of the hearing instrument programmer of this computer; none is known here.
        /// </summary>
        public static string ProgrammerName
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The WPF rendering tier of the graphics hardware (0 to 2).
        /// </summary>
        public static byte GraphicsTier
        {
            get { return (byte)(System.Windows.Media.RenderCapability.Tier >> 16); }
        }

        public static byte ScreenCount
        {
            get { return (byte)Screen.AllScreens.Length; }
        }

        public static short PrimaryScreenResolutionWidth
        {
            get { return (short)Screen.PrimaryScreen.Bounds.Width; }
        }

        public static short PrimaryScreenResolutionHeight
        {
            get { return (short)Screen.PrimaryScreen.Bounds.Height; }
        }
    }
}
