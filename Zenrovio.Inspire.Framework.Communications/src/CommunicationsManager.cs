/*
 * Defines event argument types that carry the side an event concerns, plus an instrument
 * transition state or programmer handle info where relevant. Each type fixes its values in the
 * constructor. One type uses public readonly fields and the others use properties with private
 * setters, so listeners can read the values but not change them.
 */
using Zenrovio.Hia.Audiology.Communications;
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications
{
    public class InstrumentTransitionStateEventArgs : EventArgs
    {
        public readonly Side Side;
        public readonly InstrumentTransitionState TransitionState;

        /// <summary>
        /// The constructor is internal, so only this assembly can create these arguments, and
        /// listeners elsewhere can only read Side and TransitionState.
        /// </summary>
        internal InstrumentTransitionStateEventArgs(Side side, InstrumentTransitionState transitionState)
        {
            Side = side;
            TransitionState = transitionState;
        }
    }

    public class AidAndCatalogNotCompatibleEventArgs : EventArgs
    {
        public AidAndCatalogNotCompatibleEventArgs(Side side, ProgrammerHandleInfo programmerHandleInfo)
        {
            this.Side = side; this.ProgrammerHandleInfo = programmerHandleInfo;
        }
        public Side Side { get; private set; }
        public ProgrammerHandleInfo ProgrammerHandleInfo { get; private set; }
    }

    public class AidNeedsNewVersionOfInspireEventArgs : EventArgs
    {
        public AidNeedsNewVersionOfInspireEventArgs(Side side, ProgrammerHandleInfo programmerHandleInfo)
        {
            this.Side = side; this.ProgrammerHandleInfo = programmerHandleInfo;
        }
        public Side Side { get; private set; }
        public ProgrammerHandleInfo ProgrammerHandleInfo { get; private set; }
    }

    public class AidIsPiccoloDeviceEventArgs : EventArgs
    {
        public AidIsPiccoloDeviceEventArgs(Side side, ProgrammerHandleInfo programmerHandleInfo)
        {
            this.Side = side; this.ProgrammerHandleInfo = programmerHandleInfo;
        }
        public Side Side { get; private set; }
        public ProgrammerHandleInfo ProgrammerHandleInfo { get; private set; }
    }

    public class CommSideEventArgs : EventArgs
    {
        /// <summary>
        /// Carries only the side, for events that need no other detail.
        /// </summary>
        public CommSideEventArgs(Side side)
        {
            this.Side = side;
        }

        public Side Side { get; private set; }
    }
}
