using System;

using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// The state object that can represent the different states that discovery can be in.
    /// </summary>
    public interface IDiscoveryState
    {
        /// <summary>
        /// Performs the necessary business that the state object is to perform.
        /// i.e. receiving an event from conan can cause the state object to perforrm business.
        /// </summary>
        /// <returns>the new state</returns>
        IDiscoveryState Enter();

        /// <summary>
        /// Request to abort discovery.
        /// Not all states can be interrupted.  If a state cannot be interrupted, then this command will be ignored.
        /// </summary>
        void Abort();

        /// <summary>
        /// Gets a value indicating whether the discovery has been aborted.
        /// </summary>
        Boolean IsAborted { get; }       
    }        
}
