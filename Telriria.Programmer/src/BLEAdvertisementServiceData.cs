using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Google.Protobuf;
using Telriria.Programmer.Core;
using Telriria.Programmer.Core.Log;
using Telriria.Programmer.Core.RPC.Model;

namespace Telriria.Programmer
{
    /// <summary>
    /// Class describing the service data field, which is a variable length field containing the service data.
    /// </summary>
    public sealed class BLEAdvertisementServiceData
    {
        /// <summary>
        /// Object containing the custom data that the provider wants to advertise.
        /// Each record of the dictionary, encodes service data,
        /// in which the key is the ID of the service (B-UUID) and the value contains the service data Bytes.
        /// </summary>
        public Dictionary<UUID, byte[]> DataForService { get; private set; }

        /// <summary>
        /// Raw byte array of the protobuf object.
        /// <b>It is meant as internal, as such we should not give access to the dev.</b>
        /// </summary>
        public byte[] Data { get; private set; }

        /// <summary>
        /// Constructor from raw byte array.
        /// </summary>
        /// <param name="data">Raw serialized protobuf data.</param>
        /// <exception cref="ArgumentException">If data could not be correctly parsed.</exception>
        public BLEAdvertisementServiceData(byte[] data)
        {
            try
            {
                var serviceDataPB = new AdvertisementServiceData();
                serviceDataPB.MergeFrom(data);
                // Keys travel as UUID text. Two keys that resolve to the same UUID, such as a
                // short and a full form, make ToDictionary throw, and that is reported as
                // ArgumentException below.
                DataForService = serviceDataPB.DataForService.ToDictionary(o => new UUID(o.Key), v => v.Value.ToByteArray());
                // Keeps the caller's array itself, so later changes to that array show through
                // Data.
                Data = data;
            }
            catch (Exception ex)
            {
                // Every failure becomes an ArgumentException; the cause is only logged.
                LogManager.InternalLogger.Error($"Cannot create Advertisement Data class from the provided parameter. Inner Exception: ", ex);
                throw new ArgumentException("Invalid data parameter");
            }
        }

        /// <summary>
        /// Constructor from my UUID->Byte[] list.
        /// </summary>
        /// <param name="dataForService">Data for service dictionary.</param>
        public BLEAdvertisementServiceData(IDictionary<UUID, byte[]> dataForService)
        {
            // A Dictionary argument is kept by reference, so later changes show in DataForService
            // but not in Data. Other IDictionary types are copied, and null throws
            // ArgumentNullException.
            DataForService = dataForService as Dictionary<UUID, byte[]> ?? new Dictionary<UUID, byte[]>(dataForService);

            // Create a protobuf object from internal dictionary.
            var serviceDataPb = new AdvertisementServiceData();
            foreach (var serviceData in DataForService)
            {
                // Keys are written as Guid.ToString() text, which the byte[] constructor reads
                // back through UUID(string).
                serviceDataPb.DataForService.Add(serviceData.Key.ToString(), Google.Protobuf.ByteString.CopyFrom(serviceData.Value));
            }

            // Get the internal representation from protobuf object.
            Data = serviceDataPb.ToByteArray();
        }

        /// <summary>
        /// Returns a string representation of this BLEAdvertisementServiceData object.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString() =>
            "[Data for services: " + DictionaryExtensions.PrintDictionary<UUID,byte[]>(DataForService) + "]";
    }
    //----------- Custom class -----------//
    /// <summary> 
    /// A class that represents an Telriria custom methods, that is handled different from the official realization.
    /// </summary> 
    public sealed class TelririaCustomMethods : ICustomMethods
    {
        /// <summary>
        /// Client side: the base constructor subscribes to the client's incoming messages.
        /// </summary>
        internal TelririaCustomMethods(Core.RPC.APRPCClient manager) : base(manager)
        {
            Core.Log.LogManager.InternalLogger.Debug("Correctly initialized Telriria Custom methods class instance client side.");
        }

        /// <summary>
        /// Server side: RpcManagerClient stays null and no message subscription is made.
        /// </summary>
        internal TelririaCustomMethods(Core.RPC.APRPCServer manager) : base(manager)
        {
            Core.Log.LogManager.InternalLogger.Debug("Correctly initialized Telriria Custom methods class instance server side.");
        }
    }

