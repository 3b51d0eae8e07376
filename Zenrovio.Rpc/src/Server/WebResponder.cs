using System.Web;

namespace Zenrovio.Rpc.Server
{
    /// <summary>
    /// Writes the answer to a pending web request at most once, however many callers try to
    /// respond.
    /// </summary>
    public class WebResponder : IResponder
    {
        /// <summary>
        /// webResult may be null, in which case Respond only writes to the HTTP response.
        /// </summary>
        public WebResponder(HttpContext context, AsyncWebResult webResult)
        {
            // Set fields
            Context = context;
            // WebResult is used as the lock when present, so every responder sharing a result also
            // shares one lock.
            WebResult = webResult;
            // Starts false so that the first Respond call is the one that writes.
            Responded = false;
        }


        /// <summary>
        /// The context of the requests.
        /// </summary>
        public HttpContext Context { get; private set; }

        /// <summary>
        /// An flag that indicates that this web response has been called.
        /// </summary>
        public bool Responded { get; private set; }

        /// <summary>
        /// The web result to satisfy when the request is responded to.
        /// </summary>
        public AsyncWebResult WebResult { get; private set; }


        /// <summary>
        /// Reponds to the network stream request.
        /// </summary>
        /// <param name="response"></param>
        public void Respond(string response)
        {
            // Make sure that this request does not get responded to twice.
            lock ((object)WebResult ?? this) {
                // Do nothing if the request was already responded to.
                if (Responded) return;
                // Set before writing, so a second caller entering after this one returns early,
                // even if the write below throws.
                Responded = true;
                
                // Clear and write the responses.
                Context.Response.ClearContent();
                // ClearContent runs first so that only this response string is sent, with nothing
                // left buffered earlier in the body.
                Context.Response.Write(response);
                
                // Satisfy the web result if we have one.
                if (WebResult != null) {
                    // Completion is signalled last, only after the body has been written.
                    WebResult.SetCompleted();
                }
            }
        }
    }
}
