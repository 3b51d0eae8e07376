using System;
using Himsa.Noah.Modules;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    /// <summary>
    /// Wrapper class for Himsa IProtocol, which is not visible to HI. An HI calling method knows only IProtocol.
    /// </summary>
    public class HimsaProtocolWrapper : IProtocol
    {
        private Protocol _protocol;

        public HimsaProtocolWrapper(Protocol protocol)
        {
            _protocol = protocol;
        }

        public Int16 Number
        {
            // Throws when the wrapped protocol is null.
            get { return _protocol.Number; }
        }

    }
}
