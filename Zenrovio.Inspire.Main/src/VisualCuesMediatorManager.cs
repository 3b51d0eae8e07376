/*
 * Holds one VisualCuesMediator per adjustment name, each tied to a curve input level and to the
 * FittingModel passed in at construction. Four names are registered up front. A lookup by name
 * creates and caches a mediator for any other name, and a lookup by level scans the cached
 * mediators. Dispose disposes every cached mediator and empties the map.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Patterns;
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.Main
{
    public class VisualCuesMediatorManager : IDisposable
    {
        private FittingModel _State;

        private Dictionary<string, VisualCuesMediator> _VisualCuesMediators = new Dictionary<string, VisualCuesMediator>();

        public VisualCuesMediatorManager(FittingModel fittingState)
        {
            _State = fittingState;

            //This is a temporary mapping of the curves vs. visual cues parameters
            //The purpose is to put in place a mechanism where the curves could be
            //retrieved to know what visual cues parameters to use.
            _VisualCuesMediators.Add("Band", new VisualCuesMediator("Band", CurveInputLevel.INPUT_90_Loud, _State));
            // The four seeded names carry the same levels that
            // GetCurveInputLevelFromAdjustmentName returns for them, so mediators created here
            // match those the name overload would create.
            _VisualCuesMediators.Add("GSoft", new VisualCuesMediator("GSoft", CurveInputLevel.INPUT_50_Soft, _State));
            _VisualCuesMediators.Add("GLoud", new VisualCuesMediator("GLoud", CurveInputLevel.INPUT_80_Loud, _State));
            _VisualCuesMediators.Add("MaxOutput", new VisualCuesMediator("MaxOutput", CurveInputLevel.INPUT_90_MPO, _State));
        }

        public FittingModel State
        {
            get { return _State; }
        }

        private CurveInputLevel GetCurveInputLevelFromAdjustmentName(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "Band":
                    return CurveInputLevel.INPUT_90_Loud;
                case "GLoud":
                    return CurveInputLevel.INPUT_80_Loud;
                case "GSoft":
                    return CurveInputLevel.INPUT_50_Soft;
                case "MaxOutput":
                    return CurveInputLevel.INPUT_90_MPO;
            }

            // Any other name falls back to None; for example "Bass" maps to None.
            return CurveInputLevel.None;
        }

        public VisualCuesMediator GetVisualCuesMediator(CurveInputLevel lvl)
        {
            if (_VisualCuesMediators != null)
            {
                // Linear scan that returns the first mediator whose level matches, or null when
                // none does. Every mediator created for an unknown name carries None, so a None
                // lookup returns whichever of them the scan meets first.
                foreach (VisualCuesMediator vstm in _VisualCuesMediators.Values)
                {
                    if (vstm.CurveInputLevel == lvl)
                    {
                        return vstm;
                    }
                }
            }

            return null;
        }

        public VisualCuesMediator GetVisualCuesMediator(string adjustmentName)
        {
            CurveInputLevel lvl = GetCurveInputLevelFromAdjustmentName(adjustmentName);
            // Creates the mediator on first request and caches it, so repeated calls with the same
            // name return the same instance; an unknown name such as "Bass" gets level None.
            if (!_VisualCuesMediators.ContainsKey(adjustmentName))
            {
                _VisualCuesMediators.Add(adjustmentName, new VisualCuesMediator(adjustmentName, lvl, State));
            }

            return _VisualCuesMediators[adjustmentName];
        }

        //! Allows you to access the mediators via an indexer, making it easier to access the
        //! mediators based on the adjustment name.
        public Dictionary<string, VisualCuesMediator> VisualCuesMediators
        {
            get
            {
                return _VisualCuesMediators;
            }
        }

        public void Dispose()
        {
            foreach (VisualCuesMediator vstm in _VisualCuesMediators.Values)
            {
                vstm.Dispose();
            }

            // Clearing after disposal means a later name lookup builds a new mediator instead of
            // returning a disposed one.
            _VisualCuesMediators.Clear();
        }
    }
}
