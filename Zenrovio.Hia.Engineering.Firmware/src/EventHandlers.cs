namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Handles notification that a parameter set type is about to change.
    /// </summary>
    public delegate void ParamSetTypeChanging_EventHandler(object sender, ParamSetTypeChanging_EventArgs e);
}
