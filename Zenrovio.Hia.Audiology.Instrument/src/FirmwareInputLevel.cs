using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Levels which represent input levels in specific 5dB ranges.
    /// dB SPL = dB HL + Reference Equivalent Threshold Sound Pressure.
    /// If you want the input level of a tone to be 80 dB SPL and your reference 
    /// equivalent threshold for earphones is 26.5 dB, the dB HL value you set is 
    /// 80 - 26.5 = 53.5 dB. The value for Reference Equivalent Threshold Sound 
    /// Pressure is often listed in a table as 25.5. This value minus 1 dB is 
    /// automatically applied by the test equipment.
    /// Historically, Inspire input levels have be tested using input levels Soft, 
    /// Average, and Loud.
    /// </summary>
    [Obfuscation(Exclude = true)]
	public enum FirmwareInputLevel
	{
		/// <summary>
		/// An input level that represents an input level range represents input levels less than 40dB
		/// </summary>
		Below40,
		/// <summary>
		/// An input level that represents an input level range represents input levels between 40 and 45dB
		/// </summary>
		Between40and45,
		/// <summary>
		/// An input level that represents an input level range represents input levels between 45 and 50dB
		/// </summary>
		Between45and50,
		/// <summary>
		/// An input level that represents an input level range represents input levels between 50 and 55dB
		/// </summary>
		Between50and55,
		/// <summary>
		/// An input level that represents an input level range represents input levels greater than between 55 and 60dB
		/// </summary>
		Between55and60,
		/// <summary>
		/// An input level that represents an input level range represents input levels between 60 and 65dB
		/// </summary>
		Between60and65,
		/// <summary>
		/// An input level that represents an input level range represents input levels between 65 and 70dB
		/// </summary>
		Between65and70,
		/// <summary>
		/// An input level that represents an input level range represents input levels between 70 and 75dB
		/// </summary>
		Between70and75,
		/// <summary>
		/// An input level that represents an input level range represents input levels between 75 and 80dB
		/// </summary>
		Between75and80,
		/// <summary>
		/// An input level that represents an input level range represents input levels between 80 and 85dB
		/// </summary>
		Between80and85,
		/// <summary>
		/// An input level that represents an input level range represents input levels between 85 and 90dB
		/// </summary>
		Between85and90,
		/// <summary>
		/// An input level that represents an input level range represents input levels greater than 90dB
		/// </summary>
		Above90
	}
}
