using System;
using System.Runtime.Serialization.Formatters.Soap;
using System.Xml.Schema;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Instrument
{
	/// <summary>
	/// Interface to all EngineeringInstrument confiuration types/classes
	/// </summary>
	public interface IEngineeringInstrumentConfig
	{
		/// <summary>
		/// Lets callers tell the concrete config kind apart without a type test; each implementing
		/// class returns one fixed value.
		/// </summary>
		EngineeringInstrumentConfigType Type { get; }
	}
}
