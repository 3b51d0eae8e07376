/*
 * Holds one audiogram point as a frequency and intensity pair of shorts, both readable and
 * settable.
 */
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Main.AudiogramView
{
	/// <summary>
	/// Being a struct, it is copied on assignment, so setting a property on a copy leaves the
	/// original unchanged.
	/// </summary>
	public struct AudiogramGraphPoint
	{
		short	m_frequency;	// Hertz
		short	m_intensity;	// dB

		public AudiogramGraphPoint( short frequency, short intensity )
		{
			m_frequency = frequency;
			m_intensity = intensity;
		}

		public short Frequency
		{
			get { return m_frequency; }
			set { m_frequency = value; }
		}

		public short Intensity
		{
			get { return m_intensity; }
			set { m_intensity = value; }
		}
	}
}
