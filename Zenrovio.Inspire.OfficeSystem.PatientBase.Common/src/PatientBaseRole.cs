namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The role of a patient-database user; it decides what the user may do (user management is for
    /// administrators, some menus are for technicians). The database stores the role by name.
    /// </summary>
    public enum PatientBaseRole
    {
        Unknown,
        NotAssigned,
        Superadmin,
        Admin,
        Practitioner,
        Technician,
        SalesAssociate,
        PatientView
    }
}
