/*
 * Holds shared hover and selection flags for music cue bands, kept as separate soft-input and
 * max-input lists, and raises change events so the views showing them stay in step. One lazily
 * created instance is reached through Instance. Callers assign the list properties and then call a
 * Fire method, which raises nothing while SuppressEvents is true. Reset clears all state and drops
 * the instance, so the next Instance read builds a fresh object with no subscribers. Two EventArgs
 * types carry a side and band index, or the source of a selection change.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    using System;
    using System.Collections.Generic;

    using Zenrovio.Hia.Audiology;

    public class MusicCuesMediator : IMusicCuesMediator
    {
        /// <summary>
        /// Created on the first read of Instance and set back to null by Reset.
        /// </summary>
        private static MusicCuesMediator _instance;

        #region MusicCuesMediator - Soft Input Drive

        /// <summary>
        /// One flag per index. Each list stays null until a caller assigns it, and Reset returns it
        /// to null.
        /// </summary>
        private List<bool> _hoveredSoftIndexes;

        private List<bool> _selectedSoftIndexes;

        #endregion

        #region MusicCuesMediator - Max Input Drive

        private List<bool> _hoveredLoudIndexes;

        private List<bool> _selectedLoudIndexes;

        #endregion

        /// <summary>
        /// When true, every Fire method and ClearSelections returns without raising anything;
        /// skipped events are not queued for later.
        /// </summary>
        private bool _suppressEvents;

        /// <summary>
        /// Private, so outside code can only obtain the object through Instance.
        /// </summary>
        private MusicCuesMediator()
        {
        }

        #region IMusicCuesMediator Members

        public static MusicCuesMediator Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MusicCuesMediator();
                }

                return _instance;
            }
        }

        public event EventHandler HoveredSoftIndexesChanged; 

        public event SelectionChangedHandler SelectedSoftIndexesChanged;

        public event EventHandler HoveredLoudIndexesChanged;

        public event SelectionChangedHandler SelectedLoudIndexesChanged;

        public event BandChangedHandler BandUpdated;

        public event EventHandler SelectionCleared;

        public List<bool> HoveredSoftIndexes
        {
            get
            {
                return _hoveredSoftIndexes;
            }

            set
            {
                _hoveredSoftIndexes = value;
            }
        }

        public List<bool> SelectedSoftIndexes
        {
            get
            {
                return _selectedSoftIndexes;
            }

            set
            {
                _selectedSoftIndexes = value;
            }
        }

        public List<bool> HoveredLoudIndexes
        {
            get
            {
                return _hoveredLoudIndexes;
            }

            set
            {
                _hoveredLoudIndexes = value;
            }
        }

        public List<bool> SelectedLoudIndexes
        {
            get
            {
                return _selectedLoudIndexes;
            }

            set
            {
                _selectedLoudIndexes = value;
            }
        }

        public bool SuppressEvents
        {
            get
            {
                return _suppressEvents;
            }

            set
            {
                _suppressEvents = value;
            }
        }

        /// <summary>
        /// Raises the soft and loud hover events with null EventArgs. Each is raised only if it has
        /// handlers, so one can fire without the other.
        /// </summary>
        public void FireHoveredIndexesChanged()
        {
            if (!SuppressEvents && HoveredSoftIndexesChanged != null)
            {
                HoveredSoftIndexesChanged(this, null);
            }

            if (!SuppressEvents && HoveredLoudIndexesChanged != null)
            {
                HoveredLoudIndexesChanged(this, null);
            }
        }

        /// <summary>
        /// Each of the two events gets its own MusicSelectionChangedEventArgs carrying the same
        /// source.
        /// </summary>
        public void FireSelectedIndexesChanged(MusicSelectionChangedSource source)
        {
            if (!SuppressEvents && SelectedSoftIndexesChanged != null)
            {
                SelectedSoftIndexesChanged(this, new MusicSelectionChangedEventArgs(source));
            }

            if (!SuppressEvents && SelectedLoudIndexesChanged != null)
            {
                SelectedLoudIndexesChanged(this, new MusicSelectionChangedEventArgs(source));
            }
        }

        /// <summary>
        /// The band index is passed on as given and is not checked against the lengths of the flag
        /// lists.
        /// </summary>
        public void FireBandUpdated(Side side, int bandIndex)
        {
            if (!SuppressEvents && BandUpdated != null)
            {
                BandUpdated(this, new MusicBandChangedEventArgs(side, bandIndex));
            }
        }

        /// <summary>
        /// Lists and the suppress flag are cleared first, then the static instance is dropped.
        /// Callers still holding the old reference keep using that object and its handlers, while
        /// later Instance reads get a new one.
        /// </summary>
        public void Reset()
        {
            _selectedSoftIndexes = null;
            _hoveredSoftIndexes = null;
            _selectedLoudIndexes = null;
            _hoveredLoudIndexes = null;
            _suppressEvents = false;
            _instance = null;
        }

        /// <summary>
        /// Notifies listeners that cue group selections should be cleared.
        /// </summary>
        public void ClearSelections()
        {
            // Only raises SelectionCleared; the stored selection lists are left as they are.
            if (!SuppressEvents && SelectionCleared != null)
            {
                SelectionCleared(this, null);
            }
        }

        #endregion
    }

    #region EventArgs

    /// <summary>
    /// Payload for BandUpdated, set once in the constructor and exposed read-only.
    /// </summary>
    public class MusicBandChangedEventArgs : EventArgs
    {
        private int _bandIndex;
        private Side _side;

        public MusicBandChangedEventArgs(Side side, int bandIndex)
        {
            _side = side;
            _bandIndex = bandIndex;
        }

        public int BandIndex
        {
            get
            {
                return _bandIndex;
            }
        }

        public Side Side
        {
            get
            {
                return _side;
            }
        }
    }

    /// <summary>
    /// Payload for the selection-changed events, carrying the source passed to
    /// FireSelectedIndexesChanged.
    /// </summary>
    public class MusicSelectionChangedEventArgs : EventArgs
    {
        private MusicSelectionChangedSource _source;

        public MusicSelectionChangedEventArgs(MusicSelectionChangedSource source)
        {
            _source = source;
        }

        public MusicSelectionChangedSource Source
        {
            get
            {
                return _source;
            }
        }
    }

    #endregion
}
