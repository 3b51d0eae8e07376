/*
 * Names role strings and flags administrators.
 */
namespace Zenrovio.Hia.Cloud.Data
{
    public static class NoahEsRole
    {
        /// <summary>
        /// Uses ordinal, case-sensitive equality: only the two exact strings return true, so
        /// "Level1" and "businessdecisionmaker" give false.
        /// </summary>
        public static bool IsAdministratorRole(string role)
            => role == BusinessDecisionMaker
                || role == TechnicalAdministration;

        public static string BusinessDecisionMaker = "BusinessDecisionMaker";
        public static string TechnicalAdministration = "TechnicalAdministration";
        public static string AdministrativeSupport = "AdministrativeSupport";
        public static string Level1 = "Level1";
        public static string Level2 = "Level2";
    }
}
