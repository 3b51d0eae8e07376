/*
 * Event payload with a settable list of SyncProgressItem entries, which stays null unless
 * assigned.
 */
using Zenrovio.PatientBase.Sync.Contract;
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    public class SyncProgressEventArgs : EventArgs
    {
        public List<SyncProgressItem> ProgressItems { get; set; }
    }
}
