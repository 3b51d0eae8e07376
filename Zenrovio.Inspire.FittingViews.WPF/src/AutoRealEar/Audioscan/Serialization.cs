/*
 * Json.NET converters write an IPAddress as its text form and an IPEndPoint as an object with
 * Address and Port. Reading reverses both.
 */
using System;
using System.Net;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.Audioscan
{
    class IPAddressConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(IPAddress);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // ToString gives the standard dotted or colon text, which IPAddress.Parse accepts on
            // reading.
            writer.WriteValue(value.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The token must be a string; text that is not a valid address makes IPAddress.Parse
            // throw.
            return IPAddress.Parse((string)reader.Value);
        }
    }
    class IPEndPointConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(IPEndPoint);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var ipe = (IPEndPoint) value;
            var endpointJson = new JObject();
            // Serializing through the serializer lets a registered IPAddressConverter write the
            // address as a string, giving an object with an Address string and an int Port.
            endpointJson.Add("Address", JToken.FromObject(ipe.Address, serializer));
            endpointJson.Add("Port", ipe.Port);
            endpointJson.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            // ToObject with the same serializer applies the address converter, so the layout
            // written above reads back into an equal endpoint.
            var address = jsonObject["Address"].ToObject<IPAddress>(serializer);
            var port = (int) jsonObject["Port"];
            return new IPEndPoint(address, port);
        }
    }
}
