/*
 * Raises or lowers the stimulus level of every band whose cell is hard-selected in the tinnitus
 * selection manager. It reports whether all of those bands are at their limits. It listens to the
 * manager's SelectedChanged to re-announce both limit flags, and Increment and Decrement announce
 * them after each change. Dispose must be called to drop that subscription.
 */
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    public class TableMultiUpDownAdjustment : IUpDownAdjustment, IToolTipAdjustment, IDisposable
    {
        private TinnitusSelectionManager _tinnitusSelectionManager;
        protected IMemory _memory;
        protected ITinnitusFeature _feature;

        public TableMultiUpDownAdjustment(TinnitusSelectionManager tinnitusSelectionManager, IMemory mem, ITinnitusFeature feature)
        {
            _tinnitusSelectionManager = tinnitusSelectionManager;
            _memory = mem;
            _feature = feature;

            // This subscription keeps the adjustment reachable from the selection manager until
            // Dispose removes it.
            _tinnitusSelectionManager.SelectedChanged += OnSelectionChanged;
        }

        public void Dispose()
        {
            _tinnitusSelectionManager.SelectedChanged -= OnSelectionChanged;
            _tinnitusSelectionManager = null;
            _memory = null;
        }

        /// <summary>
        /// A new selection can change which bands count, so both limit flags are re-announced
        /// without comparing them with earlier values.
        /// </summary>
        public void OnSelectionChanged()
        {
            FireIsMaxChanged();
            FireIsMinChanged();
        }

        #region IUpDownAdjustment

        public bool IsMax
        {
            get
            {
                // True when no band is selected or every selected band is at its maximum, so a
                // single band below its maximum makes this false. Each read queries the band
                // controllers afresh.
                return SelectedBands.Count == 0 || SelectedBands.All(b => _feature.GetBandController(_memory.MemoryIndex, b).IsStimulusLevelMax);
            }
        }

        public bool IsMin
        {
            get
            {
                return SelectedBands.Count == 0 || SelectedBands.All(b => _feature.GetBandController(_memory.MemoryIndex, b).IsStimulusLevelMin);
            }
        }

        public event EventHandler IsMaxChanged;
        public event EventHandler IsMinChanged;

        protected void FireIsMaxChanged()
        {
            if (IsMaxChanged != null)
                IsMaxChanged(this, EventArgs.Empty);
        }

        protected void FireIsMinChanged()
        {
            if (IsMinChanged != null)
                IsMinChanged(this, EventArgs.Empty);
        }

        public string UndoText
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Lowers each selected band by the controller's default step, but only when stimulus is
        /// both available and enabled. The change events fire in either case.
        /// </summary>
        public virtual void Decrement()
        {
            var memoryController = _feature.GetMemoryController(_memory.MemoryIndex);
            if (memoryController.StimulusAvailable && memoryController.StimulusEnabled)
            {
                SelectedBands.ForEach(b =>
                {
                    _feature.GetBandController(_memory.MemoryIndex, b).DecrementStimulusLevel();
                });
            }
            FireIsMinChanged();
            FireIsMaxChanged();
        }

        public virtual void Increment()
        {
            var memoryController = _feature.GetMemoryController(_memory.MemoryIndex);
            if (memoryController.StimulusAvailable && memoryController.StimulusEnabled)
            {
                SelectedBands.ForEach(b =>
                {
                    _feature.GetBandController(_memory.MemoryIndex, b).IncrementStimulusLevel();
                });
            }
            FireIsMinChanged();
            FireIsMaxChanged();
        }

        #endregion

        #region IToolTipAdjustment

        public string ToolTipTextBase
        {
            get
            {
                return "";
            }
        }

        public string ToolTipTextWithSide
        {
            get
            {
                return "";
            }
        }

        #endregion

        /// <summary>
        /// Bands are numbered by their position in the enumeration, so every cell is counted and
        /// only hard-selected ones are kept. For example, cells that are hard, not hard, hard give
        /// bands 0 and 2. The list is rebuilt on each read, so IsMax and Increment each see the
        /// current selection.
        /// </summary>
        protected List<int> SelectedBands
        {
            get
            {
                var bands = new List<int>();
                var band = 0;
                foreach (var cellSelectionInfo in _tinnitusSelectionManager.GetAllCellSelectionInfosForInputLevel())
                {
                    if (cellSelectionInfo.IsHardSelected())
                        bands.Add(band);

                    band++;
                }

                return bands;
            }
        }
    }
}
