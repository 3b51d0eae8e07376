/*
 * Lists the backend environments a client can target; IsProduction is true only for Production, so
 * Stage and Nightly count as non-production.
 */
namespace Zenrovio.Hia.Cloud.Data
{
    public enum DatabaseEnvironment
    {
        Development,
        Integration,
        QA,
        Stage,
        Production,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Nightly
    }

    public static class DatabaseEnvironmentExtensions
    {
        public static bool IsProduction(this DatabaseEnvironment environment)
        {
            return environment == DatabaseEnvironment.Production;
        }
    }
}
