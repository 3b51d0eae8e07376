/*
 * Holds the signaling server's authentication reply. Property names are lowercase, matching the
 * JSON keys directly. The reply carries room and application details, this client's otohubrtcid, a
 * still-alive interval, the ICE server list and the server time.
 */
using System;
using System.Collections.Generic;

namespace Telriria.Programmer.Core.Signaling.Model
{
    internal class AuthResponse
    {

        /// <summary>
        /// Declares no members, so it carries no room fields.
        /// </summary>
        internal class RoomData
        {
        }

        internal class Application
        {
            public string applicationName { get; set; }
        }

        internal class IceServer
        {
            public string urls { get; set; }
            public string username { get; set; }
            public string credential { get; set; }
            public override string ToString()
            {
                return "ICE Server url: " + urls + ", username: " + username + ", password: " + credential;
            }
        }

        internal class IceConfig
        {
            public List<IceServer> iceServers { get; set; }

            public override string ToString()
            {
                string description = "";
                // Appends one newline-terminated line per server; an empty list yields an empty
                // string.
                iceServers.ForEach((server) =>
                {
                    description += "ICE Server: " + server.urls + " " + server.username + " " + server.credential + "\n";
                });
                return description;
            }
        }

        public RoomData roomData { get; set; }
        public Application application { get; set; }
        public string otohubrtcid { get; set; }
        public double stillAliveInterval { get; set; }
        public IceConfig iceConfig { get; set; }
        public Int64 serverTime { get; set; }
    }
}
