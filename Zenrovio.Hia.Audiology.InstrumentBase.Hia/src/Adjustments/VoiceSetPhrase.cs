using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// This is a helper object that contains a list of phrases related to a particular adjusment.
    /// </summary>
    public struct AdjustmentPhraseType
    {
        /// <summary>
        /// This is the IAdjustment type for this phrase.  
        /// </summary>
        public PresentationBeepToneAdjustment VoicePhraseAdjustmentType;

        /// <summary>
        /// This is a list of the phrases associated with this adjustment type.
        /// </summary>
        public List<VoiceSetPhrase> VoiceSetPhrases;
    }


    /// <summary>
    /// This method is the event handler for the Communicator when it is sending the ON or OFF values of the certain hard keys to the Fitting software.
    /// </summary>
    /// <param name="synch">
    /// The synchonization flag.
    /// </param>
    /// <param name="currentPosition">
    /// The current position of the key.
    /// </param>
    public delegate void DTMFChangeEventHandler(bool synch, int currentPosition);

}
