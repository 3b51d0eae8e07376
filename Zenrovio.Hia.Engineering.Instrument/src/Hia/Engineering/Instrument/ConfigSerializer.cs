using System;

namespace Zenrovio.Hia.Engineering.Instrument
{
	/// <summary>
	/// Config Serializer Class
	/// </summary>
	class ConfigSerializer
	{
		/// <summary>
		/// Method Deserialize
		/// </summary>
		/// <param name="soapXML">SOAP XML formated instruments configuration</param>
		/// <returns>Instruments Configuration</returns>
		public static IEngineeringInstrumentConfig Deserialize(string soapXML)
		{
			// The as cast yields null rather than throwing when the SOAP payload deserializes to
			// some other type.
			var config = Serializer.Deserialize(soapXML) as IEngineeringInstrumentConfig;
			return config;
		}

		public static String Serialize(IEngineeringInstrumentConfig config)
		{
			return Serializer.Serialize(config);
		}
	}
}
