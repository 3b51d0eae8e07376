using System;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument
{
	/// <summary>
	/// Reports which memory index a model change affected.
	/// </summary>
	public class ModelChangedEventArgs : EventArgs
	{
		private int m_memoryIndexAffected;

		/// <summary>
		/// ctor to init properties
		/// </summary>
		/// <param name="memoryIndexAffected">The affected memory index</param>
		public ModelChangedEventArgs(int memoryIndexAffected)
		{
			m_memoryIndexAffected = memoryIndexAffected;
		}

		public int MemoryIndexAffected
		{
			get { return m_memoryIndexAffected; }
		}
	}
}
