using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// An ISuppressor will invoke an action and handle the cleanup associated with a suppressed action.
    /// </summary>
    public interface ISuppressor
    {
        #region Methods

        /// <summary>
        /// Suppress an action until this method returns, i.e. This method does not return until the argument method is executed.
        /// </summary>
        /// <param name="action"></param>
        void Suppress(Action action);

        #endregion
    }
}
