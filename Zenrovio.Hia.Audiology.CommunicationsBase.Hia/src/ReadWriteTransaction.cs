using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Communications.Services;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using Zenrovio.Translation;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// class that represents an entire read transaction
    /// </summary>
	public class InstrumentReadTransaction : IInstrumentReadTransaction
    {
        /// <summary>
        /// Both fields are stored as given, with no null check, and never reassigned, so the
        /// transaction is read-only after construction.
        /// </summary>
        private IMemoryReadTransaction m_memoryReadTransaction;
        private ReadTransactionInstructions m_instructions;

        /// <summary>
        /// constructor.  caller must supply the instructions that govern the transaction.
        /// instructions can be obtained through the GetReadTransactionInstructions property of the ProgrammingService
        /// </summary>
        /// <param name="instructions">Instructions about which options were chosen.</param>
        /// <param name="readTransaction">The contained data read from the instrument.</param>
        public InstrumentReadTransaction(ReadTransactionInstructions instructions, IMemoryReadTransaction readTransaction)
        {
            // Instructions are kept so consumers can see which read options produced this data.
            m_instructions = instructions;
            m_memoryReadTransaction = readTransaction;
        }

        #region IInstrumentReadTransaction Members

        /// <summary>
        /// ReadInstructions used to create this transaction.
        /// </summary>
        public ReadTransactionInstructions Instructions
        {
            get { return m_instructions; }
        }

        /// <summary>
        /// The contained memory read from the instrument.
        /// </summary>
        public IMemoryReadTransaction MemoryReadTransaction
        {
            get { return m_memoryReadTransaction; }
        }
        #endregion
    }

    /// <summary>
    /// Concrete implementation of /// <see cref="IInstrumentWriteTransaction"/>.
    /// </summary>
	public class InstrumentWriteTransaction : IInstrumentWriteTransaction
    {
        /// <summary>
        /// Like the read transaction, this only pairs the instructions with the wrapped engineering
        /// transaction and does no null checking.
        /// </summary>
        private IMemoryWriteTransaction m_memoryWriteTransaction;
        private WriteTransactionInstructions m_instructions;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="instructions">instructions that this write transaction will use</param>
        /// <param name="writeTransaction">the engineering memory write transaction being wrapped by this object</param>
        public InstrumentWriteTransaction(WriteTransactionInstructions instructions ,IMemoryWriteTransaction writeTransaction)
		{
			m_instructions = instructions;
			m_memoryWriteTransaction = writeTransaction;
		}

		#region IInstrumentWriteTransaction Members

        /// <summary>
        /// The instructions for this write transaction.
        /// </summary>
        public WriteTransactionInstructions Instructions
		{
			get { return m_instructions; }
		}

        /// <summary>
        /// The contained write transaction.
        /// </summary>
        public IMemoryWriteTransaction MemoryWriteTransaction
        {
            get { return m_memoryWriteTransaction; }
        }
		#endregion
	}
}
