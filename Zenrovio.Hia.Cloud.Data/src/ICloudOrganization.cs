/*
 * Read-only view of an organization; two flags state separately whether synchronous and
 * asynchronous programming are allowed.
 */
namespace Zenrovio.Hia.Cloud.Data
{
    public interface ICloudOrganization
    {
        string OrganizationID { get; }
        string AccountNumber { get; }
        string Name { get; }
        string Address { get; }
        string PhoneNumber { get; }
        string PhoneNumber2 { get; }
        bool AllowSynchronousProgramming { get; }
        bool AllowAsynchronousProgramming { get; }
    }
}
