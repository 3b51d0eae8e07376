namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    /// <summary>
    /// The kind of controller that wrote an instrument action, kept in the bits above the lowest eight of
    /// the action's DataTypeFormatExt (DataTypeFormatExt &gt;&gt; 8). The program writes 0 there; values from
    /// Legacy on mark actions of legacy controllers, which the session headers leave out.
    /// </summary>
    public enum ControllerType
    {
        Legacy = 1
    }
}
