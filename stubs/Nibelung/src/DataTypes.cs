// Stand-in for the NoahLink Wireless programmer SDK, which no registry serves: the advertising data types of its domain layer.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Nibelung.Domain.DataTypes
{
    /// <summary>
    /// One advertising structure: its data-type byte and the bytes after it.
    /// </summary>
    public class BaseDataType
    {
        public BaseDataType(byte dataFieldType, IEnumerable<byte> rawData)
        {
            DataFieldType = dataFieldType;
            RawData = new ReadOnlyCollection<byte>(rawData.ToArray());
        }

        public byte DataFieldType { get; private set; }

        public IReadOnlyList<byte> RawData { get; private set; }
    }

    /// <summary>
    /// The complete list of 128-bit service UUIDs (type 0x07); each UUID arrives least
    /// significant byte first.
    /// </summary>
    public class CompleteUuid128DataType : BaseDataType
    {
        public const byte TypeCode = 0x07;

        public CompleteUuid128DataType(IEnumerable<byte> rawData)
            : base(TypeCode, rawData)
        {
            var uuids = new List<Uuid128>();
            for (int i = 0; i + 16 <= RawData.Count; i += 16)
            {
                uuids.Add(new Uuid128(RawData.Skip(i).Take(16).Reverse()));
            }
            Uuids = uuids.AsReadOnly();
        }

        public IReadOnlyList<Uuid128> Uuids { get; private set; }
    }

    /// <summary>
    /// The data of an advertisement split into its structures, each one [length][type][data].
    /// </summary>
    public class AdvertisementData
    {
        public AdvertisementData(IEnumerable<byte> advertisingBytes)
        {
            var bytes = advertisingBytes.ToArray();
            var items = new Dictionary<byte, IReadOnlyList<BaseDataType>>();
            int i = 0;
            // A zero length ends the significant part; a structure running past the end is dropped.
            while (i < bytes.Length && bytes[i] != 0 && i + 1 + bytes[i] <= bytes.Length)
            {
                var type = bytes[i + 1];
                var data = bytes.Skip(i + 2).Take(bytes[i] - 1);
                var item = type == CompleteUuid128DataType.TypeCode ? new CompleteUuid128DataType(data) : new BaseDataType(type, data);
                IReadOnlyList<BaseDataType> list;
                items[type] = items.TryGetValue(type, out list) ? list.Concat(new[] { item }).ToList() : new List<BaseDataType> { item };
                i += 1 + bytes[i];
            }
            DataTypes = new DataTypeCollection(items);
        }

        public DataTypeCollection DataTypes { get; private set; }
    }

    public class DataTypeCollection
    {
        private const byte ManufacturerSpecificData = 0xFF;

        public DataTypeCollection(IDictionary<byte, IReadOnlyList<BaseDataType>> items)
        {
            Items = new ReadOnlyDictionary<byte, IReadOnlyList<BaseDataType>>(items);
        }

        /// <summary>
        /// The structures by data-type byte.
        /// </summary>
        public IReadOnlyDictionary<byte, IReadOnlyList<BaseDataType>> Items { get; private set; }

        public IEnumerable<T> GetByType<T>() where T : BaseDataType
        {
            return Items.Values.SelectMany(v => v).OfType<T>().ToList();
        }

        /// <summary>
        /// The company identifier that opens the manufacturer-specific data (little endian), or
        /// null when there is none.
        /// </summary>
        public ushort? GetCompanyIdentifierCode()
        {
            IReadOnlyList<BaseDataType> list;
            if (!Items.TryGetValue(ManufacturerSpecificData, out list))
            {
                return null;
            }
            var data = list.FirstOrDefault(d => d.RawData.Count >= 2);
            return data == null ? (ushort?)null : (ushort)(data.RawData[0] | (data.RawData[1] << 8));
        }
    }
}
