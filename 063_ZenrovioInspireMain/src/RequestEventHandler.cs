// Written from its callers in 063 (the Inspire Online and latest-news pages): the browser's request handler, which they
// create and hand to the page's browser; they call none of its members.
using CefSharp;

namespace Zenrovio.Inspire.Main
{
    public class RequestEventHandler : IRequestHandler
    {
    }
}
