using System;
using System.Xml;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Exposes additional wrappers on top of the base fitting mda that were 
    /// present in V1.
    /// </summary>
	public interface IFittingMda : Zenrovio.Hia.IManufacturerDataArea
	{    
        /// <summary>
        /// Serializes the fitting mda in Xml format to the provided Xml writer.  
        /// Should be used for undo only.
        /// </summary>
        /// <param name="writer">The Xml writer.</param>
		void WriteXmlForUndo(System.Xml.XmlWriter writer);

        /// <summary>
        /// Deserializes the provided buffer into the existing instance.  
        /// Should be used for undo only.
        /// </summary>
        /// <param name="reader">The xml reader to deserialize from.</param>
		void DeserializeIntoForUndo(System.Xml.XmlReader reader);

        /// <summary>
        /// Deserializes the provided buffer into the existing instance.  
        /// Should be used for undo only.
        /// </summary>
        /// <param name="byteBuffer">The buffer to deserialize from.</param>
		void DeserializeIntoForUndo(byte[] byteBuffer);

        /// <summary>
        /// Fired when the fitting mda has been deserialized (see above methods)
        /// Should be used for undo only.
        /// </summary>
		event EventHandler FittingMDADeserializedForUndo;

        /// <summary>
        /// Resets the Fitting MDA to factory settings.
        /// </summary>
        void SetToFactorySettings();

        /// <summary>
        /// Sets the Release Version of the FittingMda.
        /// </summary>
        /// <param name="releaseVersion">The release version.</param>
        void SetReleaseVersionFittingMDA(int releaseVersion);
	}
}
