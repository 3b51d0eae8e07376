namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// This class formulates Instructions items, for WriteTransaction(IInstrumentWriteTransaction instructions)
    /// </summary>
    public class WriteTransactionInstructions
    {
        /// <summary>
        /// Immutable after construction; the values are only exposed through getters.
        /// </summary>
        Side m_side;
        InstrumentContentTypes m_contentTypes;
        InstrumentWriteOptions m_writeOption;
        /// <param name="side">the side.</param>
        /// <param name="contentTypes">the content <see cref="InstrumentContentTypes"/></param>
        /// <param name="writeOption">the <see cref="InstrumentWriteOptions"/></param>
        public WriteTransactionInstructions(Side side, InstrumentContentTypes contentTypes , 
                                                InstrumentWriteOptions writeOption)
        {
            m_side = side;
            m_contentTypes = contentTypes;
            m_writeOption = writeOption;
        }

        /// <summary>
        /// write instructions side property
        /// </summary>
        public Side Side
        {
            get { return m_side; }
        }

        /// <summary>
        /// the type of contents property.
        /// </summary>
        public InstrumentContentTypes ContentTypes
        {
            get { return m_contentTypes; }
        }

        /// <summary>
        /// the InstrumentWriteOptions property
        /// </summary>
        public InstrumentWriteOptions WriteOption
        {
            get { return m_writeOption; }
        }
    }
}
