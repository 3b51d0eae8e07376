/*
 * Numbers nine classes zero through eight; System, zero, is the default.
 */
namespace BLEInterfaces
{
    public enum ClassEnum
    {
        System = 0,
        Flash = 1,
        Attributes = 2,
        Connection = 3,
        AttClient = 4,
        SM = 5,
        GAP = 6,
        Hardware = 7,
        Test = 8
    }
}
