namespace Zenrovio.PatientBase.Config
{
    /// <summary>
    /// State of one patient base database, kept by name in the settings file. The first five
    /// numbers match the sync service's wire enum (Active 1 ... Error 5).
    /// </summary>
    public enum DbStatus
    {
        NotYetSet = 0,
        Active = 1,
        Inactive = 2,
        Use = 3,
        Create = 4,
        Error = 5,
        Creating,
        IsReadyToBeCreated,
        CloudEnabled,
        PatientBase,
        SharedService,
        NotLocal,
        InUse,
        NotInUse,
        Fail,
        Incomplete,
        XmlError
    }
}
