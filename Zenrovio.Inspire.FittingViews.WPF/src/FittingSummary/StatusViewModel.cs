using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Hia.Audiology;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
    /// <summary>
    /// A ViewModel that represents status (i.e. Battery, Primary Mode, Directional Modes) on the Fitting Summary page
    /// </summary>
    public class StatusViewModel : INotifyPropertyChanged
    {
        public Hia.Audiology.Side CurrentSide { get; set; }

        /// <summary>
        /// The name of the status
        /// </summary>
        public string StatusName { get; set; }

        /// <summary>
        /// The tooltip of the status
        /// </summary>
        public object StatusToolTip { get; set; }

        public ICommand NavigationCommand { get; set; }
        
        /// <summary>
        /// The label associated with the Right side
        /// </summary>
        public string RightStatus { get; set; }

        /// <summary>
        /// Determines if the Right side icon should be rendered
        /// </summary>
        public bool ShowRightIcon { get; set; }

        /// <summary>
        /// The label associated with the Left side
        /// </summary>
        public string LeftStatus { get; set; }

        /// <summary>
        /// Determines if the Left side icon should be rendered
        /// </summary>
        public bool ShowLeftIcon { get; set; }

        /// <summary>
        /// The multi-value display used for this status row in place of separate per-side
        /// adjustments.
        /// </summary>
        public BinauralValuesControlViewModel BinauralValues { get; set; }

        /// <summary>
        /// order: Right, Left, corresponding to the element of the array
        /// </summary>
        private readonly GenericPair<MonauralObjectViewModel> _Adjustments =
            new GenericPair<MonauralObjectViewModel>(null, null);

        /// <summary>
        /// Adds the supplied adjustment to the list of Adjustments
        /// </summary>
        /// <param name="vm">Adjustment to be added</param>
        public void AddAdjustment(MonauralObjectViewModel vm)
        {
            // A second adjustment for the same side replaces the first without disposing it.
            if (vm != null)
                _Adjustments.SetValue(vm.Side, vm);
        }

        /// <summary>
        /// Disposes both sides' adjustments but keeps them stored, so they can still be returned
        /// after disposal.
        /// </summary>
        public void DisposeAdjustments()
        {
            if (_Adjustments.GetValue(Side.Right) != null)
                _Adjustments.GetValue(Side.Right).Dispose();
            if (_Adjustments.GetValue(Side.Left) != null)
                _Adjustments.GetValue(Side.Left).Dispose();
        }

        public MonauralObjectViewModel RightAdjustment
        {
            get { return _Adjustments.GetValue(Side.Right); }
        }

        public MonauralObjectViewModel LeftAdjustment
        {
            get { return _Adjustments.GetValue(Side.Left); }
        }

        /// <summary>
        /// This is used to determine how to layout the container in this item (setting AdjustmentSupport to Supported will use Grid layout, where as AdjustmentNotSupported will use a Canvas, forcing all items to rendered on top of one another)
        /// </summary>
        public AdjustmentSupport AdjustmentSupport
        {
            get
            {
                // With no adjustment on either side, the row falls back to the overlapping Canvas
                // layout.
                if (LeftAdjustment == null && RightAdjustment == null)
                {
                    return AdjustmentSupport.AdjustmentNotSupported;
                }

                return AdjustmentSupport.Supported;
            }
        }

        /// <summary>
        /// Event that is raised when PropertyChanged occurs
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
