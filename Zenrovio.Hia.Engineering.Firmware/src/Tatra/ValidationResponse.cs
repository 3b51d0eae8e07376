namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    /// <summary>
    /// The grade of a real-ear response checked against the REM tolerances, from failed (below the
    /// low limit) up to passed; a lower value is a worse grade.
    /// </summary>
    public enum ValidationResponse
    {
        FAILED = 0,
        FAILED_POOR_RESPONSE = 1,
        FAILED_MARGINAL_RESPONSE = 2,
        PASSED = 3
    }
}
