using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// Handles the creation of a backing-type for binaural pie charts.
    /// <para>Handles creation of binaural data logging pie charts.</para>
    /// </summary>
    public class BinauralPieChartsMappingCollection : IEnumerable<IndexedDataLoggingMeasuredValueMapping>
    {
        /// <summary>
        /// Filled once in the constructor in index order; the InternalIndex of each entry equals
        /// its position in this list.
        /// </summary>
        private readonly List<IndexedDataLoggingMeasuredValueMapping> mappings = new List<IndexedDataLoggingMeasuredValueMapping>();

        /// <summary>
        /// Initializes a new instance of the <see cref="BinauralPieChartsMappingCollection"/> class.
        /// </summary>
        /// <param name="leftInstrument">The left instrument.</param>
        /// <param name="rightInstrument">The right instrument.</param>
        /// <param name="calculateFormattedMeasurements">The calculate formatted measurements.</param>
        /// <param name="getIndices">The get indices.</param>
        public BinauralPieChartsMappingCollection(FittingInstrument leftInstrument, FittingInstrument rightInstrument, Func<FittingInstrument, IDictionary<int, FormattedMeasurement>> calculateFormattedMeasurements, Func<FittingInstrument, FittingInstrument, IEnumerable<int>> getIndices = null)
        {
            // get left and right mappings
            IDictionary<int, FormattedMeasurement> leftFormattedMeasurements = calculateFormattedMeasurements(leftInstrument);
            // The same delegate is called for both sides, so it must cope with either instrument.
            IDictionary<int, FormattedMeasurement> rightFormattedMeasurements = calculateFormattedMeasurements(rightInstrument);

            // the indices from the union of left and right external indices
            IEnumerable<int> indices;
            // A supplied index source sets both which items appear and their order, including
            // indices with no measurement on either side.
            if (getIndices != null)
            {
                indices = getIndices(leftInstrument, rightInstrument);
            }
            else
            {
                // Without an index source, items follow the left keys in their order and then any
                // right-only keys, with duplicates removed. For example, left {2, 5} and right {5,
                // 7} give 2, 5, 7.
                indices = leftFormattedMeasurements.Keys.Union(rightFormattedMeasurements.Keys);
            }

            // Internal indices are dense from zero, so they can pick colours by position even when
            // external indices have gaps.
            int internalIndex = 0;
            foreach (int externalIndex in indices)
            {
                // An index missing on one side still yields a mapping, with null for that side's
                // measurement.
                mappings.Add(new IndexedDataLoggingMeasuredValueMapping(
                    externalIndex,
                    internalIndex++,
                    GetFormattedMeasurement(leftFormattedMeasurements, externalIndex),
                    GetFormattedMeasurement(rightFormattedMeasurements, externalIndex)));
            }
        }

        /// <summary>
        /// Returns null instead of throwing when an index is missing from one side.
        /// </summary>
        private FormattedMeasurement GetFormattedMeasurement(IDictionary<int, FormattedMeasurement> formattedMeasurements, int index)
        {
            if (!formattedMeasurements.ContainsKey(index))
            {
                return null;
            }

            return formattedMeasurements[index];
        }

        /// <inheritdoc />
        public IEnumerator<IndexedDataLoggingMeasuredValueMapping> GetEnumerator()
        {
            return ((IEnumerable<IndexedDataLoggingMeasuredValueMapping>)mappings).GetEnumerator();
        }

        /// <inheritdoc />
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// View Model for the <see cref="BinauralPieChartsViewModel"/> user control.
    /// <para>Handles binaural data logging pie charts</para>
    /// </summary>
    public class BinauralPieChartsViewModel : PropertyChangedViewModel
    {
        /// <summary>
        /// These delegates are kept so that every UpdateMappings call rebuilds the mappings the
        /// same way.
        /// </summary>
        private readonly Func<FittingInstrument, IDictionary<int, FormattedMeasurement>> calculateFormattedMeasurements;
        private readonly Func<FittingInstrument, FittingInstrument, IEnumerable<int>> getIndices;
        private readonly Func<int, string, string> getNameFromIndex;
        /// <summary>
        /// Keyed by the name that getNameFromIndex returns; each value is called only when its
        /// message is asked for.
        /// </summary>
        private readonly Dictionary<string, Func<string>> _infoPopupDictionary;

        /// <summary>
        /// Initializes a new instance of the <see cref="BinauralPieChartsViewModel"/> class.
        /// </summary>
        /// <param name="calculateFormattedMeasurements">The calculate formatted measurements.</param>
        /// <param name="getNameFromIndex">The get name from index.</param>
        /// <param name="getIndices">The get indices.</param>
        /// <param name="itemToolTip">The item tool tip.</param>
        public BinauralPieChartsViewModel(Func<FittingInstrument, IDictionary<int, FormattedMeasurement>> calculateFormattedMeasurements, Func<int, string, string> getNameFromIndex, Func<FittingInstrument, FittingInstrument, IEnumerable<int>> getIndices = null, string itemToolTip = null, Dictionary<string, Func<string>> infoPopupDictionary = null)
        {
            this.calculateFormattedMeasurements = calculateFormattedMeasurements;
            this.getIndices = getIndices;
            this.getNameFromIndex = getNameFromIndex;
            ItemToolTip = itemToolTip;
            _infoPopupDictionary = infoPopupDictionary;

            // By default a click cannot clear the selection.
            AllowPieChartDeselection = false;
        }

        /// <summary>
        /// Occurs when selected mapping changed.
        /// </summary>
        public event EventHandler SelectedMappingChanged;

        /// <summary>
        /// Gets the mappings.
        /// </summary>
        public BinauralPieChartsMappingCollection Mappings { get; private set; }

        /// <summary>
        /// Gets the item tool tip.
        /// </summary>
        public string ItemToolTip { get; private set; }

        /// <summary>
        /// Brushes are matched to slices by position, using each mapping's InternalIndex.
        /// </summary>
        private IEnumerable<SolidColorBrush> _colors;
        /// <summary>
        /// Gets or sets the colors.
        /// </summary>
        public IEnumerable<SolidColorBrush> Colors
        {
            get
            {
                return _colors;
            }
            set
            {
                // Skipped when the same collection instance is set again, so legend items are only
                // rebuilt when the reference changes.
                if (_colors != value)
                {
                    SetProperty(ref _colors, value, () => Colors);
                    // Rebuilding the legend is needed because each item copies its brush when it
                    // is created.
                    UpdateLegendViewModels();
                }
            }
        }

        /// <summary>
        /// Gets the legend view models.
        /// </summary>
        /// <value>The legend view models.</value>
        public IEnumerable<LegendViewModelItem> LegendViewModels { get; private set; }

        /// <summary>
        /// Gets the information pop up message for mapping.
        /// </summary>
        /// <param name="mapping">The mapping.</param>
        public string GetInfoPopupMessageForMapping(IndexedDataLoggingMeasuredValueMapping mapping)
        {
            // The left name is tried first and the right name is used only when the left one is
            // empty, so a key present only on the right still finds its message.
            string pieChartName = GetNameFromIndex(mapping.ExternalIndex, Side.Left.ToString());

            if (String.IsNullOrEmpty(pieChartName))
            {
                pieChartName = GetNameFromIndex(mapping.ExternalIndex, Side.Right.ToString());
            }

            string infoPopupMessage = string.Empty;
            // Returns an empty string when there is no dictionary, no name, or no entry for that
            // name.
            if (_infoPopupDictionary != null && !string.IsNullOrEmpty(pieChartName) && _infoPopupDictionary.Keys.Contains(pieChartName))
            {
                infoPopupMessage = _infoPopupDictionary[pieChartName]();
            }

            return infoPopupMessage;
        }

        private IndexedDataLoggingMeasuredValueMapping selectedMapping;

        /// <summary>
        /// Gets or sets the selected mapping.
        /// </summary>
        /// <value>The selected mapping.</value>
        public IndexedDataLoggingMeasuredValueMapping SelectedMapping
        {
            get
            {
                return selectedMapping;
            }
            set
            {
                // There is no equality check, so assigning the same mapping still raises both
                // notifications and the SelectedMappingChanged event.
                selectedMapping = value;
                RaisePropertyChanged(() => SelectedMapping);

                OnSelectedMappingChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow pie chart deselection].
        /// <para>This controls whether mouse click is allowed to deselect view models or not.</para>
        /// </summary>
        /// <value><c>true</c> if [allow pie chart deselection]; otherwise, <c>false</c>.</value>
        public bool AllowPieChartDeselection { get; set; }

        /// <summary>
        /// Raises the <see cref="E:SelectedMappingChanged" /> event.
        /// </summary>
        private void OnSelectedMappingChanged()
        {
            if (SelectedMappingChanged != null)
            {
                SelectedMappingChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Updates the mappings.
        /// </summary>
        /// <param name="leftFI">The left fi.</param>
        /// <param name="rightFI">The right fi.</param>
        public void UpdateMappings(FittingInstrument leftFI, FittingInstrument rightFI)
        {
            // Handlers are removed from the old mappings before they are replaced, so discarded
            // mappings stop calling back into this view model.
            IEnumerable<IndexedDataLoggingMeasuredValueMapping> values = Mappings ?? Enumerable.Empty<IndexedDataLoggingMeasuredValueMapping>();
            foreach (IndexedDataLoggingMeasuredValueMapping mapping in values)
            {
                mapping.PropertyChanged -= MappingPropertyChanged;
            }

            // A whole new collection is built, so the mapping objects held by the previous one are
            // no longer listed.
            Mappings = new BinauralPieChartsMappingCollection(leftFI, rightFI, calculateFormattedMeasurements, getIndices);

            // This must follow the rebuild, because the legend reads Mappings and attaches
            // handlers to the new mapping objects.
            UpdateLegendViewModels();

            // A call made while nothing is selected picks the first mapping; otherwise the new
            // mapping with the same external index is selected, or the first one if none matches.
            // An empty collection leaves the selection null.
            if (SelectedMapping == null)
            {
                SelectedMapping = Mappings.FirstOrDefault();
            }
            else
            {
                SelectedMapping = Mappings.FirstOrDefault(m => m.ExternalIndex == SelectedMapping.ExternalIndex) ?? Mappings.FirstOrDefault();
            }

            // The selection is captured before Mappings is raised, because a bound list that
            // reloads its items may push a new SelectedMapping back into this view model.
            IndexedDataLoggingMeasuredValueMapping selectedMapping = SelectedMapping;

            // suppress animations
            SuppressAnimation = true;
            // Mappings is announced only after the legend and selection are ready, so bindings see
            // consistent data.
            RaisePropertyChanged(() => Mappings);
            // Assigning the captured selection again restores it after the view has reloaded.
            SelectedMapping = selectedMapping;
            // Animations are switched off only around the reload, so swapping the data does not
            // animate, while later user selections do.
            SuppressAnimation = false;
        }

        /// <summary>
        /// Updates the legend view models.
        /// </summary>
        private void UpdateLegendViewModels()
        {
            // Colors can be assigned before any UpdateMappings call, which reaches this with no
            // mappings; the legend is then built by the first UpdateMappings call.
            if (Mappings == null)
            {
                return;
            }

            var legendItems = new List<LegendViewModelItem>(Mappings.Count());
            foreach (IndexedDataLoggingMeasuredValueMapping map in Mappings)
            {
                // Handlers are attached here rather than when the collection is built, so any call
                // that rebuilds the legend also subscribes.
                map.PropertyChanged += MappingPropertyChanged;
                LegendViewModelItem item = new LegendViewModelItem()
                {
                    LeftName = GetNameFromIndex(map.ExternalIndex, Side.Left.ToString()),
                    RightName = GetNameFromIndex(map.ExternalIndex, Side.Right.ToString()),
                    LeftValue = map.LeftFormattedMeasurement,
                    RightValue = map.RightFormattedMeasurement,
                    Side = GetSide(),
                    BrushToUse = GetColor(map.InternalIndex)
                };

                legendItems.Add(item);
            }

            // The list is swapped in as a whole and then announced, so bindings never see it
            // partly filled.
            LegendViewModels = legendItems;
            RaisePropertyChanged(() => LegendViewModels);
        }

        /// <summary>
        /// Gets the side.
        /// </summary>
        private Side GetSide()
        {
            // The default Side is the starting value, and a side is added for each ear that has
            // any measurement. With both present the result is expected to be compared against
            // Side.Both.
            Side side = default(Side);

            if (AnyRightMeasurementExists)
            {
                side = side.AddSide(Side.Right);
            }

            if (AnyLeftMeasurementExists)
            {
                side = side.AddSide(Side.Left);
            }
            return side;
        }

        /// <summary>
        /// Gets the color.
        /// </summary>
        /// <param name="index">The index.</param>
        private SolidColorBrush GetColor(int index)
        {
            if (Colors == null)
            {
                return null;
            }

            // Returns null when there are no colours or the index is past the end of the palette.
            return Colors.ElementAtOrDefault(index);
        }

        /// <summary>
        /// Updates the mappings.
        /// </summary>
        /// <param name="leftFI">The left fi.</param>
        /// <param name="rightFI">The right fi.</param>
        /// <param name="currentSide">The current side.</param>
        public void UpdateMappings(FittingInstrument leftFI, FittingInstrument rightFI, Side currentSide)
        {
            // The base update runs first, so the side is applied to the new mappings and not to
            // the discarded ones.
            UpdateMappings(leftFI, rightFI);

            foreach (IndexedDataLoggingMeasuredValueMapping mapping in Mappings)
            {
                mapping.CurrentSide = currentSide;
            }
        }

        /// <summary>
        /// Mappings the property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void MappingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A notification with no arguments is ignored.
            if (e == null)
            {
                return;
            }

            // A combined change affects both ears, so both sets of flags are announced again.
            if (string.Equals(e.PropertyName, "MeasurementExists"))
            {
                // The legend sides are recalculated before the Any/Has flags are raised, so bound
                // views read the updated sides.
                UpdateMeasurementExists();
                RaisePropertyChanged(() => AnyRightMeasurementExists);
                RaisePropertyChanged(() => AnyLeftMeasurementExists);
                RaisePropertyChanged(() => HasLeftSide);
                RaisePropertyChanged(() => HasRightSide);
            }
            else if (string.Equals(e.PropertyName, "RightMeasurementExists"))
            {
                UpdateMeasurementExists();
                RaisePropertyChanged(() => AnyRightMeasurementExists);
                RaisePropertyChanged(() => HasRightSide);
            }
            else if (string.Equals(e.PropertyName, "LeftMeasurementExists"))
            {
                UpdateMeasurementExists();
                RaisePropertyChanged(() => AnyLeftMeasurementExists);
                RaisePropertyChanged(() => HasLeftSide);
            }
        }

        /// <summary>
        /// Updates the measurement exists.
        /// </summary>
        private void UpdateMeasurementExists()
        {
            // Every legend item gets the same combined side; see GetSide.
            foreach (LegendViewModelItem item in LegendViewModels)
            {
                item.Side = GetSide();
            }
        }

        private bool suppressAnimation;
        /// <summary>
        /// Gets or sets a value indicating whether [suppress animation].
        /// </summary>
        /// <value><c>true</c> if [suppress animation]; otherwise, <c>false</c>.</value>
        public bool SuppressAnimation
        {
            get
            {
                return suppressAnimation;
            }
            set
            {
                // Setting the same value again raises nothing.
                if (suppressAnimation == value)
                {
                    return;
                }

                suppressAnimation = value;
                this.RaisePropertyChanged(() => SuppressAnimation);
            }
        }

        /// <summary>
        /// Gets a value indicating whether any left measurement exists.
        /// </summary>
        /// <value><c>true</c> if any left measurement exists; otherwise, <c>false</c>.</value>
        public bool AnyLeftMeasurementExists
        {
            // Mappings must be set before this is read.
            get { return Mappings.Any(x => x.LeftMeasurementExists); }
        }

        /// <summary>
        /// Gets a value indicating whether any right measurement exists.
        /// </summary>
        /// <value><c>true</c> if any right measurement exists; otherwise, <c>false</c>.</value>
        public bool AnyRightMeasurementExists
        {
            get { return Mappings.Any(x => x.RightMeasurementExists); }
        }

        /// <summary>
        /// Gets the name from index.
        /// </summary>
        /// <param name="index">The index.</param>
        internal string GetNameFromIndex(int index, string sideName)
        {
            if (getNameFromIndex != null)
            {
                return getNameFromIndex(index, sideName);
            }

            // Without a name delegate every name is empty, which also means no info popups are
            // found.
            return string.Empty;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has left side.
        /// </summary>
        /// <value><c>true</c> if this instance has left side; otherwise, <c>false</c>.</value>
        public bool HasLeftSide
        {
            // Unlike AnyLeftMeasurementExists, this only counts measurements greater than zero, so
            // a recorded zero does not count as having a side.
            get { return Mappings.Any(x => (x.LeftMeasurement > 0)); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has right side.
        /// </summary>
        /// <value><c>true</c> if this instance has right side; otherwise, <c>false</c>.</value>
        public bool HasRightSide
        {
            get { return Mappings.Any(x => (x.RightMeasurement > 0)); }
        }
    }
}
