/*
 * Sample data types for a fitting summary view, with no behaviour beyond a null-checked event
 * raise and one derived property. The top-level context holds left and right instrument info,
 * several row collections, free-text comments and three commands. Row objects for memory
 * environments, statuses, indicators and frequency translations keep right and left values side by
 * side, together with a CurrentSide. StatusDesignerDataContext works out whether adjustment is
 * supported from which sides have an adjustment object.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.WPF;


namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
    public class FittingSummaryViewDesignerDataContext : INotifyPropertyChanged
    {
        public FittingSummaryViewDesignerDataContext()
        {
            // Each command's delegate ignores its parameter and does nothing, so bound controls
            // still get a non-null ICommand.
            this.ResetDataLogCommand = new DelegateCommand(o => { });
            this.SaveCommand = new DelegateCommand(o => { });
            this.PrintCommand = new DelegateCommand(o => { });
        }

        public Side CurrentSide { get; set; }

        public InstrumentInfoDesignerDataContext RightInstrumentInfo { get; set; }
        
        public InstrumentInfoDesignerDataContext LeftInstrumentInfo { get; set; }

        /// <summary>
        /// This and the other collections are non-generic IEnumerable, so lists of any row type
        /// below can be assigned without a cast.
        /// </summary>
        public IEnumerable MemoryEnvironments { get; set; }

        public bool IsFrequencyTranslationSupported { get; set; }

        public IEnumerable FrequencyTranslations { get; set; }

        public bool IsEarToEarConfigurationSupported { get; set; }

        public IEnumerable UserControlSyncingSettings { get; set; }

        public IEnumerable BinauralProcessingSettings { get; set; }

        public IEnumerable Statuses { get; set; }

        public bool IsWirelessAccessoriesSupported { get; set; }

        public IEnumerable Accessories { get; set; }

        public string FittingComments { get; set; }

        public IEnumerable Indicators { get; set; }

        #region Commands

        /// <summary>
        /// Gets or sets the command for resetting the data log.
        /// </summary>
        public ICommand ResetDataLogCommand { get; set; }

        /// <summary>
        /// Gets or sets the command for saving the fitting session.
        /// </summary>
        public ICommand SaveCommand { get; set; }

        /// <summary>
        /// Gets or sets the command for printing the fitting summary
        /// </summary>
        public ICommand PrintCommand { get; set; }

        #endregion Commands

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached, so an unsubscribed event does
        /// not throw a NullReferenceException.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion INotifyPropertyChanged implementation
    }

    /// <summary>
    /// Describes one ear's instrument. InstrumentImage is a System.Drawing.Image rather than a WPF
    /// image type.
    /// </summary>
    public class InstrumentInfoDesignerDataContext
    {
        public Side Side { get; set; }

        public string ProductFamilyAndStyle { get; set; }

        public string SerialNumber { get; set; }

        public string FirmwareVersion { get; set; }

        public System.Drawing.Image InstrumentImage { get; set; }
    }

    /// <summary>
    /// Describes one memory slot, with both ears' environment, star-normal flag and fitting formula
    /// held on the same object.
    /// </summary>
    public class MemoryEnvironmentDesignerDataContext
    {
        public Side CurrentSide { get; set; }

        public string MemoryIndex { get; set; }

        public string RightEnvironment { get; set; }

        public bool IsRightStarNormal { get; set; }

        public string RightFittingFormula { get; set; }

        public string LeftEnvironment { get; set; }

        public bool IsLeftStarNormal { get; set; }

        public string LeftFittingFormula { get; set; }
    }

    public class EarToEarSettingDesignerDataContext
    {
        public string EarToEarSettingName { get; set; }

        public bool EarToEarSettingEnabled { get; set; }
    }

    /// <summary>
    /// Describes one status row. RightAdjustment and LeftAdjustment may each be null when that side
    /// has no adjustment.
    /// </summary>
    public class StatusDesignerDataContext
    {
        public Side CurrentSide { get; set; }

        public string StatusName { get; set; }

        public string RightStatus { get; set; }

        public string LeftStatus { get; set; }

        public object StatusToolTip { get; set; }

        public AdjustmentDesignerDataContext RightAdjustment { get; set; }

        public AdjustmentDesignerDataContext LeftAdjustment { get; set; }

        /// <summary>
        /// Recomputed on every read and has no setter. It returns AdjustmentNotSupported only when
        /// both sides are null. For example, a null LeftAdjustment with a set RightAdjustment still
        /// gives Supported.
        /// </summary>
        public AdjustmentSupport AdjustmentSupport
        {
            get
            {
                if (this.LeftAdjustment == null && this.RightAdjustment == null)
                {
                    return AdjustmentSupport.AdjustmentNotSupported;
                }
                return AdjustmentSupport.Supported;
            }
        }
    }

    /// <summary>
    /// Holds the adjustment choices for one side, with its own AdjustmentSupport value, the
    /// available Items and the SelectedValue as a string.
    /// </summary>
    public class AdjustmentDesignerDataContext
    {
        public Side Side { get; set; }

        public bool IsSideCurrent { get; set; }

        public AdjustmentSupport AdjustmentSupport { get; set; }

        public IEnumerable Items { get; set; }

        public string SelectedValue { get; set; }
    }

    /// <summary>
    /// Has the same two properties as EarToEarSettingDesignerDataContext.
    /// </summary>
    public class EarToEarSettingDataContext
    {
        public string EarToEarSettingName { get; set; }

        public bool EarToEarSettingEnabled { get; set; }
    }

    /// <summary>
    /// Shared by indicator and frequency translation rows. Each side's state is a BoolPerSideStatus
    /// rather than a plain bool.
    /// </summary>
    public class IndicatorOrFrequencyTranslationDesignerDataContext
    {
        public Side CurrentSide { get; set; }

        public string Name { get; set; }

        public BoolPerSideStatus RightStatus { get; set; }

        public BoolPerSideStatus LeftStatus { get; set; }
    }
}
