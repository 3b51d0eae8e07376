/*
 * Lets an implementation apply localized text to the ActiveReports report it is given.
 */
namespace Zenrovio.Hia.Fitting.Reports
{
    using DataDynamics.ActiveReports;

    public interface ILocalize
    {
        void Localize(ActiveReport target);
    }
}
