using System;
using System.Threading;

namespace BLEInterfaces
{
    /// <summary>
    /// Reads, writes and subscribes to one characteristic through the connection's transceiver.
    /// The first read looks the characteristic up by its UUID over all handles, which also gives
    /// its handle; later reads and every write use the handle. The Try methods log a failure and
    /// return false.
    /// </summary>
    internal class BluegigaCharacteristic : IBluegigaCharacteristic
    {
        // Written to the client characteristic configuration descriptor to turn notifications on.
        private static readonly byte[] NotificationsOn = { 0x01, 0x00 };

        private readonly BluegigaBLEAidConnection _connection;

        public BluegigaCharacteristic(BluegigaBLEAidConnection connection, BLEUUID bleUuid)
        {
            _connection = connection;
            BleUuid = bleUuid;
        }

        public BLEUUID BleUuid { get; private set; }

        public ushort Handle { get; private set; }

        public bool NotificationEnabled { get; private set; }

        public bool TryReadValue(out byte[] value)
        {
            value = null;
            var transceiver = _connection.Transceiver;
            byte connectionHandle = _connection.ConnectionHandle;
            var valueWait = new AttClientAttributeValueWaitItem(connectionHandle, Handle);
            var completeWait = new AttClientProcedureCompleteWaitItem(connectionHandle);
            transceiver.AddWaitItem(valueWait);
            transceiver.AddWaitItem(completeWait);
            try
            {
                BluegigaCommandBase command = Handle == 0
                    ? (BluegigaCommandBase)new CommandAttClientReadByType(connectionHandle, 0x0001, 0xFFFF, BleUuid)
                    : new CommandAttClientReadByHandle(connectionHandle, Handle);
                transceiver.Execute(command, _connection);

                // The value comes before the procedure's end; an end without a value means the aid
                // has no such characteristic or refused the read.
                int index = WaitHandle.WaitAny(new WaitHandle[] { valueWait.CompletionEvent, completeWait.CompletionEvent }, BluegigaBLEAidConnection.TIME_TO_WAIT_FOR_EVENT);
                if (index != 0)
                {
                    BLELogging.LogString("Reading characteristic {0} on {1} gave no value.", BleUuid, _connection.Address);
                    return false;
                }

                Handle = valueWait.AttributeHandle;
                value = valueWait.Data;
                return true;
            }
            catch (Exception e)
            {
                BLELogging.LogString("Reading characteristic {0} on {1} failed: {2}", BleUuid, _connection.Address, e.Message);
                return false;
            }
            finally
            {
                transceiver.RemoveWaitItem(valueWait);
                transceiver.RemoveWaitItem(completeWait);
            }
        }

        public bool TryWriteValue(byte[] value)
        {
            return FindHandle() && Write(Handle, value);
        }

        /// <summary>
        /// The configuration descriptor is taken to be the attribute right after the value.
        /// </summary>
        public bool EnableNotification()
        {
            NotificationEnabled = FindHandle() && Write((ushort)(Handle + 1), NotificationsOn);
            return NotificationEnabled;
        }

        private bool FindHandle()
        {
            byte[] value;
            return Handle != 0 || TryReadValue(out value);
        }

        private bool Write(ushort attributeHandle, byte[] value)
        {
            try
            {
                var command = new CommandWrite(_connection.ConnectionHandle, attributeHandle, value);
                _connection.Transceiver.Execute(command, _connection);
                return command.Result == BLEError.Success;
            }
            catch (Exception e)
            {
                BLELogging.LogString("Writing characteristic {0} on {1} failed: {2}", BleUuid, _connection.Address, e.Message);
                return false;
            }
        }
    }
}
