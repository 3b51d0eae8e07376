/*
 * Wraps one AudiogramCurve with the side it belongs to and reports edits made through it. Add,
 * Remove, RemoveAt and a changing indexer set first clone the curve as a pre-change snapshot. Each
 * then edits the wrapped curve in place and raises PointChanged with the side, the snapshot and
 * the live curve. SuspendPointChanged and ResumePointChanged toggle a flag that silences these
 * notifications while edits still apply. Count, Keys, ContainsKey and IndexOfKey read straight
 * through to the wrapped curve.
 */
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class FittingCurve
    {
        private Side _side;
        /// <summary>
        /// Held by reference, not copied, so edits here change the very curve object passed to the
        /// constructor.
        /// </summary>
        private AudiogramCurve _curve;
        private WeakMulticastDelegate<EventHandler> _PointChanged;
        public FittingCurve(AudiogramCurve curve, Side side)
        {
            _curve = curve;
            _side = side;
        }
        public Side Side
        {
            get
            {
                return _side;
            }
        }

        public AudiogramCurve Curve
        {
            get
            {
                return _curve;
            }
        }

        public void Add(int frequency, double level)
        {
            // The post-change argument is the live curve rather than a copy, so a listener that
            // keeps it will also see later edits.
            AudiogramCurve preChangeCurve = _curve.Clone() as AudiogramCurve;
            _curve.Add(frequency, new AudiogramPoint(level));
            OnPointChanged(preChangeCurve, _curve);
        }

        /// <summary>
        /// PointChanged is raised once Remove returns, whether or not the curve held that
        /// frequency.
        /// </summary>
        public void Remove(int frequency)
        {
            AudiogramCurve preChangeCurve = _curve.Clone() as AudiogramCurve;
            _curve.Remove(frequency);
            OnPointChanged(preChangeCurve, _curve);
        }

        public void RemoveAt(int index)
        {
            AudiogramCurve preChangeCurve = _curve.Clone() as AudiogramCurve;
            _curve.RemoveAt(index);
            OnPointChanged(preChangeCurve, _curve);
        }

        /// <summary>
        /// The getter throws a plain Exception for a missing frequency. The setter is silent when
        /// the level is unchanged, updates an existing point's Value in place, and otherwise adds a
        /// new point. Example: with {1000: 30}, setting [1000] = 30 raises nothing, and [1000] = 35
        /// raises one event whose pre-change curve is {1000: 30}.
        /// </summary>
        public double this[int frequency]
        {
            get
            {
                AudiogramPoint value;
                if (_curve.TryGetValue(frequency, out value))
                {
                    return value.Value;
                }
                else
                {
                    throw new Exception("Index out of range");
                }
            }
            set
            {
                if (_curve.ContainsKey(frequency))
                {
                    if (_curve[frequency].Value != value)
                    {
                        AudiogramCurve preChangeCurve = _curve.Clone() as AudiogramCurve;
                        _curve[frequency].Value = value;
                        OnPointChanged(preChangeCurve, _curve);
                    }
                }
                else
                {
                    AudiogramCurve preChangeCurve = _curve.Clone() as AudiogramCurve;
                    _curve.Add(frequency, new AudiogramPoint(value));
                    OnPointChanged(preChangeCurve, _curve);
                }
            }
        }

        public int Count
        {
            get
            {
                return _curve.Count;
            }
        }

        public bool ContainsKey(int key)
        {
            return _curve.ContainsKey(key);
        }

        public IList<int> Keys
        {
            get
            {
                return _curve.Keys;
            }
        }

        public int IndexOfKey(int key)
        {
            return _curve.IndexOfKey(key);
        }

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

        /// <summary>
        /// Edits made while suspended are never reported later, because ResumePointChanged only
        /// clears the flag.
        /// </summary>
        private void OnPointChanged(AudiogramCurve preChangeCurve, AudiogramCurve postChangeCurve)
        {
            if (_SuspendPointChanged)
            {
                return;
            }
            if (_PointChanged != null)
                _PointChanged.Invoke(this, new SidedCurvePointChangedEventArgs(_side, preChangeCurve, postChangeCurve));
        }

        private Boolean _SuspendPointChanged;

        /// <summary>
        /// Calls do not nest: a single ResumePointChanged ends the suspension no matter how many
        /// SuspendPointChanged calls came before it.
        /// </summary>
        public void SuspendPointChanged()
        {
            _SuspendPointChanged = true;
        }

        public void ResumePointChanged()
        {
            _SuspendPointChanged = false;
        }

    }
}
