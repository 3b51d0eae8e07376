using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// A modeled gain response specific to a single HIA instrument.
    /// </summary>
    public class HIAModeledGainResponseProvider : IModeledGainResponseProvider
    {
		/// <summary>
		/// Singleton default
		/// </summary>
		public static readonly HIAModeledGainResponseProvider Default = new HIAModeledGainResponseProvider();

		/// <summary>
		/// Returns the modeled 2cc response for the given memory and input level.
		/// This instrument provides no modeled response.
		/// </summary>
		/// <returns>always null</returns>
		public virtual Curve GetModeled2ccResponse(int memoryIndex, int inputLevel)
		{
			// Base HIA instrument gets the modeled response data from the HITs so we just need to take over the default
			// instantiation and return null.
			return null;
		}

		/// <summary>
		/// Reset the modeled data valid flag for the given memory
		/// </summary>
		public void ResetModeledData(int memoryIndex)
		{
		}
    }   
}
