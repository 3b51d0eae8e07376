namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common.Utilities
{
    /// <summary>
    /// Named numbers that the patient lists' paging compares indexes and counts with.
    /// </summary>
    public static class NumericConstants
    {
        public const int ZERO = 0;

        public const int ONE = 1;
    }
}
