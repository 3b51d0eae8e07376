using System;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument
{
	/// <summary>
	/// Event arguments used with Engineering Instrument Parameters Changed Events
	/// </summary>
	public class ParameterChangedEventArgs : System.EventArgs
	{
		/// <summary>
		/// No check is made on any value, so a negative or out-of-range channel index passes
		/// through unchanged.
		/// </summary>
		private MemoryTypeID m_memType;
		private ParamIdentifier m_paramId;
		private int m_channelIndex;

		/// <summary>
		/// Initializes a new instance of the ParameterChangedEventArgs class
		/// </summary>
		/// <param name="memType">The <see cref="MemoryTypeID">MemoryTypeID</see> of the parameter which has changed</param>
		/// <param name="paramId">The <see cref="ParamIdentifier">ParamIdentified</see> of the parameter which has changed</param>
		/// <param name="channelIndex">The channel associated with the changed parameter</param>
		public ParameterChangedEventArgs(MemoryTypeID memType, ParamIdentifier paramId, int channelIndex)
		{
			// Fields are stored as given and setters can replace them later, so a handler may see
			// values changed by an earlier handler.
			this.m_memType = memType;
			this.m_paramId = paramId;
			this.m_channelIndex = channelIndex;
		}

		/// <summary>
		/// Initializes a new instance for changes to the parameters of a whole memory: no single
		/// parameter (ParamIdentifier.None) and no single channel (-1).
		/// </summary>
		/// <param name="memType">The <see cref="MemoryTypeID">MemoryTypeID</see> whose parameters have changed</param>
		public ParameterChangedEventArgs(MemoryTypeID memType)
			: this(memType, ParamIdentifier.None, -1)
		{
		}

		/// <summary>
		/// Gets or sets the <see cref="MemoryTypeID">MemoryTypeID</see> of the parameters which changed
		/// </summary>
		public MemoryTypeID MemoryTypeID
		{
			get { return m_memType; }
			set { m_memType = value; }
		}


		/// <summary>
		/// Get or sets the <see cref="ParamIdentifier">ParamIdentifier</see> of the parameter which changed
		/// </summary>
		public ParamIdentifier ParamIdentifier
		{
			get { return m_paramId; }
			set { m_paramId = value; }
		}

		/// <summary>
		/// Gets or sets the channel associated with the parameter change
		/// </summary>
		public int Channel
		{
			get { return m_channelIndex; }
			set { m_channelIndex = value; }
		}
	}
}
