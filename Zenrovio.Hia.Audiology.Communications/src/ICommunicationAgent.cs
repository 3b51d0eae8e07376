using System;
using Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// For example see the .NET AsyncCallback pages. 
    /// This provides the Device ID to the host Process.
    /// This is the common code set in which the lower level Hardware programmers code is based.
    /// </summary>
    public interface ICommunicationAgent : IDisposable
    {
        IAudiologyInstrumentHandle HiaAudiologyInstrumentHandle { get; }

        /// <summary>
        /// Starts branding of an instrument; EndBrand must be called with the returned result to
        /// get the instrument.
        /// </summary>
        IAsyncResult BeginBrand(Side side, IAudiologyIdentityMda audiologyIdentityMda, IFittingMda fittingMda, bool MdasOnly, IEngineeringIdentityMda engineeringIdentityMda, AsyncCallback userCallback, object stateObject);

        IAudiologyInstrument EndBrand(IAsyncResult result);
        #region Update Volume Control Level (external methods called by consumer application, Inspire)

        /// <summary>
        /// Updates the GATT server on a hearing aid with a new volume control level. The call is synchronous and blocks until the operation is complete.
        /// </summary>
        /// <param name="side">The instrument side to refresh.</param>
        /// <param name="level">New level to set.</param>
        void GATTUpdateVolumeControlLevel(int level, Side side);
        #endregion Update Volume Control Level


        #region Update MemoryEnable

        /// <summary>
        /// Updates the GATT server on a hearing aid with the MemoryEnable settings. The call is synchronous and blocks until the operation is complete.
        /// </summary>
        /// <param name="enable">New enable state to set.</param>
        /// <param name="memoryIndex">Memory index to update.</param>
        /// <param name="side">The instrument side to refresh.</param>
        void GATTUpdateMemoryEnable(bool enable, int memoryIndex, Side side);
        #endregion Update MemoryEnable

        /// <summary>
        /// This method calls a programming service to write a transaction to an instrument. 
        /// </summary>
        /// <param name="writeTransactionInstructions">The instructions needed to perform the write operation.</param>
        /// <returns>Hia Instrument write transaction</returns>
        IInstrumentWriteTransaction CaptureInstrumentWriteTransaction(WriteTransactionInstructions writeTransactionInstructions);

        /// <summary>
        /// Restores the Audiology Instrument to the state it was in prior to a failed transaction.
        /// </summary>
        /// <param name="writeTransaction">The write transaction </param>
        void ProcessFailedTransaction(IInstrumentWriteTransaction writeTransaction);

        /// <summary>
        /// This method retrieves the Receiver Physical ID for the requested side.  It will return Unknown if
        /// the IDType is not Resistive.  This method blocks until the task has started and returned.
        /// 
        /// Steps are:
        ///     call the task
        ///     wait for it to complete
        ///     check exceptions and throw as required
        ///     return the contained data
        /// </summary>
        /// <param name="side">The specific side to query.</param>
        /// <returns>A receiver ID value containing the elemental resistances, order or resistances, and ID Value.</returns>
        ReceiverIDResults GetResistiveIDResults(Side side, ReceiverIDCatalog ridCatalog, bool ignoreReadyCheck);

        /// <summary>
        /// This method will check to see if the Receiver ID Process needs to be restarted.  It will initialize
        /// the data and prepare the Receivers for the addition of a new Receiver.
        /// 
        /// This method blocks until the task has started and returned.
        /// 
        /// Steps are:
        ///     call the task
        ///     wait for it to complete
        ///     check exceptions and throw as required
        /// </summary>
        /// <param name="side">The specific side to query.</param>
        void StartReceiverIDProcess(Side side);

        /// <summary>
        /// This method checks to see if which type of Receiver ID is configured on the Hearing Aid.  It can return
        /// either NoReceiver, Resistive1k, Resistive10k, or Unknown.
        /// 
        /// Steps are:
        ///     call the task
        ///     wait for it to complete
        ///     check exceptions and throw as required
        /// </summary>
        /// <param name="side">The specific side to query.</param>
        /// <returns>ReceiverIDType.NoReceiver, Resistive1K, Resistive10K, RFID, or Unknown possible</returns>
        ReceiverIDType GetReceieverIDType(Side side);

        /// <summary>
        /// This method will check to determine if the Voice Indicators in the MDA and IMDA need to be updated.
        /// </summary>
        /// <param name="side">Side to check</param>
        /// <returns>True if they DO need to be updated.  False if they do not require updating.</returns>
        bool DoVoiceIndicatorsRequireUpdate(Side side);

        /// <summary>
        /// Enters BLE Pairing mode.  When in this mode the Hearing Aid will advertise as BLE Pairing Mode so that
        /// a BLE Remote can be orientation paired with the Hearing Aids.  This method blocks until the task has started and returned.
        /// 
        /// Steps are:
        ///     <list type="bullet"> Call the task</list>
        ///     <list type="bullet"> wait for it to complete</list>
        ///     <list type="bullet"> check exceptions and throw as required</list>
        /// </summary>
        /// <param name="side">The specific side to sent the BLE Pairing Mode Command.</param>
        /// <param name="durationInMilliseconds">The duration in milliseconds that BLEPairing Mode should be active.</param>
        void EnterBLEPairingMode(Side side, int durationInMilliseconds);

        /// <summary>
        /// Exits BLE Pairing Mode
        /// </summary>
        /// <param name="side">The specific side to sent the BLE Pairing Mode Command.</param>
        void ExitBLEPairingMode(Side side);

        /// <summary>
        /// Test if a programmer is currenly in recovery mode.
        /// </summary>
        /// <param name="programmerHandle"></param>
        /// <returns></returns>
        bool IsProgrammerInRecovery(string programmerHandle);
        /// <summary>
        /// Records one programmer handle as in recovery and replaces any handle recorded before.
        /// </summary>
        void SetProgrammerInRecovery(string programmerHandle);
        /// <summary>
        /// Has no effect unless the handle matches the one currently recorded.
        /// </summary>
        void ClearProgrammerInRecovery(string programmerHandle);
    }
}
