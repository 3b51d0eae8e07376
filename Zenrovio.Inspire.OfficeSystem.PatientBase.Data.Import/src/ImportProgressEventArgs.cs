/*
 * Carries an import step and, when the step processes items, the item count and the 1-based
 * position of the current item.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import {
    public class ImportProgressEventArgs : EventArgs {
        /// <summary>
        /// For events with no per-item progress, TotalItems and ItemCount are both set to -1.
        /// </summary>
        public ImportProgressEventArgs(ImportEvent importEvent) {
            ImportEvent = importEvent;
            TotalItems = -1;
            ItemCount = -1;
        }

        /// <summary>
        /// itemCount is the 1-based position, so the last item of five reports 5 of 5.
        /// </summary>
        public ImportProgressEventArgs(ImportEvent importEvent, int totalItems, int itemCount) {
            ImportEvent = importEvent;
            TotalItems = totalItems;
            ItemCount = itemCount;
        }

        public ImportEvent ImportEvent { get; set; }
        public int TotalItems { get; set; }
        public int ItemCount { get; set; }
    }
}
