using System.Collections.Generic;

namespace Zenrovio.Inspire.FittingViews.WPF.FrequencyRangeSelection
{
    /// <summary>
    /// ViewModel that is for the composite FrequencyRangeSelectionGrid control.  The control
    /// allows you to select ranges of data at varying resolutions.
    /// </summary>
    public class FrequencyRangeSelectionGridViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mapping"></param>
        /// <param name="modelingGridFooterDataContext"></param>
        /// <param name="supportsDualCompressionRatios"></param>
        public FrequencyRangeSelectionGridViewModel(FrequencyRangeMapping mapping, object modelingGridFooterDataContext, bool supportsDualCompressionRatios)
        {
            // The mapping is stored as given; no null check is made.
            this.FrequencyRangeMapping = mapping;
            this.ModelingGridFooterDataContext = modelingGridFooterDataContext;
            this.SupportsDualCompressionRatios = supportsDualCompressionRatios;
        }

        /// <summary>
        /// Provides the mapping of the ranges in this view to the data that the ranges represent.
        /// </summary>
        public FrequencyRangeMapping FrequencyRangeMapping { get; private set; }

        /// <summary>
        /// Provides the data used by the footer within the ModelingGridFooter.
        /// </summary>
        public object ModelingGridFooterDataContext { get; private set; }

        private bool _IsModelingGridExpanded;
        /// <summary>
        /// Indicates whether the modeling grid is currently expanded.
        /// </summary>
        public bool IsModelingGridExpanded
        {
            get { return _IsModelingGridExpanded; }
            set
            {
                // The event is raised only on a real change, which also stops the set in
                // IsAdvancedViewExpanded from raising a second event when the value is already
                // true.
                bool different = !(_IsModelingGridExpanded == value);
                _IsModelingGridExpanded = value;

                //Fire off the event if the value is different than it was before
                if(different)
                    OnPropertyChanged("IsModelingGridExpanded");
            }
        }

        private bool _SupportsDualCompressionRatios;
        /// <summary>
        /// Controls the visibility of the additional modeling data associated with dual CR technology.
        /// </summary>
        public bool SupportsDualCompressionRatios
        {
            get { return _SupportsDualCompressionRatios; }
            set
            {
                // Raises the event even when the value is the same.
                _SupportsDualCompressionRatios = value;
                OnPropertyChanged("SupportsDualCompressionRatios");
            }
        }

        /// <summary>
        /// Remembers the expanded state of basic view, so that leaving advanced view can put it
        /// back.
        /// </summary>
        private bool _ModelingGridExpandedInBasic;
        private bool _IsAdvancedViewExpanded;

        /// <summary>
        /// Indicates whether the modeling grid should be displayed in its advanced (expanded) form.
        /// </summary>
        public bool IsAdvancedViewExpanded
        {
            get { return _IsAdvancedViewExpanded; }
            set
            {
                bool different = !(_IsAdvancedViewExpanded == value);
                _IsAdvancedViewExpanded = value;

                //Fire off the event if the value is different than it was before
                if(different)
                {
                    OnPropertyChanged("IsAdvancedViewExpanded");
                    if(value)
                    {
                        // Entering advanced view saves the current state and forces the grid open.
                        // For example, collapsed in basic becomes expanded in advanced, then
                        // collapsed again on leaving.
                        _ModelingGridExpandedInBasic = this.IsModelingGridExpanded;
                        IsModelingGridExpanded = true;
                    }
                    else
                        IsModelingGridExpanded = _ModelingGridExpandedInBasic;
                }
            }
        }

        private IEnumerable<TextAndToolTip> _ModelingLabels;

        /// <summary>
        /// Gets/Sets the IEnumerable that provides the possible ModelingLabels.
        /// </summary>
        public IEnumerable<TextAndToolTip> ModelingLabels
        {
            get { return _ModelingLabels; }
            // The setter always notifies; the sequence is stored as given.
            set { _ModelingLabels = value; OnPropertyChanged("ModelingLabels"); }
        }

        /// <summary>
        /// Determines if the grid should display the selected state.  If the 'User' curve is selected, the
        /// grid will display no frequencies as being selected (by default), though applying the settings
        /// to the instrument will bring back the previously selected range.  This preserves the default
        /// functionality while allowing others to display the full set of data while on the same page.
        /// </summary>
        public bool DontDisplaySelectedState { get; set; }


        /// <summary>
        /// Fires when the property of the object changes value.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Standard null check; the event is null when no handler is attached.
            if(PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// ViewModel for the text and tooltip that are appropriate for each of the two possible QuickSelect labels.
        /// </summary>
        public class TextAndToolTip
        {
            /// <summary>
            /// Gets/sets the text displayed in the QuickSelect element.
            /// </summary>
            public string Text { get; set; }
            /// <summary>
            /// Gets/sets the tooltip displayed for the QuickSelect element.
            /// </summary>
            public object ToolTip { get; set; }
        }
    }
}
