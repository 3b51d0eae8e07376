namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// IDetectedProgrammer is the programmer abstraction used by the UI code to update itself as required.
    /// </summary>
    public interface IDetectedProgrammer
    {
        /// <summary>
        /// Gets or sets the type of the programmer
        /// </summary>
        string Type { get; set; }

        /// <summary>
        /// Gets or sets the name of the programmer.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the serial number of the programmer.
        /// </summary>
        string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the Com port for the programmer.
        /// </summary>
        string ComPort { get; set; }

        /// <summary>
        /// Gets or sets the handle for the programmer.
        /// </summary>
        string Handle { get; set; }

        /// <summary>
        /// Gets or sets whether the programmer type is HiPro.
        /// </summary>
        bool IsHiPro { get; set; }

        /// <summary>
        /// Gets or sets whether the programmer type is HiPro2.
        /// </summary>
        bool IsHiPro2 { get; set; }

        /// <summary>
        /// Gets or sets whether the programmer type is Wireless.
        /// </summary>
        bool IsWireless { get; set; }

        /// <summary>
        /// Gets or sets whether the programmer is selected as the active programmer.
        /// </summary>
        bool IsSelected { get; set; }
    }
}
