/*
 * Holds a set of real-time request kinds with no duplicates and keeps a combined RealTimeDataFlags
 * value in step with them. Each change through Add, Remove or Clear rebuilds the flags from the
 * whole list, so RealTimeDataFlagsRequest matches the current contents. The indexer is read-only
 * and follows insertion order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    class RealTimeRequestWrapper : ICollection<RealTimeRequestType>
    {
        #region " Constructors "
        public RealTimeRequestWrapper()
        {
        }
        #endregion

        #region " Variables "
        RealTimeDataFlags _RealTimeDataFlagsRequest;
        List<RealTimeRequestType> _Requests = new List<RealTimeRequestType>();
        #endregion

        #region " Private Methods "
        /// <summary>
        /// The flags are rebuilt from zero rather than adjusted by clearing bits, because request
        /// kinds share flags. With Fitting and SoundCalibration both present the result is
        /// Response|AudioLevels; after Fitting is removed it is AudioLevels alone, which clearing
        /// Fitting's bits would have lost. An empty list gives 0, and a kind not handled in the
        /// switch adds no flags.
        /// </summary>
        private void UpdateRealTimeDataFlagsRequest()
        {
            _RealTimeDataFlagsRequest = 0;
            foreach(RealTimeRequestType req in _Requests)
            {
                switch (req)
                {                    
                    case RealTimeRequestType.Fitting:
                        _RealTimeDataFlagsRequest |= (RealTimeDataFlags.Response | RealTimeDataFlags.AudioLevels);
                        break;
                    case RealTimeRequestType.DemoRoom:
                        _RealTimeDataFlagsRequest |= (RealTimeDataFlags.AudioLevels
                                                    | RealTimeDataFlags.EnvironmentClassification
                                                    | RealTimeDataFlags.FeatureFlags
                                                    | RealTimeDataFlags.DriverMic
                                                    | RealTimeDataFlags.OutputWaveform
                                                    | RealTimeDataFlags.MusicAa);
                        break;
                    case RealTimeRequestType.SoundCalibration:
                        _RealTimeDataFlagsRequest |= RealTimeDataFlags.AudioLevels;
                        break;
                }
            }
        }
        #endregion

        #region " Interface "
        public RealTimeRequestType this[int index]
        {
            get
            {
                return _Requests[index];
            }
        }
        #endregion

        #region " Public "
        public RealTimeDataFlags RealTimeDataFlagsRequest
        {
            get { return _RealTimeDataFlagsRequest; }
        }
        #endregion

        #region " ICollection "
        /// <summary>
        /// A kind that is already present is ignored, so each kind appears once and the flags are
        /// not recomputed.
        /// </summary>
        public void Add(RealTimeRequestType item)
        {
            if (!_Requests.Contains(item))
            {
                _Requests.Add(item);
                UpdateRealTimeDataFlagsRequest();
            }
        }

        /// <summary>
        /// Clearing the list also recomputes the flags, leaving them at 0.
        /// </summary>
        public void Clear()
        {
            _Requests.Clear();
            UpdateRealTimeDataFlagsRequest();
        }

        public bool Contains(RealTimeRequestType item)
        {
            return _Requests.Contains(item);
        }

        /// <summary>
        /// Copies the request wrapper contents to an array
        /// </summary>
        public void CopyTo(RealTimeRequestType[] array, int arrayIndex)
        {
            _Requests.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Returns the request count
        /// </summary>
        public int Count
        {
            get { return _Requests.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Returns false without touching the flags when the kind is absent; otherwise it removes
        /// the kind and recomputes.
        /// </summary>
        public bool Remove(RealTimeRequestType item)
        {
            if (_Requests.Contains(item))
            {
                _Requests.Remove(item);
                UpdateRealTimeDataFlagsRequest();
                return true;
            }
            else
                return false;
        }
        #endregion

        #region " IEnumerable "
        /// <summary>
        /// Yields from the live list, so adding or removing during enumeration makes the List
        /// enumerator throw.
        /// </summary>
        public IEnumerator<RealTimeRequestType> GetEnumerator()
        {
            foreach (RealTimeRequestType req in _Requests)
                yield return req;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region " Public "
        /// <summary>
        /// Builds the copy through Add, so the clone holds the same kinds in the same order and
        /// computes its own flags from them.
        /// </summary>
        public RealTimeRequestWrapper Clone()
        {
            RealTimeRequestWrapper ret = new RealTimeRequestWrapper();

            foreach(RealTimeRequestType req in _Requests)
            {
                ret.Add(req);
            }

            return ret;
        }
        #endregion
    }
}
