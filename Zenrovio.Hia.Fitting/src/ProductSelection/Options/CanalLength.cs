/*
 * Canal lengths CL0 through CL6 take the values 0 to 6; CLUnknown sits below them at -1.
 */
namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    /// <summary>
    /// The canal lengths.
    /// </summary>
    internal enum CanalLength
    {
        CLUnknown = -1,
        CL0 = 0,
        CL1 = 1,
        CL2 = 2,
        CL3 = 3,
        CL4 = 4,
        CL5 = 5,
        CL6 = 6,
    }
}
