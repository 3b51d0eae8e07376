using System;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Host.Common
{
    /// <summary>
    /// Hands the bootstrapper the office-system root that a host creates; the root is asked for
    /// only when the program starts.
    /// </summary>
    public class OfficeSystemRootProvider
    {
        private readonly Func<IOfficeSystemRoot> _rootFactory;

        public OfficeSystemRootProvider(Func<IOfficeSystemRoot> rootFactory)
        {
            _rootFactory = rootFactory;
        }

        /// <summary>
        /// The host's root, as its factory returns it.
        /// </summary>
        public IOfficeSystemRoot Root
        {
            get { return _rootFactory(); }
        }
    }
}
