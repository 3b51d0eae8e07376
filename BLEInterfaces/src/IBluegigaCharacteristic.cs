namespace BLEInterfaces
{
    /// <summary>
    /// One characteristic of the aid on a Bluegiga connection, found by its UUID. Handle is 0
    /// until it has been found on the aid.
    /// </summary>
    public interface IBluegigaCharacteristic
    {
        BLEUUID BleUuid { get; }

        ushort Handle { get; }

        bool NotificationEnabled { get; }

        bool EnableNotification();

        bool TryReadValue(out byte[] value);

        bool TryWriteValue(byte[] value);
    }
}
