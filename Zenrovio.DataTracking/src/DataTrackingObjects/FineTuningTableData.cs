/*
 * Describes one fine-tuning change over a rectangle of table cells for one side and condenses it
 * into a single tracking string.
 */
using System;
using System.Globalization;

namespace Zenrovio.DataTracking.DataTrackingObjects
{
    public class FineTuningTableData
    {
        public FineTuningTableData()
        {
            this.ChangeDirection = String.Empty;
            this.MaxRow = String.Empty;
            this.MinRow = String.Empty;
            this.MaxCol = String.Empty;
            this.MinCol = String.Empty;
            this.Side = 0;
        }
        public string AdjustmentString
        {
            get
            {
                // Produces direction:minRow,minCol-maxRow,maxCol. For example, direction "X" with
                // rows "1" to "3" and columns "2" to "4" gives "X:1,2-3,4".
                return string.Format(CultureInfo.InvariantCulture, "{0}:{1},{2}-{3},{4}", ChangeDirection, MinRow, MinCol, MaxRow, MaxCol);
            }
        }

        public string ChangeDirection { get; set; }
        public string MaxRow { get; set; }
        public string MinRow { get; set; }
        public string MaxCol { get; set; }
        public string MinCol { get; set; }
        public int Side { get; set; }
    }
}
