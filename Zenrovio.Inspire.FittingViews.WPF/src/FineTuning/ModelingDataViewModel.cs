/*
 * Holds one selectable entry with display text, tooltip, stroke brush and line flags, and tells
 * listeners when its selection changes. The three constructors chain down to the last one, which
 * stores every value. The shortest passes a null adjustment getter, a transparent brush and no
 * line; the middle one wraps a Color in a new SolidColorBrush. Only IsSelected can change after
 * construction. Setting it raises PropertyChanged, and setting it to true also passes this entry
 * to the selection rule given at construction.
 */
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using System.ComponentModel;
using System.Windows.Media;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    public class ModelingDataViewModel : INotifyPropertyChanged
    {

        /// <summary>
        /// Invoked with this entry when IsSelected is set to true, but not when it is set to false
        /// or during construction.
        /// </summary>
        private ModelingDataViewModelSelectionRule _selectionRule;
        private bool _isSelected;

        public ModelingDataViewModel(string text, string toolTip, bool isSelected,
            ModelingDataViewModelSelectionRule selectionRule, bool isFirst, bool isLast) : 
            this(null, text, toolTip, isSelected, Colors.Transparent, false, false, selectionRule, isFirst, isLast)
        {

        }
        public ModelingDataViewModel(GetUpDownAdjustmentByIndex adjustmentGetter, string text, string toolTip, bool isSelected,
            Color color, bool isLineShown, bool isDashed,
            ModelingDataViewModelSelectionRule selectionRule, bool isFirst = false, bool isLast = false) : 
            this(adjustmentGetter, text, toolTip, isSelected, new SolidColorBrush(color), isLineShown, isDashed, selectionRule, isFirst, isLast)
        {
         
        }


        public ModelingDataViewModel(GetUpDownAdjustmentByIndex adjustmentGetter, string text, string toolTip, bool isSelected,
            Brush stroke, bool isLineShown, bool isDashed,
            ModelingDataViewModelSelectionRule selectionRule, bool isFirst = false, bool isLast = false)
        {
            this.AdjustmentGetter = adjustmentGetter;
            this.Text = text;
            this.ToolTip = toolTip;
            // Assigned to the field, not the property, so an entry built as selected neither
            // raises PropertyChanged nor invokes the selection rule.
            this._isSelected = isSelected;
            this.Stroke = stroke;
            this.IsLineShown = isLineShown;
            this.IsDashed = isDashed;
            this._selectionRule = selectionRule;
            this.IsFirst = isFirst;
            this.IsLast = isLast;
        }

        public bool IsFirst { get; private set; }
        public bool IsLast { get; private set; }
        public Brush Stroke { get; private set; }
    

        public bool IsLineShown { get; private set; }

        public bool IsDashed { get; private set; }

        public GetUpDownAdjustmentByIndex AdjustmentGetter { get; private set; }

        public string Text { get; private set; }

        public string ToolTip { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // Raised on every set, even when the value is unchanged, and before the selection
                // rule runs.
                RaisePropertyChanged("IsSelected");
                if(_isSelected)
                {
                    _selectionRule.Invoke(this);
                }
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string name)
        {
            // The event is null when there are no subscribers, so nothing is raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
