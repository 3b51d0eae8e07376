// The menu-state values that the commands return, as their callers read them: ICommand (enabled 0/1/2, checked 1/0,
// radio 1/0/2), CommandManager.CommandStatus and MenuManager.SetMenuItemState (removed 1 hides an item).
namespace Zenrovio.Inspire.Main
{
    public enum CommandIDEnabled
    {
        Disabled = 0,
        Enabled = 1
    }

    public enum CommandIDChecked
    {
        UnChecked = 0,
        Checked = 1
    }

    public enum CommandIDRadio
    {
        NotSelected = 0,
        Selected = 1
    }

    public enum CommandIDRemoved
    {
        NotRemoved = 0,
        Removed = 1
    }

    public enum MenuCommandState
    {
        MF_DISABLED = 0,
        MF_UNCHECKED = 0,
        MF_ENABLED = 1,
        MF_REMOVED = 1
    }

    public enum MenuStateEnum
    {
        UncheckedDisabled = 0,
        Keep = 0,
        UncheckedEnabled = 1,
        Removed = 1
    }

    public enum EEnabledState
    {
        disabled = 0,
        enabled = 1
    }

    public enum ECheckedState
    {
        checkedOff = 0,
        checkedOn = 1
    }

    public enum ERadioState
    {
        visibleNotSelected = 0,
        visibleSelected = 1
    }

    public enum ERemovedState
    {
        visible = 0,
        removed = 1
    }

    /// <summary>
    /// Enabled is returned both as an enabled state (nonzero) and as a removed state that keeps the item (not 1),
    /// so it is the "enabled" 2 of ICommand.
    /// </summary>
    public enum CommandState
    {
        Disabled = 0,
        NotChecked = 0,
        NotRadio = 0,
        Hidden = 1,
        Enabled = 2
    }

    public enum STATES
    {
        CHK_OFF = 0,
        RADIO_OFF = 0,
        ENABLED = 1
    }

    /// <summary>
    /// Compared directly with the int states, so these are int constants.
    /// </summary>
    public static class MenuItemState
    {
        public const int Disabled = 0;
        public const int Unchecked = 0;
        public const int Radio_Off = 0;
        public const int Visible = 0;
        public const int Enabled = 1;
        public const int Removed = 1;
    }

    public static class ComponentFactory
    {
        public static class MenuManager
        {
            public const int Disabled = 0;
            public const int Unchecked = 0;
            public const int Normal = 0;
            public const int Enabled = 1;
            public const int Checked = 1;
            public const int Removed = 1;
        }
    }
}
