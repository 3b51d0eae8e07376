using System;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Framework;
using Zenrovio.Hia.Engineering.Instrument;


namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Provides the interface for an instrument builder.  The instrument builder's
    /// purpose is to ensure the proper construction of an IAudiologyInstrument
    /// based on a product number, or to deserialize an IAudiologyInstrument.
    /// </summary>
    public interface IInstrumentBuilder
    {
        /// <summary>
        /// Creates an instrument based on the config provided, which most likely
        /// represents a product number.
        /// By default, will create an instrument with the default firmware profile data;
        /// </summary>
        /// <param name="audiologyInstrumentConfig">The audiology instrument config.</param>
        /// <returns></returns>
        IAudiologyInstrument CreateInstrument(AudiologyInstrumentConfig audiologyInstrumentConfig);

        /// <summary>
        /// Creates an instrument with firmware data.
        /// </summary>
        /// <param name="audiologyInstrumentConfig">The audiology instrument config.</param>
        /// <returns></returns>
        IAudiologyInstrument CreateInstrumentWithFirmwareData(AudiologyInstrumentConfig audiologyInstrumentConfig);

        /// <summary>
        /// Creates an instrument based on the config provided, which most likely
        /// represents a product number.  Use a provided firmware config object
        /// </summary>
        /// <param name="audiologyInstrumentConfig">The audiology instrument config.</param>
        /// <param name="firmwareConfig">The firmware config.</param>
        /// <returns></returns>
        IAudiologyInstrument CreateInstrument(AudiologyInstrumentConfig audiologyInstrumentConfig, 
                                         IFirmwareConfiguration firmwareConfig);


        /// <summary>
        /// Instantiates an instrument object from the audiology identity and the instrument object.
        /// Note, this method should only be used for deserialization purposes.
        /// </summary>
        /// <param name="audiologyInstrumentConfig">The audiology instrument config.</param>
        /// <param name="identity">The audiology identity.</param>
        /// <param name="innerInstrument">This instrument must have the proper type that corresponds to the definition type.</param>
        /// <returns></returns>
        IAudiologyInstrument CreateInstrumentFromRead(AudiologyInstrumentConfig audiologyInstrumentConfig,
                                                      IAudiologyIdentityMda identity,
                                                      object innerInstrument);

        /// <summary>
        /// Creates an instrument from the given identity mda and fitting mda and desired firmware config
        /// </summary>
        /// <param name="identity"></param>
        /// <param name="fittingMda"></param>
        /// <param name="audiologyInstrumentConfig"></param>
        /// <param name="firmwareConfig"></param>
        /// <returns></returns>
        IAudiologyInstrument CreateInstrument(IAudiologyIdentityMda identity,
                                                IFittingMda fittingMda,
                                                AudiologyInstrumentConfig audiologyInstrumentConfig,
                                                IFirmwareConfiguration firmwareConfig);

        /// <summary>
        /// Deserializes the IdentityMDA from string.
        /// </summary>
        /// <param name="serializedData">The serialized data.</param>
        /// <returns></returns>
        IAudiologyIdentityMda DeserializeIdentityMDA(string serializedData);

        /// 
        /// <summary>
        /// Deserializes the FittingMDA from string.
        /// </summary>
        /// <param name="serializedData">The serialized data.</param>
        /// <returns></returns>
        IFittingMda DeserializeFittingMDA(string serializedData);


        /// <summary>
        /// Deserializes the firmware config to IAudiologyInstrument builder libraries.
        /// </summary>
        /// <param name="serializedData">The serialized data.</param>
        /// <returns></returns>
        IFirmwareConfiguration DeserializeFirmwareConfig(string serializedData);

        /// <summary>
        /// Deserializes an AudiologyInstrument from its serialized XML format.  Automatically destroys the value of the 
        /// FirmwareConfiguration object passed in and replaces it with the value that was specified in the serialized representation to
        /// ensure that the product descriptor matches the state of this object.  This serialized xml is normally obtained by a serialization 
        /// method, usually located in the Audiology Instrument object within Aurora.
        /// </summary>
        /// <param name="serializedData">Serialized instrument string.</param>
        /// <param name="firmwareDefinitionType">Type of the firmware definition.</param>
        /// <returns></returns>
        IAudiologyInstrument DeserializeInstrument(string serializedData, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition);

		/// <summary>
		/// Deserializes the instrument.
		/// </summary>
		/// <param name="serializedData">The serialized data.</param>
		/// <returns></returns>
		IAudiologyInstrument DeserializeInstrument(byte[] serializedData);

		/// <summary>
		/// Deserializes an AudiologyInstrument from its serialized XML format.  Applies the supplied IFirmwareConfiguration object's
		/// value to the deserialized instrument's IFirmwareConfiguration object.
		/// </summary>
		/// <param name="serializedData">Serialized instrument string.</param>
		/// <param name="fwConfig">The firmware config.</param>
		/// <param name="firmwareDefinitionType">Type of the firmware definition.</param>
		/// <returns></returns>
		IAudiologyInstrument DeserializeInstrument(string serializedData, IFirmwareConfiguration fwConfig, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition);

        /// <summary>
        /// Re-assigns the identity in the target instrument, modifies some properties that necessarily differ between
        /// identities, and clears all preparation type reads and writes from the target instrument, marking it as dirty
        /// in the process.
        /// </summary>
        /// <param name="ai">The target instrument to operate on</param>
        /// <param name="newIdentity">The new identity to assign to the target instrument</param>
        /// <param name="newEngineeringIdentity">The new engineering identity to assign to the target instrument</param>
        void ChangeInstrument(IAudiologyInstrument ai, IAudiologyIdentityMda newIdentity, IEngineeringIdentityMda newEngineeringIdentity);

        
    }
}
