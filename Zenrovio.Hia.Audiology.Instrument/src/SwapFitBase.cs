using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Abstract class to define the basics of performing a swap fit.
    /// </summary>
    public abstract class SwapFitBase
    {
        /// <summary>
        /// Method forward to administrate updates to the progress of finding the best swap fit device.
        /// </summary>
        /// <param name="percentComplete"> Progress of taking the "Best fit" swap fit.</param>
        /// <param name="progressID"> Unique string indentifier which passes through the Communication Server for updating individual progress.</param>
        public delegate void UpdateProgressDelegate(int percentComplete, int progressID);

        /// <summary>
        /// Performs the swap fit action.
        /// </summary>
        /// <param name="aiSource">Initial source device.</param>
        /// <param name="aiDestination">Destination device.</param>
        /// <param name="connector">Type of connector for source and destination device.</param>
        /// <param name="modelingVent">Modeling vent of the destination device.</param>
        /// <param name="apiId">Communication Server ID previously reserved for event progress notification.</param>
        /// <param name="earpiece">Earpiece type of the destination device.</param>
        /// <param name="earbud">Earbud type of the destination device.</param>
        /// <param name="tubeSize">Tube size for the source device.</param>
        /// <param name="ricReceiverType">RIC receiver size</param>
        /// <param name="progressObserver">Observer used to notify the user interface.</param>
        /// <param name="progressIDToUse">Identifier to give each progress observed event.</param>
        /// <param name="disableAdjacentChannelConstraints">Determines if adjacent channel constraints should be used</param>
        /// <param name="userAction">What action called for a swap fit.</param>
        /// <param name="bestFitDeviceBinaurally">Determine if the device should always be forced to a binaural swap fit</param>
        /// <param name="userPreferenceVoiceLanguagePosition">The index of the user-selected value for UserPreference FiftyEightEssYes</param>
        /// <param name="aiOtherSideDestination">Destination device on other side.</param>
        /// <returns>The swapped device.</returns>
        public abstract IAudiologyInstrument SwapDevice(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, Connector connector, ModelingVent modelingVent,
			int apiId, EarpieceType earpiece, EarbudType earbud, string tubeSize, RICReceiverTypeEnum ricReceiverType, UpdateProgressDelegate progressObserver, int progressIDToUse, bool disableAdjacentChannelConstraints, SwapFitUserAction userAction, bool bestFitDeviceBinaurally, int userPreferenceVoiceLanguagePosition, IAudiologyInstrument aiOtherSideDestination = null);
	}
}
