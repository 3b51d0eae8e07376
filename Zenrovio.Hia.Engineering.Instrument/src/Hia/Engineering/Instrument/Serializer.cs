/*
 * Converts an object graph to and from SOAP XML text with SoapFormatter, using an in-memory stream
 * between the formatter and the string. Deserialize returns a plain object that the caller must
 * cast.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Soap;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.Engineering.Instrument
{
	/// <summary>
	/// Serializer Class
	/// </summary>
	class Serializer
	{
		/// <summary>
		/// Serialize the ThingToSerialize
		/// </summary>
		/// <param name="thingToSerialize">Thing to serialize</param>
		/// <returns>Soap XML Representation of the Thing</returns>
		public static String Serialize(object thingToSerialize)
		{
			Stream serializationStream = new MemoryStream();
			IFormatter serializer = new SoapFormatter();
			serializer.Serialize(serializationStream, thingToSerialize);
			// Rewind after the formatter writes; otherwise the reader starts at the end and
			// returns an empty string.
			serializationStream.Seek(0, SeekOrigin.Begin);
			StreamReader streamReader = new StreamReader(serializationStream);
			var serializedString = streamReader.ReadToEnd();
			streamReader.Close();
			return serializedString;
		}

		public static Object Deserialize(string soapXML)
		{
			Stream serializationStream = new MemoryStream();

			StreamWriter streamWriter = new StreamWriter(serializationStream);
			streamWriter.Write(soapXML);
			streamWriter.Flush();
			// Flush pushes the writer's buffered text into the stream, and the rewind lets the
			// formatter read it from the start; without either, the formatter sees no data.
			serializationStream.Seek(0, SeekOrigin.Begin);
			IFormatter serializer = new SoapFormatter();
			var deserializedObject = serializer.Deserialize(serializationStream);
			streamWriter.Close();
			return deserializedObject;
		}
	}
}
