// Stand-in for the NoahLink Wireless programmer SDK, which no registry serves: the GATT layer of a connected aid.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Nibelung.Domain;

namespace Nibelung.CPD.GATT
{
    public interface IService
    {
        Uuid Uuid { get; }

        IEnumerable<ICharacteristic> Characteristics { get; }
    }

    public interface ICharacteristic
    {
        Uuid Uuid { get; }

        IEnumerable<IDescriptor> Descriptors { get; }

        CharacteristicValue ReadValue();

        void WriteValue(byte[] value);

        void WriteValueWithoutResponse(byte[] value);

        /// <summary>
        /// Writes the client characteristic configuration descriptor and passes every
        /// notification to the callback.
        /// </summary>
        void EnableNotification(Action<NotificationEventArgs> callback);

        /// <summary>
        /// Passes notifications to the callback without writing the configuration descriptor.
        /// </summary>
        void EnableNotificationWithoutCCCD(Action<NotificationEventArgs> callback);
    }

    public interface IDescriptor
    {
        Uuid Uuid { get; }
    }

    public class CharacteristicValue
    {
        public CharacteristicValue(IEnumerable<byte> data)
        {
            Data = new ReadOnlyCollection<byte>(data.ToArray());
        }

        public IReadOnlyList<byte> Data { get; private set; }
    }

    public class NotificationEventArgs : EventArgs
    {
        public NotificationEventArgs(IEnumerable<byte> value)
        {
            Value = new ReadOnlyCollection<byte>(value.ToArray());
        }

        public IReadOnlyList<byte> Value { get; private set; }
    }
}
