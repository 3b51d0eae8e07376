namespace Zenrovio.Hia.Audiology.Communications
{
	/// <summary>
	/// Encapsulates instructions for behavior during a read transaction
	/// </summary>
	public class ReadTransactionInstructions
	{
		/// <summary>
		/// Constructor specifying the side and the types for which to read.
		/// </summary>
		/// <param name="side">Side of the head instrument object to read from.</param>
		/// <param name="contentTypes"><see cref="Zenrovio.Hia.Audiology.InstrumentContentTypes"/> to read from the instrument.</param>
		/// <param name="updateEEPROMState">Whether to tell firmware to update the EEPROM.</param>
		public ReadTransactionInstructions(Side side, InstrumentContentTypes contentTypes, bool updateEEPROMState)
		{
			// This constructor leaves ProgrammerHandle null, so the read carries no specific
			// programmer handle.
			m_side = side;
			m_contentTypes = contentTypes;
			m_updateEEPROMState = updateEEPROMState;
		}

        /// <summary>
        /// Constructor specifying the side and the types for which to read with a specific programmer handle.
        /// </summary>
        /// <param name="side">Side of the head instrument object to read from.</param>
        /// <param name="programmerHandle">Programmer handle to use to complete do this read.</param>
        /// <param name="contentTypes"><see cref="Zenrovio.Hia.Audiology.InstrumentContentTypes"/> to read from the instrument.</param>
        /// <param name="updateEEPROMState">Whether to tell firmware to update the EEPROM.</param>
        public ReadTransactionInstructions(Side side, string programmerHandle, InstrumentContentTypes contentTypes, bool updateEEPROMState)
        {
            // The handle is stored as given; it is not parsed or checked here.
            m_side = side;
            m_programmerHandle = programmerHandle;
            m_contentTypes = contentTypes;
            m_updateEEPROMState = updateEEPROMState;
        }

		/// <summary>
		/// Which head instrument info being read up.
		/// </summary>
		public Side Side { get { return m_side; } }
		/// <summary>
		/// ProgrammerHandle to use to do this read
		/// </summary>
		public string ProgrammerHandle { get { return m_programmerHandle; } }
		/// <summary>
		/// Content types in the instrument to read corresponding to the constructor parameter.
		/// </summary>
		public InstrumentContentTypes ContentTypes { get { return m_contentTypes; } }
		/// <summary>
		/// Whether to tell firmware to update the EEPROM.
		/// </summary>
		public bool UpdateEEPROMState { get { return m_updateEEPROMState; } }

		/// <summary>
		/// The fields are set only in the constructors, so an instance does not change after it is
		/// built.
		/// </summary>
		private Side m_side;
		private string m_programmerHandle;
		private InstrumentContentTypes m_contentTypes;
		private bool m_updateEEPROMState;
	}
}
