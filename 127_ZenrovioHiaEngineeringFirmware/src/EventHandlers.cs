namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Handles notification that a parameter set type is about to change.
    /// </summary>
    public delegate void ParamSetTypeChanging_EventHandler(object sender, ParamSetTypeChanging_EventArgs e);

    /// <summary>
    /// Handles notification that a parameter specification has changed.
    /// </summary>
    public delegate void ParamSpecChanged_EventHandler(object sender, ParamSpecChanged_EventArgs e);

    /// <summary>
    /// Handles notification that a parameter setting has changed.
    /// </summary>
    public delegate void SettingChanged_EventHandler(object sender, SettingChanged_EventArgs e);

    /// <summary>
    /// Handles notification that a parameter setting is about to change.
    /// </summary>
    public delegate void SettingChanging_EventHandler(object sender, SettingChanging_EventArgs e);
}
