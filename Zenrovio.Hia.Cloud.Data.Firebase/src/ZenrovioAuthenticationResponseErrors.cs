/*
 * Collects the error code strings that authentication replies are compared against. The fields are
 * static and writable, so a change made anywhere affects every comparison that reads them.
 */
namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    public class ZenrovioAuthenticationResponseErrors
    {
        // ### Public Properties ###

        public static string InvalidCredentials = "invalid_credentials";
        public static string PasswordExpired = "password_expired";
        public static string ResetPasswordRequired = "reset_password_required";
        public static string NoahMigrationInProgress = "noah_migration_in_progress";
        public static string NoahMigratedUser = "noah_migrated_user";
        public static string HimsaAdminRequired = "himsa_admin_required";
        public static string EmailNotConfirmed = "email_not_confirmed";
        public static string AccountLockout = "account_lockout";
    }
}
