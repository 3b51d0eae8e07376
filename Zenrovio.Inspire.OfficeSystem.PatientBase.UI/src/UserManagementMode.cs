/*
 * Modes for user management: initial state, adding or editing.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    public enum UserManagementMode
    {
        Initial,
        Add,
        Edit
    }
}
