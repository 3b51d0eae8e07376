/*
 * Single method that displays the T2 remote programming worksheet.
 */
namespace Zenrovio.Inspire.FittingViews.WPF
{
    public interface IT2RemoteProgrammerService
    {
        void DisplayT2RemoteProgrammingWorksheet();
    }
}
