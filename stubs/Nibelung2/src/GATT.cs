// Stand-in for the NoahLink Wireless 2 programmer SDK, which no registry serves: the GATT layer of a connected aid.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Nibelung2.Domain;
using Nibelung2.GATT;
using Nibelung2.GATT.Domain;

namespace Nibelung2.GATT.Domain
{
    public interface IService
    {
        Uuid Uuid { get; }

        /// <summary>
        /// The characteristics found so far by DiscoverAllCharacteristicsAsync.
        /// </summary>
        IEnumerable<ICharacteristic> Characteristics { get; }
    }

    public interface ICharacteristic
    {
        Uuid Uuid { get; }

        /// <summary>
        /// The descriptors found so far by DiscoverAllDescriptorsAsync.
        /// </summary>
        IEnumerable<IDescriptor> Descriptors { get; }

        ICccdHelper CccdHelper { get; }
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
}

namespace Nibelung2.GATT
{
    /// <summary>
    /// Finds the client characteristic configuration descriptor (UUID 0x2902) of a
    /// characteristic.
    /// </summary>
    public interface ICccdHelper
    {
        /// <summary>
        /// Throws InvalidOperationException ("CCCD not found") when the characteristic has none.
        /// </summary>
        IDescriptor GetCccdDescriptor();
    }
}

namespace Nibelung2.CPD.GATT
{
    public class NotificationEventArgs : EventArgs
    {
        public NotificationEventArgs(ICharacteristic characteristic, IEnumerable<byte> value)
        {
            Characteristic = characteristic;
            Value = new ReadOnlyCollection<byte>(value.ToArray());
        }

        public ICharacteristic Characteristic { get; private set; }

        public IReadOnlyList<byte> Value { get; private set; }
    }
}
