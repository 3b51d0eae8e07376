using System;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces
{
    /// <summary>
    /// Represents the information needed to determine if the change in reserve output results in one or more memories changing
    /// </summary>
    public class CancelReserveOutputArgs: EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CancelReserveOutputArgs"/> class.
        /// </summary>
        public CancelReserveOutputArgs()
        {
        }

        /// <summary>
        /// If true, the user has cancelled the change in reserve output
        /// </summary>
        public bool Cancel { get; set; }
    }
}
