/*
 * Keeps cached, per-side FittingCurve wrappers over an audiogram's ATL, UCL and bone threshold
 * curves, and copies edits made through them back into the audiogram. The Get methods build each
 * wrapper lazily, cache it in one of three dictionaries and subscribe to its PointChanged. When a
 * wrapper reports an edit, its handler passes the post-change curve to the matching Set method,
 * which rewrites the audiogram's curve only if it differs. The handler then re-raises the change
 * on this class's PointChanged, tagged with the curve type. RefreshAudiogram swaps in a new
 * audiogram, detaches from every cached wrapper, drops them and rebuilds them.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{

    public class FittingAudiogram
    {
        /// <summary>
        /// Set by the constructor and RefreshAudiogram; the Get methods build wrappers from its
        /// curves and the Set methods rewrite those curves in place.
        /// </summary>
        private Audiogram _audiogram;
        /// <summary>
        /// Subscribers are stored through WeakMulticastDelegate.Add and Remove rather than a plain
        /// delegate field; the null checks in OnPointChanged skip raising when nothing is stored.
        /// </summary>
        private WeakMulticastDelegate<EventHandler> _PointChanged;

        /// <summary>
        /// Each of the three caches is keyed by side, and its capacity of 2 fits the Right and Left
        /// entries that StartListeningForAudiogramChanges creates. The Set methods and
        /// RefreshAudiogram drop entries, and the Get methods recreate them.
        /// </summary>
        private Dictionary<Side, FittingCurve> _fittingATLCurveDictionary = new Dictionary<Side, FittingCurve>(2);
        private Dictionary<Side, FittingCurve> _fittingUCLCurveDictionary = new Dictionary<Side, FittingCurve>(2);
        private Dictionary<Side, FittingCurve> _fittingBCLCurveDictionary = new Dictionary<Side, FittingCurve>(2);

        /// <summary>
        /// The audiogram is unprocessed for both sides before it is stored, and the wrappers are
        /// built at once so edits through them are tracked from the start.
        /// </summary>
        public FittingAudiogram(Audiogram audiogram)
        {
            //remove any new proxy curve values put into the audiogram from the old
            //framework naive approach of a curve being empty when no point not the
            //new hia approach of no curve means not present
            AudiogramProcessor.UnprocessAudiogram(audiogram, Side.Binaural);
            _audiogram = audiogram;

            StartListeningForAudiogramChanges();
        }

        /// <summary>
        /// The handlers are detached from the old wrappers before the caches are cleared, so
        /// callers who still hold those wrappers can no longer push edits into the new audiogram.
        /// </summary>
        public void RefreshAudiogram(Audiogram audiogram)
        {
            AudiogramProcessor.UnprocessAudiogram(audiogram, Side.Binaural);
            _audiogram = audiogram;
            foreach (FittingCurve oldCurve in _fittingATLCurveDictionary.Values)
                oldCurve.PointChanged -= fittingATLCurve_PointChanged;
            foreach (FittingCurve oldCurve in _fittingUCLCurveDictionary.Values)
                oldCurve.PointChanged -= fittingUCLCurve_PointChanged;
            foreach (FittingCurve oldCurve in _fittingBCLCurveDictionary.Values)
                oldCurve.PointChanged -= fittingBCLCurve_PointChanged;
            _fittingATLCurveDictionary.Clear();
            _fittingUCLCurveDictionary.Clear();
            _fittingBCLCurveDictionary.Clear();
            StartListeningForAudiogramChanges();
        }

        /// <summary>
        /// Each Get call builds and subscribes a wrapper as a side effect, six in all, and the
        /// returned wrappers are discarded. With no audiogram it returns early and the caches stay
        /// empty.
        /// </summary>
        private void StartListeningForAudiogramChanges()
        {
            if (_audiogram == null)
            {
                return;
            }
            GetATLCurve(Side.Right);
            GetATLCurve(Side.Left);
            GetUCLCurve(Side.Right);
            GetUCLCurve(Side.Left);
            GetBoneThresholdCurve(Side.Right);
            GetBoneThresholdCurve(Side.Left);
        }

        /// <summary>
        /// Used by the Set methods, with the snapshot taken before the rewrite as the pre-change
        /// curve and the audiogram's rewritten curve as the post-change curve.
        /// </summary>
        private void OnPointChanged(AudiogramCurve preChangeCurve, AudiogramCurve postChangeCurve, Side side, FittingAudiogramCurveType fittingAudiogramCurveType)
        {
            if (_PointChanged != null)
                _PointChanged.Invoke(this, new FittingAudiogramCurveChangedEventArgs(preChangeCurve, postChangeCurve, side, fittingAudiogramCurveType));
        }


        /// <summary>
        /// Used by the wrapper handlers: it copies the side and both curves from the wrapper's
        /// event args and adds the curve type, so listeners get the same args type from both paths.
        /// </summary>
        private void OnPointChanged(EventArgs e, FittingAudiogramCurveType fittingAudiogramCurveType)
        {
            if (_PointChanged != null)
                _PointChanged.Invoke(this, new FittingAudiogramCurveChangedEventArgs(e as SidedCurvePointChangedEventArgs, fittingAudiogramCurveType));
        }


        /// <summary>
        /// The signature is a plain EventHandler, so listeners must cast the args to
        /// FittingAudiogramCurveChangedEventArgs to read the side, the curves and the curve type.
        /// </summary>
        [WeakEvent("_PointChanged")]
        public event EventHandler PointChanged
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref _PointChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref _PointChanged, value);
            }
        }

        public Audiogram Audiogram
        {
            get
            {
                return _audiogram;
            }
        }

        /// <summary>
        /// Returns the cached wrapper for the side if there is one. Otherwise it wraps the
        /// audiogram's ATL curve, subscribes to the wrapper and caches it, so repeated calls return
        /// the same instance until a Set method or RefreshAudiogram drops it.
        /// </summary>
        public FittingCurve GetATLCurve(Side side)
        {
            FittingCurve fittingATLCurve = null;
            if (!_fittingATLCurveDictionary.TryGetValue(side, out fittingATLCurve))
            {
                fittingATLCurve = new FittingCurve(_audiogram.GetATLCurve(side), side);
                fittingATLCurve.PointChanged += fittingATLCurve_PointChanged;
                _fittingATLCurveDictionary.Add(side, fittingATLCurve);
            }
            return fittingATLCurve;
        }


        /// <summary>
        /// Same lazy build, subscribe and cache steps as GetATLCurve, over the UCL curve and its
        /// own dictionary.
        /// </summary>
        public FittingCurve GetUCLCurve(Side side)
        {
            FittingCurve fittingUCLCurve = null;
            if (!_fittingUCLCurveDictionary.TryGetValue(side, out fittingUCLCurve))
            {
                fittingUCLCurve = new FittingCurve(_audiogram.GetUCLCurve(side), side);
                fittingUCLCurve.PointChanged += fittingUCLCurve_PointChanged;
                _fittingUCLCurveDictionary.Add(side, fittingUCLCurve);
            }
            return fittingUCLCurve;
        }

        /// <summary>
        /// Same lazy build, subscribe and cache steps as GetATLCurve, over the bone threshold curve
        /// and its own dictionary.
        /// </summary>
        public FittingCurve GetBoneThresholdCurve(Side side)
        {
            FittingCurve fittingBCLCurve = null;
            if (!_fittingBCLCurveDictionary.TryGetValue(side, out fittingBCLCurve))
            {
                fittingBCLCurve = new FittingCurve(_audiogram.GetBoneThresholdCurve(side), side);
                fittingBCLCurve.PointChanged += fittingBCLCurve_PointChanged;
                _fittingBCLCurveDictionary.Add(side, fittingBCLCurve);
            }
            return fittingBCLCurve;
        }

        /// <summary>
        /// When the args carry a side and curves, the edit goes to the audiogram through
        /// SetUCLCurve, and the change is then forwarded either way. If SetUCLCurve finds a
        /// difference, it raises its own event first, so listeners can get two notifications for
        /// one edit.
        /// </summary>
        private void fittingUCLCurve_PointChanged(Object sender, EventArgs e)
        {
            SidedCurvePointChangedEventArgs sidedCurvePointChangedEventArgs = e as SidedCurvePointChangedEventArgs;
            if (sidedCurvePointChangedEventArgs != null)
            {
                SetUCLCurve(sidedCurvePointChangedEventArgs.Side, sidedCurvePointChangedEventArgs.PostChangeCurve);
            }
            OnPointChanged(e, FittingAudiogramCurveType.UCL);
        }

        /// <summary>
        /// ATL edits are reported with curve type ACL, matching SetATLCurve.
        /// </summary>
        private void fittingATLCurve_PointChanged(Object sender, EventArgs e)
        {
            SidedCurvePointChangedEventArgs sidedCurvePointChangedEventArgs = e as SidedCurvePointChangedEventArgs;
            if (sidedCurvePointChangedEventArgs != null)
            {
                SetATLCurve(sidedCurvePointChangedEventArgs.Side, sidedCurvePointChangedEventArgs.PostChangeCurve);
            }
            OnPointChanged(e, FittingAudiogramCurveType.ACL);
        }

        private void fittingBCLCurve_PointChanged(Object sender, EventArgs e)
        {
            SidedCurvePointChangedEventArgs sidedCurvePointChangedEventArgs = e as SidedCurvePointChangedEventArgs;
            if (sidedCurvePointChangedEventArgs != null)
            {
                SetBoneThresholdCurve(sidedCurvePointChangedEventArgs.Side, sidedCurvePointChangedEventArgs.PostChangeCurve);
            }
            OnPointChanged(e, FittingAudiogramCurveType.BCL);
        }

        /// <summary>
        /// Does nothing when the incoming curve has the same frequencies, values and point types as
        /// the current ATL curve. Otherwise it rewrites the audiogram's curve object in place
        /// instead of replacing it, so any other reference to that object sees the new points.
        /// </summary>
        public void SetATLCurve(Side side, AudiogramCurve ATLCurve)
        {
            if (CurvesAreDirty(_audiogram.GetATLCurve(side), ATLCurve))
            {
                AudiogramCurve preChangeCurve = null;
                // The incoming curve is cloned before currentCurve is cleared, so the copy loop
                // reads from an object that the Clear cannot empty.
                AudiogramCurve incomingCurve = ATLCurve.Clone() as AudiogramCurve;
                AudiogramCurve currentCurve = _audiogram.GetATLCurve(side);
                if (currentCurve != null)
                    preChangeCurve = currentCurve.Clone() as AudiogramCurve;
                currentCurve.Clear();
                // Each point is rebuilt from its Value and AudiogramPointType, so the audiogram's
                // curve shares no point objects with the caller's curve.
                foreach (int frequency in incomingCurve.Keys)
                {
                    currentCurve.Add(frequency, new AudiogramPoint(incomingCurve[frequency].Value, incomingCurve[frequency].AudiogramPointType));
                }
                // The cached wrapper is dropped here, and after the event GetATLCurve builds a
                // fresh wrapper over the rewritten curve.
                if (_fittingATLCurveDictionary.ContainsKey(side))
                {
                    _fittingATLCurveDictionary.Remove(side);
                }
                // Example: a current {500: 20} and an incoming {500: 25} give a pre-change curve
                // of {500: 20} and a post-change curve of {500: 25}.
                OnPointChanged(preChangeCurve, currentCurve, side, FittingAudiogramCurveType.ACL);
                GetATLCurve(side);
            }
        }

        /// <summary>
        /// Same compare, in-place rewrite, event and wrapper rebuild as SetATLCurve, applied to the
        /// UCL curve and reported as UCL.
        /// </summary>
        public void SetUCLCurve(Side side, AudiogramCurve UCLCurve)
        {
            if (CurvesAreDirty(_audiogram.GetUCLCurve(side), UCLCurve))
            {
                AudiogramCurve preChangeCurve = null;
                AudiogramCurve incomingCurve = UCLCurve.Clone() as AudiogramCurve;
                AudiogramCurve currentCurve = _audiogram.GetUCLCurve(side);
                if (currentCurve != null)
                    preChangeCurve = currentCurve.Clone() as AudiogramCurve;
                currentCurve.Clear();
                foreach (int frequency in incomingCurve.Keys)
                {
                    currentCurve.Add(frequency, new AudiogramPoint(incomingCurve[frequency].Value, incomingCurve[frequency].AudiogramPointType));
                }
                if (_fittingUCLCurveDictionary.ContainsKey(side))
                {
                    _fittingUCLCurveDictionary.Remove(side);
                }
                OnPointChanged(preChangeCurve, currentCurve, side, FittingAudiogramCurveType.UCL);
                GetUCLCurve(side);
            }
        }

        /// <summary>
        /// Same compare, in-place rewrite, event and wrapper rebuild as SetATLCurve, applied to the
        /// bone threshold curve and reported as BCL.
        /// </summary>
        public void SetBoneThresholdCurve(Side side, AudiogramCurve BCLCurve)
        {
            if (CurvesAreDirty(_audiogram.GetBoneThresholdCurve(side), BCLCurve))
            {
                AudiogramCurve preChangeCurve = null;
                AudiogramCurve incomingCurve = BCLCurve.Clone() as AudiogramCurve;
                AudiogramCurve currentCurve = _audiogram.GetBoneThresholdCurve(side);
                if (currentCurve != null)
                    preChangeCurve = currentCurve.Clone() as AudiogramCurve;

                currentCurve.Clear();
                foreach (int frequency in incomingCurve.Keys)
                {
                    currentCurve.Add(frequency, new AudiogramPoint(incomingCurve[frequency].Value, incomingCurve[frequency].AudiogramPointType));
                }
                if (_fittingBCLCurveDictionary.ContainsKey(side))
                {
                    _fittingBCLCurveDictionary.Remove(side);
                }
                OnPointChanged(preChangeCurve, currentCurve, side, FittingAudiogramCurveType.BCL);
                GetBoneThresholdCurve(side);
            }
        }

        /// <summary>
        /// Compares the counts first, then checks each key of c1 for presence in c2 and compares
        /// the stored values with their type's != operator. If the counts are equal and every key
        /// of c1 is found in c2, the key sets match, so c2's keys need no separate pass.
        /// </summary>
        private bool CurvesAreDirty(Curve c1, Curve c2)
        {
            if (c1.Count != c2.Count)
            {
                return true;
            }
            foreach (Int32 key in c1.Keys)
            {
                if (c1.ContainsKey(key) && c2.ContainsKey(key))
                {
                    if (c1[key] != c2[key])
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The Set methods bind to this overload because they pass AudiogramCurve values, and
        /// points are compared on Value and AudiogramPointType rather than by reference. Example:
        /// {500: 20, 1000: 30} against {500: 20, 2000: 30} has equal counts, but key 1000 is
        /// missing from c2, so the result is true.
        /// </summary>
        private bool CurvesAreDirty(AudiogramCurve c1, AudiogramCurve c2)
        {
            if (c1.Count != c2.Count)
            {
                return true;
            }

            foreach (Int32 key in c1.Keys)
            {
                // c1.ContainsKey is always true while looping over c1's own keys, so only the c2
                // test can fail.
                if (c1.ContainsKey(key) && c2.ContainsKey(key))
                {
                    if (c1[key].Value != c2[key].Value || c1[key].AudiogramPointType != c2[key].AudiogramPointType)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
    }
}
