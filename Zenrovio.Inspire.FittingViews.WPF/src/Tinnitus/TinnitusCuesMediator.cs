/*
 * Coordinates tinnitus cue views through one shared object that holds per-index hovered and
 * selected flags and relays change events. Callers assign HoveredIndexes or SelectedIndexes, then
 * call the matching Fire method, which raises its event only if SuppressEvents is false and a
 * handler is attached. The two event argument classes carry the side and band index of a stimulus
 * change, or the source of a selection change. Reset drops the stored state and the shared
 * instance.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus
{
    public class TinnitusCuesMediator : ITinnitusCuesMediator
    {

        private static TinnitusCuesMediator _instance;
        public static TinnitusCuesMediator Instance
        {
            get
            {
                // The instance is built on first access, and again after Reset sets the field to
                // null. The constructor is private, so this getter is the only source of
                // instances.
                if (_instance == null)
                {
                    _instance = new TinnitusCuesMediator();
                }
                return _instance;
            }
        }
        /// <summary>
        /// Both lists are null until a caller assigns them, so readers must handle null.
        /// </summary>
        private List<bool> _hoveredIndexes;
        private List<bool> _selectedIndexes;
        /// <summary>
        /// While true, every Fire method and ClearSelections return without raising anything.
        /// </summary>
        private bool _suppressEvents = false;

        public event EventHandler HoveredIndexesChanged;
        public event SelectionChangedHandler SelectedIndexesChanged;
        public event StimulusChangedHandler StimulusUpdated;
        public event EventHandler SelectionCleared;

        private TinnitusCuesMediator()
        {
        }

        public List<bool> HoveredIndexes
        {
            get { return _hoveredIndexes; }
            set { _hoveredIndexes = value; }
        }
        public List<bool> SelectedIndexes
        {
            get { return _selectedIndexes; }
            set { _selectedIndexes = value; }
        }
        public bool SuppressEvents
        {
            get { return _suppressEvents; }
            set { _suppressEvents = value; }
        }

        public void FireHoveredIndexesChanged()
        {
            if (!SuppressEvents && HoveredIndexesChanged != null)
            {
                HoveredIndexesChanged(this, null);
            }
        }
        public void FireSelectedIndexesChanged(TinnitusSelectionChangedSource source)
        {
            if (!SuppressEvents && SelectedIndexesChanged != null)
            {
                SelectedIndexesChanged(this, new TinnitusSelectionChangedEventArgs(source));
            }
        }
        public void FireStimulusUpdated(Hia.Audiology.Side side, int bandIndex)
        {
            if (!SuppressEvents && StimulusUpdated != null)
            {
                StimulusUpdated(this, new TinnitusBandChangedEventArgs(side, bandIndex));
            }
        }

        public void Reset()
        {
            _selectedIndexes = null;
            _hoveredIndexes = null;
            _suppressEvents = false;
            // Code holding the old reference keeps that object and its subscribers. The next
            // Instance call creates a new mediator with no handlers.
            _instance = null;
        }

        public void ClearSelections()
        {
            // Only the event is raised; SelectedIndexes itself is left unchanged here.
            if (!SuppressEvents && SelectionCleared != null)
            {
                SelectionCleared(this, null);
            }
        }

    }

    public class TinnitusBandChangedEventArgs : EventArgs
    {
        private int _bandIndex;
        private Hia.Audiology.Side _side;

        public TinnitusBandChangedEventArgs(Hia.Audiology.Side side, int bandIndex) : base()
        {
            _side = side;
            _bandIndex = bandIndex;
        }

        public int BandIndex { get { return _bandIndex; } }
        public Hia.Audiology.Side Side { get { return _side; } }
    }

    public class TinnitusSelectionChangedEventArgs : EventArgs
    {
        private TinnitusSelectionChangedSource _source;

        public TinnitusSelectionChangedEventArgs(TinnitusSelectionChangedSource source) : base()
        {
            _source = source;
        }

        public TinnitusSelectionChangedSource Source { get { return _source; } }
    }
}
