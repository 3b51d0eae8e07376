/*
 * One peer in a signaling room, with JSON keys mapped to RTC id, username and role.
 */
using System.Text.Json.Serialization;

namespace Telriria.Programmer.Core.Signaling.Model
{
    internal class RoomPeer
    {
        [JsonPropertyName("otohubrtcid")]
        public string RTCID { get; set; }

        [JsonPropertyName("username")]
        public string Username { get; set; }

        [JsonPropertyName("role")]
        public string Role { get; set; }
    }
}
