using System;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    /// <summary>
    /// FBCInitProgressEventArgs class to be passed from IFBCInitProgress with the OnFBCInitProgress event call.
    /// Contains the progress event and the programmer channel of the instrument being configured.
    /// </summary>
    public class FBCInitProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Immutable event args; values are set only by the constructor.
        /// </summary>
        FBCInitProgressIDs progressID_;
        ulong programmerChannel_;

        // public properties
        public FBCInitProgressIDs ProgressID
        {
            get { return progressID_; }

        }

        public ulong ProgrammerChannel
        {
            get { return programmerChannel_; }

        }

        // constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ProgressID">Progress identifier of the event being raised.</param>
        /// <param name="ProgrammerChannel">Programmer channel of the instrument that is associated with this event.</param>
        public FBCInitProgressEventArgs(FBCInitProgressIDs ProgressID, ulong ProgrammerChannel)
        {
            progressID_ = ProgressID;
            programmerChannel_ = ProgrammerChannel;
        }

    }
}
