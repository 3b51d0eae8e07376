/*
 * String keys for the import and cloud-connection views, kept as constants so callers pass a named
 * key to the translator instead of a bare string. The class has no state and no methods. Each
 * value equals its constant's name, and C# inlines const values into the code that uses them, so
 * changing a value changes the key asked of the string set and takes effect only once the calling
 * assemblies are rebuilt.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// Keys of the patient database strings (string set "InspirePatientBase") that the import and
    /// cloud-connection views look up by name through PatientBaseTranslator.GetString(string); each
    /// constant is its own key.
    /// </summary>
    public static class PatientBaseResources
    {
        public const string Error = "Error";

        public const string ExamplePatient = "ExamplePatient";

        /// <summary>
        /// The Import keys name texts to look up, not steps to run; their order here has no effect
        /// on the lookup.
        /// </summary>
        public const string ImportAssigningEvents = "ImportAssigningEvents";

        public const string ImportCleaningUpData = "ImportCleaningUpData";

        public const string ImportHeader = "ImportHeader";

        public const string ImportImportingClients = "ImportImportingClients";

        public const string ImportMatchingPairs = "ImportMatchingPairs";

        public const string ImportOptimizingDatabase = "ImportOptimizingDatabase";

        public const string ImportPatientAppPairs = "ImportPatientAppPairs";

        public const string ImportProHearDataMessage = "ImportProHearDataMessage";

        public const string ImportSettingUpDefaultData = "ImportSettingUpDefaultData";

        public const string ImportUpdatingMetaData = "ImportUpdatingMetaData";

        public const string JoinOtherActive = "JoinOtherActive";

        /// <summary>
        /// The value must match the key exactly as it is spelled in the string set, so the constant
        /// and its value change together or not at all.
        /// </summary>
        public const string JoinOtherErrorMesage = "JoinOtherErrorMesage";

        /// <summary>
        /// This key and TotalRecordsToImport select texts; they hold no counts themselves.
        /// </summary>
        public const string NumberOfRecordsImportedSoFar = "NumberOfRecordsImportedSoFar";

        public const string Ok = "Ok";

        public const string ProHearImportError = "ProHearImportError";

        public const string ProHearImportErrorMessage = "ProHearImportErrorMessage";

        public const string ProHearImportSuccess = "ProHearImportSuccess";

        public const string ProHearImportSuccessMessage = "ProHearImportSuccessMessage";

        public const string ReturnToLoginMessage = "ReturnToLoginMessage";

        public const string ReturnToLoginTitle = "ReturnToLoginTitle";

        public const string ReviewAndConfirm = "ReviewAndConfirm";

        public const string TotalRecordsToImport = "TotalRecordsToImport";
    }
}
