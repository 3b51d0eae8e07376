/*
 * View model for one editable table cell. Value reads and writes through SingleCellModel. The
 * model's ValueChanged event becomes Value, InOclPlusRange and ToolTip notifications, which
 * GroupCellViewModel listens for by name. The cell's CellSelectionInfo drives Selected and
 * HoverSelectedOnly, and Dispose removes both subscriptions.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.FittingViews.WPF.Properties;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public class SingleCellViewModel : PropertyChangedViewModel, IFrequencyAndValue, IDisposable
    {
        private readonly CellSelectionInfo _cellSelectionInfo;

        public CellSelectionInfo CellSelectionInfo
        {
            get { return _cellSelectionInfo; }
        }

        public bool Selected
        {
            get
            {
                return _cellSelectionInfo.Selected;
            }
        }
        public bool HoverSelectedOnly
        {
            // The hover state is asked of the selection info directly, rather than combining
            // Selected with IsHardSelected as the header and group views do.
            get { return _cellSelectionInfo.IsHoverSelectedOnly(); }
        }
        public void OnSelectedChanged(bool newValue)
        {
            RaisePropertyChanged(() => this.Selected);
            RaisePropertyChanged(() => this.HoverSelectedOnly);
        }

        public SingleCellModel SingleCellModel { get; private set; }
        public SingleCellViewModel(Side side, CellSelectionInfo cellSelectionInfo, SingleCellModel model)
        {
            SingleCellModel = model;
            _cellSelectionInfo = cellSelectionInfo;
            _cellSelectionInfo.SelectedChanged += OnSelectedChanged;
            model.ValueChanged += ModelValueChanged;
            // A Soft cell at 500 gives "FineTuningSingleCell_<side>_Soft_500".
            AutomationId = string.Format(CultureInfo.InvariantCulture, "FineTuningSingleCell_{0}_{1}_{2}", side, model.CurveInputLevel, model.Frequency);
        }

        /// <summary>
        /// A value change can move the cell into or out of the OCL+ range, so all three derived
        /// properties are raised.
        /// </summary>
        private void ModelValueChanged(object sender, EventArgs eventArgs)
        {
            RaisePropertyChanged(() => this.Value);
            RaisePropertyChanged(() => this.InOclPlusRange);
            RaisePropertyChanged(() => this.ToolTip);
        }

        public string AutomationId { get; private set; }
        public CurveInputLevel CurveInputLevel
        {
            get { return SingleCellModel.CurveInputLevel; }
        }

        public double Value
        {
            get { return SingleCellModel.Value; }
            // The setter raises nothing itself. The notification returns through the model's
            // ValueChanged event and ModelValueChanged.
            set { SingleCellModel.Value = value; }
        }

        public int Frequency
        {
            get { return SingleCellModel.Frequency; }
        }

        public bool InOclPlusRange
        {
            get
            {
                return SingleCellModel.InOclPlusRange;
            }
        }

        public string ToolTip
        {
            get
            {
                if (!InOclPlusRange)
                {
                    return null;
                }
                return UITranslator.GetString(InspireStringKeys.LimitTableOClPlusWarningDescription);
            }
        }

        /// <summary>
        /// Undoes both subscriptions taken in the constructor.
        /// </summary>
        public void Dispose()
        {
            _cellSelectionInfo.SelectedChanged -= OnSelectedChanged;
            SingleCellModel.ValueChanged -= ModelValueChanged;
        }
    }
}
