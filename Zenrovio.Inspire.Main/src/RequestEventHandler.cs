// The browser's request handler, which the Inspire Online and latest-news pages create and hand to the page's browser;
// they call none of its members.
using CefSharp;

namespace Zenrovio.Inspire.Main
{
    public class RequestEventHandler : IRequestHandler
    {
    }
}
