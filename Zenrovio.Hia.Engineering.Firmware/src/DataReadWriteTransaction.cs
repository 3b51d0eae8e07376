namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// this class wraps the parameters of a data read/write transaction, which make up a <see cref="DataReadWriteType"/>
    /// together with its additional transfer data.
    /// </summary>
    public class DataReadWriteTransaction : IDataReadWriteTransaction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataReadWriteTransaction"/> class.
        /// </summary>
        /// <param name="dataReadWriteType">The type of the read/write transaction</param>
        /// <param name="primaryData">Additional primary transfer data</param>
        /// <param name="secondaryData">Additional secondary transfer data</param>
        public DataReadWriteTransaction(DataReadWriteType dataReadWriteType, int primaryData = -1, int secondaryData = -1)
        {
            // A value of -1 for primary or secondary data means no additional data. Both data
            // values stay settable later, but the transaction type is fixed at construction.
            DataReadWriteType = dataReadWriteType;
            PrimaryData = primaryData;
            SecondaryData = secondaryData;
        }
        /// <summary>
        /// Gets or sets additional primary transfer data
        /// </summary>
        public int PrimaryData { get; set; }
        /// <summary>
        /// Gets or sets the secondary transfer data
        /// </summary>
        public int SecondaryData { get; set; }
        /// <summary>
        /// Gets the type of the read/write transaction
        /// </summary>
        public DataReadWriteType DataReadWriteType { get; private set; }
    }
}
