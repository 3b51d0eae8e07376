/*
 * Nests the UpdateState enum, whose three members take implicit values 0, 1 and 2 in declared
 * order.
 */
namespace InspireUpdaterLogic
{
    public class MyEnums
    {
        public enum UpdateState
        {
            NeedsDownloading,
            Downloaded,
            Unpacked
        }
    }
}
