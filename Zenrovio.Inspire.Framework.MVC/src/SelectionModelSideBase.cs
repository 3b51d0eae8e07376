/*
 * Keeps one office-system sided selection object in step with an ISelectionSide. The constructor
 * subscribes to the side's StateChanged event. On each change, the handler creates the selection
 * through the supplied delegate while the side has a selection, or deletes and drops it once the
 * side has none. Subclasses fill in the monaural properties, clear the binaural ones, and may
 * track a RIC AP matrix so that RicAPMatrixChanged is raised. Dispose unhooks the handler.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Framework.MVC
{
    public abstract class SelectionModelSideBase : IDisposable
    {
        public delegate IOfficeSystemSidedSelection CreateSelectionObject(Side side);

        protected readonly Side _Side;
        protected readonly ISelectionSide _SelectionSide;
        protected readonly CreateSelectionObject _CreateSelectionObject;

        private bool wasRicAP;

        private IOfficeSystemSidedSelection _Selection;

        public SelectionModelSideBase(Side side, ISelectionSide selectionSide, CreateSelectionObject createSelectionObject)
        {
            _Side = side;
            _SelectionSide = selectionSide;
            _CreateSelectionObject = createSelectionObject;

            _SelectionSide.StateChanged += SelectionSide_StateChanged;
        }

        public void Dispose()
        {
            _SelectionSide.StateChanged -= SelectionSide_StateChanged;
        }

        void SelectionSide_StateChanged(object sender, EventArgs e)
        {
            if (_SelectionSide.HasSelection)
            {

                // notNew stays true when an existing selection object is reused and turns false
                // only when one is created just below; that flag is what SetDirty receives.
                bool notNew = true;

                if (Selection == null)
                {
                    Selection = _CreateSelectionObject(_Side);
                    notNew = false;
                }

                // Monaural properties are written before the binaural ones are cleared, and only
                // then is the selection marked dirty.
                SetMonauralProperties();
                ClearBinauralProperties();

                Selection.SetDirty(notNew);
            }
            else
            {
                // A state change without a selection while no object exists does nothing here.
                if (Selection != null)
                {
                    Selection.Delete();
                    Selection = null;
                }
            }

            // Fires when IsRicAP flips in either direction: the cached flag is updated, the
            // subclass snapshots its matrix, and the event is raised.
            if (wasRicAP != IsRicAP)
            {
                wasRicAP = IsRicAP;
                RememberRicAPMatrix();
                OnRicAPMatrixChanged();
            }
            // While IsRicAP stays true, the event is also raised whenever the subclass reports a
            // matrix change. On the call where it flips to true, this check runs right after
            // RememberRicAPMatrix.
            if (wasRicAP && DidRicAPMatrixChange())
            {
                OnRicAPMatrixChanged();
            }
        }

        protected abstract void SetMonauralProperties();
        protected abstract void ClearBinauralProperties();
        public abstract AudiologyInstrumentConfig AudiologyInstrumentConfig { get; }

        /// <summary>
        /// Not required by every selection side
        /// </summary>
        protected virtual void RememberRicAPMatrix()
        {
        }

        /// <summary>
        /// Not required by every selection side
        /// </summary>
        protected virtual bool DidRicAPMatrixChange()
        {
            // The base reports no change, so only an IsRicAP flip raises the event.
            return false;
        }

        public IOfficeSystemSidedSelection Selection
        {
            get { return _Selection; }
            set { _Selection = value; }
        }

        internal bool IsInvalidSelection
        {
            // True only when a selection object exists but the side's deserialization attempt did
            // not succeed.
            get { return Selection != null && !_SelectionSide.AttemptedDeserializationSuccessful; }
        }

        internal bool HasSelection
        {
            // Requires both a live selection object and the side reporting a selection.
            get { return Selection != null && _SelectionSide.HasSelection; }
        }

        public bool IsDirty
        {
            get { return Selection != null && Selection.IsDirty; }
        }

        public virtual bool IsRicAP
        {
            get { return false; }
        }

        public event EventHandler RicAPMatrixChanged;

        protected virtual void OnRicAPMatrixChanged()
        {
            // Raised with EventArgs.Empty; nothing happens without subscribers.
            if (RicAPMatrixChanged != null)
            {
                RicAPMatrixChanged(this, EventArgs.Empty);
            }
        }
    }
}
