/*
 * Checks two conversions in the programmer's model: merging one discovery message's advertisement
 * map into another, and the JSON round trip of a UTC time through MicrosecondEpochConverter.
 */
using System;
using System.Text.Json;
using Google.Protobuf;
using Telriria.Programmer.Core.RPC.Model;
using Telriria.Programmer.Utilities;
using Xunit;

namespace Telriria.Programmer.Tests
{
    public class ModelConversionTests
    {
        [Fact]
        public void Merging_a_discovery_message_overwrites_shared_advertisement_keys_and_keeps_the_others()
        {
            var mine = new DiscoveredPeripheralMessage();
            mine.AdvertisementData["name"] = ByteString.CopyFromUtf8("old");
            mine.AdvertisementData["tx"] = ByteString.CopyFromUtf8("4");
            var other = new DiscoveredPeripheralMessage();
            other.AdvertisementData["name"] = ByteString.CopyFromUtf8("new");

            // Protobuf map merging replaces entries whose keys match and keeps or adds the rest.
            mine.MergeFrom(other);

            Assert.Equal("new", mine.AdvertisementData["name"].ToStringUtf8());
            Assert.Equal("4", mine.AdvertisementData["tx"].ToStringUtf8());
        }

        [Fact]
        public void A_timestamp_written_by_the_microsecond_converter_reads_back()
        {
            var options = new JsonSerializerOptions { Converters = { new MicrosecondEpochConverter() } };
            var time = new DateTime(2024, 5, 6, 7, 8, 9, 123, DateTimeKind.Utc);

            string json = JsonSerializer.Serialize(time, options);

            // The test time is 1714979289 seconds and 123 ms after the Unix epoch, so it is
            // 1714979289 × 1,000,000 + 123 × 1,000 = 1714979289123000 microseconds, written as a
            // JSON string; a bare number reads back too.
            Assert.Equal("\"1714979289123000\"", json);
            Assert.Equal(time, JsonSerializer.Deserialize<DateTime>(json, options));
            Assert.Equal(time, JsonSerializer.Deserialize<DateTime>("1714979289123000", options));
        }
    }
}
