using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable;
using Zenrovio.Inspire.Controls.General.WPF;
using System.Collections.ObjectModel;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Interface that defines the view model commands available on the device guide main page
    /// </summary>
    public interface IDeviceGuideMainPageViewModel
    {
        /// <summary>
        /// A view model associated with the left device only
        /// </summary>
        DeviceInfoViewModel LeftDevice { get; }

        /// <summary>
        /// A view model associated with the right device only
        /// </summary>
        DeviceInfoViewModel RightDevice { get; }

        /// <summary>
        /// The device guide decals
        /// </summary>
        ObservableCollection<DeviceGuideSubSectionViewModel> LevelSections { get; }

        /// <summary>
        /// Defines the DualStyledTextBlock view model for the headers on the memory table on the page
        /// </summary>
        DualStyleTextBlockViewModel MemoryText { get; }
        /// <summary>
        /// Helper function to determine if the Device Guide should show the MemoryText header.
        /// </summary>
        bool HasMemoriesAndCanChangeThem { get; }

        /// <summary>
        /// Defines whether the TruLink Icon should be used or not
        /// </summary>
        bool SupportsTruLink { get; }

        /// <summary>
        /// Defines the text to use above the TruLink Icon
        /// </summary>
        string TruLinkText { get; }

        /// <summary>
        /// Whether to show the wireless with indicators demo or not
        /// </summary>
        bool HasSleepMode { get; }

        /// <summary>
        /// Returns whether the Cros Fitting exists or not
        /// </summary>
        bool IsCrosFitting { get; }
    
        /// <summary>
        /// Returns whether there are enough decal spacings to fit indicators.
        /// </summary>
        bool CanShowIndicators { get; }

        /// <summary>
        /// Whether or not to display the 4th one-memory-one-page image
        /// </summary>
        bool SplitIndicators { get; }

        /// <summary>
        /// Contains all of the view model elements for the memory table on the given instrument
        /// </summary>
        GenericTableViewModel MemoryTableViewModel { get; }

        /// <summary>
        /// Remote programming token. Used for remote programmer
        /// </summary>
        string RemoteProgrammingToken { get; }

        /// <summary>
        /// Whether the remote programming token is available
        /// </summary>
        bool RemoteProgrammingTokenAvailable { get; }
    }
}
