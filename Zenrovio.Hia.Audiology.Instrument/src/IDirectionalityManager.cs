/*
 * Writes adjustment positions into directionality parameters, refreshes enabled states, and reads
 * back the mode with a natural-ear flag.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IDirectionalityManager
    {
        void SetParametersForCurrentAdjustmentPositions();
        void RefreshEnabledStates();
        Tuple<DirectionalityMode, bool> GetDirectionalAndNaturalEarStateFromParameters();
        bool IsNaturalEarActive {get; }
    }
}
