using System;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    /// <summary>
    /// Whether the fitting is a cloud fitting, and which changes it allows (the fitting context's CloudFitting;
    /// the main application's data-context service provider implements it from the fitting model).
    /// </summary>
    public interface ICloudFitting
    {
        bool IsCloudFitting { get; }
        bool IsCloudFittingThatAllowsOnlyMemoryChanges { get; }
        bool IsCloudFittingThatAllowsInstrumentWideChanges { get; }
    }

    /// <summary>
    /// The fitting screen's collapsible left pane, which a screen collapses, expands or keeps open.
    /// </summary>
    public interface ILeftPaneController
    {
        bool IsCollapsed { get; set; }
        bool IsCollapsible { get; set; }
        bool LeftPaneHideOverride { get; set; }
    }

    /// <summary>
    /// The CROS demonstration mode: entering it, whether it may be entered, and its changes.
    /// </summary>
    public interface ICrosDemoMode
    {
        event EventHandler DemoModeChanged;
        bool OkToEnterDemoMode { get; }
        bool EnterCrosDemoMode();
    }
}
