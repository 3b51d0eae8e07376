using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using System;

namespace Zenrovio.Hia.Engineering.InstrumentCommunications
{
    /// <summary>
    /// Contains command methods that are performed on the instrument
    /// </summary>
	public abstract class InstrumentCommands
	{
        #region Protected fields
		protected IFirmwareCommands _IFirmwareCommands;
		protected EngineeringInstrument _engInstrument;
        #endregion

        #region Protected methods
        /// <summary>
        /// Get the microphone sensitivity of the individual instrument
        /// </summary>
        public abstract double GetAcousticSensitivity(double frequency);
        #endregion

        #region Internal constructors
		/// <summary>
		/// Both dependencies are stored without null checks; a null here surfaces later as a
		/// NullReferenceException in the first command or sensitivity lookup.
		/// </summary>
		internal InstrumentCommands(
			IFirmwareCommands	iFirmwareCommands,
            EngineeringInstrument engInstrument)
		{
            this._IFirmwareCommands = iFirmwareCommands;
            _engInstrument = engInstrument;
		}
        #endregion

        #region Public methods

        /// <summary>
        /// Returns a ToneGeneratorCommandData object that can be manipulated and then
        /// passed to StartToneSequence(). 
        /// </summary>
        /// <returns>A newly constructed ToneGeneratorCommandData object</returns>
        public IToneGeneratorCommandData ToneGeneratorCommandFactory()
        {
            return _IFirmwareCommands.ToneGeneratorCommandFactory();
        }

        /// <summary>
        /// Initiate a sequence of tones.
        /// </summary>
        /// <param name="sequence">A ToneGeneratorCommandData object constructed by this.ToneGenerateCommandFactory()</param>
        public void StartAcousticToneSequence(IToneGeneratorCommandData sequence)
        {
            if (sequence != null)
            {
                // When the firmware doesn't support tone sequences, the call silently does
                // nothing: no sensitivity is assigned and no exception is raised.
                if (_IFirmwareCommands.IsCommandSupported(FirmwareCommand.StartCustomToneSequence))
                {
                    //Assign Acoustic Sensitivity of the Instrument
                    foreach (IToneGeneratorFreqLevelData toneGenFreqLevelData in sequence.ToneGeneratorFreqLevelData)
                    {
                        // Sensitivity is written into the caller's sequence object itself, so a
                        // reused sequence carries values from the last instrument it was started
                        // on.
                        toneGenFreqLevelData.AcousticSensitivity = GetAcousticSensitivity(toneGenFreqLevelData.Frequency);
                    }

                    _IFirmwareCommands.StartToneSequence(sequence);
                }
            }
            else
            {
                // A null sequence is rejected before the support check, so it throws even on
                // firmware that would have ignored the call.
                throw new ArgumentNullException("Sequence", "Sequence specifcation can not be null.");
            }
        }

        /// <summary>
        /// Stop execution of a tone sequence
        /// </summary>
        public void StopAcousticToneSequence()
        {
            // Like the start call, this is a silent no-op when the firmware lacks the command.
            if (_IFirmwareCommands.IsCommandSupported(FirmwareCommand.StopCustomToneSequence))
            {
                _IFirmwareCommands.StopToneSequence();
            }
        }

        #endregion

    }
}
