using System.Windows;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    #region Gaes Message Handling
    /// <summary>
    /// Enum for button types possible in a Gaes Message Box
    /// </summary>
    public enum ButtonTypes
    {
        /// <summary>
        /// Ok button only
        /// </summary>
        Ok = MessageBoxButton.OK,
        /// <summary>
        /// Ok & Cancel buttons.
        /// </summary>
        OkCancel = MessageBoxButton.OKCancel,
        /// <summary>
        /// Yes & No buttons.
        /// </summary>
        YesNo = MessageBoxButton.YesNo,
        /// <summary>
        /// No & Cancel buttons.
        /// </summary>
        NoCancel = MessageBoxButton.YesNoCancel,
        // Named by the AlriTo host (Zenrovio.Inspire.Host.AlriTo).
        YesOrCancel = 5,
    };

    /// <summary>
    /// Enum for icon types possible in a Gaes Message Box
    /// </summary>
    public enum IconTypes
    {
        /// <summary>
        /// Error icon
        /// </summary>
        Error,
        /// <summary>
        /// Warning icon
        /// </summary>
        Warning,
        /// <summary>
        /// Question icon
        /// </summary>
        Question,
        /// <summary>
        /// Exclamation icon
        /// </summary>
        Exclamation,
        // Named by the AlriTo host (Zenrovio.Inspire.Host.AlriTo).
        Information,

    };

    /// <summary>
    /// Enum for possible button selections in a Gaes Message Box
    /// </summary>

    public enum MessageBoxResultTypes
    {
        /// <summary>
        /// You pressed OK
        /// </summary>
        Ok,
        /// <summary>
        /// You pressed Cancel.
        /// </summary>
        Cancel,
        /// <summary>
        /// You pressed Yes.
        /// </summary>
        Yes,
        /// <summary>
        /// You pressed No.
        /// </summary>
        No,
    };
    #endregion

    #region Gaes Notification inside of GaesRoot
    /// <summary>
    /// Overloaded method for notifying inspire of gaes in/action
    /// </summary>
    public enum GaesNotificationType
    {
        /// <summary>
        /// Receiving additional actions.
        /// </summary>
        ActionAdded,
        /// <summary>
        /// Action removed.
        /// </summary>
        ActionRemoved,
        /// <summary>
        /// Action restored.
        /// </summary>
        ActionRestored,
        /// <summary>
        /// Actions added.
        /// </summary>
        ActionsAdded,
        /// <summary>
        /// Action Purged.
        /// </summary>
        ActionPurged,
        /// <summary>
        /// Action updated.
        /// </summary>
        ActionUpdated,
        /// <summary>
        /// Language changed.
        /// </summary>
        LanguageChanged,
        /// <summary>
        /// Module disconnect.
        /// </summary>
        ModuleDisconnect,
        /// <summary>
        /// Must disconnect.
        /// </summary>
        MustDisconnect,
        /// <summary>
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// Patient information was switch.
        /// </summary>
        PatientChanged,
        /// <summary>
        /// Patient information was updated.
        /// </summary>
        PatientUpdated,
        /// <summary>
        /// Region changed.
        /// </summary>
        RegionChanged,
        /// <summary>
        /// Safe to close.
        /// </summary>
        SafeToClose,
        /// <summary>
        /// Session added.
        /// </summary>
        SessionAdded,
        /// <summary>
        /// Session removed.
        /// </summary>
        SessionRemoved,
        /// <summary>
        /// Status update added.
        /// </summary>
        StatusUpdateAdded,
        /// <summary>
        /// Status update updated.
        /// </summary>
        StatusUpdateUpdated,
        /// <summary>
        /// User changed.
        /// </summary>
        UserChanged,
        /// <summary>
        /// User information updated.
        /// </summary>
        UserUpdated
    } ;
    #endregion

    /// <summary>
    /// Deserialization types
    /// </summary>
    public enum DeserializationType
    {
        /// <summary>
        /// To token type
        /// </summary>
        Token,
        /// <summary>
        /// To info type
        /// </summary>
        Info,
        /// <summary>
        /// To item type
        /// </summary>
        Item,
        /// <summary>
        /// To debug type
        /// </summary>
        Debug
    }
}
