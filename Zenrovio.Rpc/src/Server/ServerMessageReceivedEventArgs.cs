/*
 * Gives server message handlers a read-only view of a Request and a way to answer it, with every
 * answer going out through Request.SendResponseFromServer. The dispatcher checks Responded after
 * its built-in operations and again after the MessageReceived handlers. If nothing has replied by
 * then, it treats the operation as unsupported.
 */
using System;
using System.Text;

namespace Zenrovio.Rpc.Server
{
    public class ServerMessageReceivedEventArgs : EventArgs
    {
        public ServerMessageReceivedEventArgs(Request request)
        {
            Request = request;
        }

        private Request Request { get; set; }

        public string SerializedHeader { get { return Request.SerializedHeader; } }

        public Guid RequestId { get { return Request.RequestId; } }

        public string HostName { get { return Request.HostName; } }

        public string Operation { get { return Request.Operation; } }

        public byte[] Data { get { return Request.Data; } }

        public string ClientAddress { get { return Request.ClientAddress; } }

        /// <summary>
        /// Decodes the payload as UTF-8. Null data yields null rather than an empty string.
        /// </summary>
        public string StringData
        {
            get 
            { 
                if (Data == null)
                {
                    return null;
                }
                return Encoding.UTF8.GetString(Data); 
            }
        }

        public bool Responded { get { return Request.Responded; } }

        public void Respond(byte[] response)
        {
            Request.SendResponseFromServer(response);
        }

        /// <summary>
        /// Null and empty strings are both sent as a null payload, so the client cannot tell them
        /// apart.
        /// </summary>
        public void Respond(string response)
        {
            if (String.IsNullOrEmpty(response))
            {
                // Return null for an empty string
                Request.SendResponseFromServer((byte[])null);
            }
            else
            {
                Request.SendResponseFromServer(Encoding.UTF8.GetBytes(response));
            }
        }

    }
}