    /// <summary>
    /// Class describing the service UUID list field, which is a variable length field containing one or more 128-bit Bluetooth service UUIDs.
    /// </summary>
    public sealed class BLEAdvertisementUUIDList
    {
        /// <summary>
        /// List of advertised UUIDs.
        /// </summary>
        public IEnumerable<UUID> Uuids { get; private set; }

        /// <summary>
        /// Raw byte array of the protobuf object.
        /// <b>It is meant as internal, as such we should not give access to the dev.</b>
        /// </summary>
        public byte[] Data { get; private set; }

        /// <summary>
        /// Constructor from raw byte array.
        /// </summary>
        /// <param name="data">Raw serialized protobuf data.</param>
        /// <exception cref="ArgumentException">If data could not be correctly parsed.</exception>
        public BLEAdvertisementUUIDList(byte[] data)
        {
            try
            {
                var uuidListPB = new UUIDList();
                uuidListPB.MergeFrom(data);
                // Select is deferred, so ToInternalUUID runs each time Uuids is enumerated, after
                // this constructor has returned.
                Uuids = uuidListPB.Uuids.Select(u => u.ToInternalUUID());
                Data = data;
            }
            catch (Exception ex)
            {
                LogManager.InternalLogger.Error($"Cannot create Advertisement Service UUIDs class from the provided parameter. Inner Exception: ", ex);
                throw new ArgumentException("Invalid data parameter");
            }
        }

        /// <summary>
        /// Constructor from my UUID list.
        /// </summary>
        /// <param name="uuids">List of 16-bit UUIDs.</param>
        public BLEAdvertisementUUIDList(IEnumerable<UUID> uuids)
        {
            // Create a protobuf object from internal UUID list.
            var uuidListPB = new UUIDList();
            // The sequence is enumerated here and kept as Uuids. Data reflects only the items seen
            // at construction.
            foreach (var uuid in uuids)
            {
                uuidListPB.Uuids.Add(uuid.ToSerializableUUID());
            }

            // Get the internal representation from protobuf object.
            Uuids = uuids;
            Data = uuidListPB.ToByteArray();
        }

        /// <summary>
        /// Returns a string representation of this BLEAdvertisementUUIDList object.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString() =>
            "[List of UUIDs: " + string.Join(", ", Uuids) + "]";
    }

    //----------- Custom class -----------//
    /// <summary>
    /// Custom interface that allows to handle native platform customized methods and events.
    /// </summary>
    public abstract class ICustomMethods
    {
        /// <summary>
        /// Only one of these two managers is set, depending on which constructor ran.
        /// </summary>
        internal Core.RPC.APRPCServer RpcManagerServer;
        internal Core.RPC.APRPCClient RpcManagerClient;

        /// <summary>
        /// This event is fired when the central (client) receives a message.
        /// </summary>
        public EventHandler<JsonElement> OnReceiveMessageEvent;

        internal ICustomMethods(Core.RPC.APRPCClient clientManager)
        {
            RpcManagerClient = clientManager;
            // This class never removes the handler, so the subscription lasts as long as the
            // client manager holds it.
            clientManager.OnReceiveMessagesEvent += OnReceiveMessage;
        }

        internal ICustomMethods(Core.RPC.APRPCServer serverManager)
        {
            RpcManagerServer = serverManager;
        }

        /// <summary>
        /// Peripheral : mobile : sends a random string to identify itself starting with S
        /// </summary>
        public static string GenerateRandomPeerID() => "S" + Guid.NewGuid().ToString().Replace("-", "").Substring(0, 8).ToUpper();

        /// <summary>
        /// Sends a message to the web app.
        /// <exception cref="TelririaProgrammerRuntimeException">Thrown if operation fails.</exception>
        /// </summary>
        public async Task SendMessage(JsonElement message)
        {
            // Needs RpcManagerClient, so it only works on instances built with the client
            // constructor.
            await RpcManagerClient.SendMessageToWebApp(message).ConfigureAwait(false);
        }

        private void OnReceiveMessage(object c, JsonElement message)
        {
            // Re-raised with this object as sender in place of the client manager.
            OnReceiveMessageEvent?.Invoke(this, message);
        }
    }
}
