/*
 * Services for subjective space: restoring TC values or setting altered time constants, suspending
 * and resuming instrument writes for tinnitus, memory reads, programming active sides, and a
 * favorite dialog returning a Windows Forms DialogResult.
 */
using System.Windows.Forms;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    public interface ISubjectiveSpaceService
    {
        void RestoreTCValues();
        void SetTimeConstantsToAlteredSubjectiveSpaceSettings();
        void SuspendInstrumentWritesForTinnitus();
        void ResumeInstrumentWritesForTinnitus();
        DialogResult DisplayChooseAsFavoriteDlg();
        void DoSoundPointMemoryRead();
        void InitiateProgramForActiveSides();
        void InitiateInterpolatorProgramForActiveSides();
        void SaveFavoriteAndCloseParentForm();
        string Locale { get; }
        bool IsTinnitusSoundPoint { get; }
    }
}
