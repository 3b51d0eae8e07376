/*
 * Holds per-session fitting details: a HearingAidData for each ear plus the pediatric group,
 * instrument source, programmer names and firmware, and a session ID. The constructor creates both
 * HearingAidData objects, so neither starts as null.
 */
using System;

namespace Zenrovio.DataTracking.DataTrackingObjects
{
    public class FittingData
    {
        public FittingData()
        {
            this.RightHearingAidData = new HearingAidData();
            this.LeftHearingAidData = new HearingAidData();
            this.PediatricGroup = string.Empty;
            this.FittingInstrumentSource = string.Empty;
            this.SessionProgrammer = string.Empty;
            this.SessionProgrammerInEnglish = string.Empty;
            // The ID starts as Guid.Empty until the caller assigns one.
            this.ID = Guid.Empty;
            this.ProgrammerFirmware = string.Empty;
        }

        public HearingAidData RightHearingAidData { get; set; }
        public HearingAidData LeftHearingAidData { get; set; }
        public string PediatricGroup { get; set; }
        public string FittingInstrumentSource { get; set; }
        public string SessionProgrammer { get; set; }
        public string SessionProgrammerInEnglish { get; set; }
        public Guid ID { get; set; }
        public string ProgrammerFirmware { get; set; }
    }
}
