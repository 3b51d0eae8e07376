using System;

namespace Zenrovio.Hia.Engineering.Instrument
{
	/// <summary>
	/// The MDA, or Model Description Area, specifies instrument specific
	/// information and is written onto supported instruments by 
	/// Instrument manufacturers.  The particular structure of the MDA 
	/// is managed by the Application Inteterpreter/UI that is implemented
	/// to support the instrument.  Castle-1 added significant complexity
	/// to the specification of an MDA and implemented bit aligned fields
	/// to increase the data storage capacity
	/// 
	/// This class is used exogenous to the Engineering architecture to:
	/// 
	/// a) Discover MDA version when vendor specific instrument 
	///    supports versioned MDA
	/// b) view and access the data stored in an MDA in a non 
	///    firmware/hardware specific way.
	/// 
	/// The version field of the MDA has been part of Castle1.2 and is not
	/// part of Castle1.0 or Castle1.1.  So, it is potential to have two 
	/// instruments with the same HybridIDs and different version numbers 
	/// and the <see cref="Zenrovio.Hia.Engineering.Instrument.IEngineeringInstrumentIdentity"/>interface allows
	/// you to access the identity meta data in a manner that is not highly 
	/// sensitive to the versions of the MDA that are supported 
	/// by a particular product line.  It also allows you to access the 
	/// data with a generic indexer rather than by hardcoding calls to a specified
	/// offset and set of bit values.  
	/// </summary>
	public interface IEngineeringInstrumentIdentity
	{
				
		/// <summary>
		/// The base class reports -1 until a derived identity sets this. Read-only here, although
		/// the base class adds a setter.
		/// </summary>
		Int32 IdentityVersion { get ; } 
		
		/// <summary>
		/// Returns null for names the identity has not registered, rather than throwing.
		/// </summary>
		MDAField this[String parameterName] { get ; }
		
		/// <summary>
		/// The getter returns a new copy each time, so editing the returned array leaves the
		/// identity unchanged. The setter replaces all bit data.
		/// </summary>
		Byte[] Memory  { get; set ; }

		/// <summary>
		/// Packed as a bit field. Values too wide for the field are truncated when written.
		/// </summary>
		Int32 HybridIdA { get; set ; }

		Int32 HybridIdB { get; set ; }

		Int32 HybridIdC { get; set ; }

        /// <summary>
        /// Convert instrument data to/from a string containing XML
        /// </summary>
        /// <returns>
        /// serialized XML
        /// </returns>
        string SerializeState();

        /// <summary>
        /// The base implementation throws NotSupportedException, so only derived identities can
        /// round-trip state.
        /// </summary>
        void DeserializeState(string strXML);
	}
}
