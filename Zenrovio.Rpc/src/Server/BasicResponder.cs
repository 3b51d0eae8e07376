/*
 * Records a single string response; a second Respond call throws InvalidOperationException and
 * leaves the first response in place.
 */
using System;

namespace Zenrovio.Rpc.Server
{
    public class BasicResponder : IResponder
    {
        public bool Responded { get; private set; }

        public string Response { get; private set; }

        public void Respond(string response)
        {
            if (this.Responded)
            {
                throw new InvalidOperationException("The operation has already been responded to.");
            }

            this.Responded = true;
            this.Response = response;
        }
    }
}
