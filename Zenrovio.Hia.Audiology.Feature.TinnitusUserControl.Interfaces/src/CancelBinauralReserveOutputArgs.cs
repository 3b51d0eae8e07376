using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces
{
    /// <summary>
    /// Represents the information needed to determine if the change in reserve output resulted in one or more memories changing
    /// </summary>
    public class CancelBinauralReserveOutputArgs: EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CancelBinauralReserveOutputArgs"/> class.
        /// </summary>
        public CancelBinauralReserveOutputArgs(Audiology.Side side,  IEnumerable<int> affectedMemoriesLeft, IEnumerable<int> affectedMemoriesRight)
        {
            // Nothing here is checked, so a null sequence passes straight through to handlers,
            // which should allow for it.
            Side = side;
            // The sequences are kept by reference, not copied. A lazy query is re-evaluated each
            // time a handler enumerates it, and later changes to the source list show up in these
            // properties.
            LeftMemoriesAffected = affectedMemoriesLeft;
            RightMemoriesAffected = affectedMemoriesRight;
        }

        /// <summary>
        /// The side that is requesting the change in reserve output
        /// </summary>
        public Audiology.Side Side { get; private set; }

        /// <summary>
        /// The memories on the left side that will change
        /// </summary>
        public IEnumerable<int> LeftMemoriesAffected { get; private set; }

        /// <summary>
        /// The memories on the right side that will change
        /// </summary>
        public IEnumerable<int> RightMemoriesAffected { get; private set; }

        /// <summary>
        /// If true, the user has cancelled the change in reserve output
        /// </summary>
        public bool Cancel { get; set; }
    }
}
