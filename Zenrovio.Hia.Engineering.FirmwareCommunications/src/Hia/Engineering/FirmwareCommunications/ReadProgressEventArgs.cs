/*
 * Holds a read's total and completed word counts as fixed values for progress subscribers, and
 * works out the completed fraction from them.
 */
using System;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    public class ReadProgressEventArgs : EventArgs
    {
        private readonly int totalWords;
        private readonly int completedWords;

        public ReadProgressEventArgs(int totalWords, int completedWords)
        {
            this.totalWords = totalWords;
            this.completedWords = completedWords;
         }

        public int TotalWords
        {
            get { return totalWords; }
        }

        public int CompletedWords
        {
            get { return completedWords; }
        }

        /// <summary>
        /// Returns a fraction, not a percentage: 50 of 200 words gives 0.25. A TotalWords of 0
        /// gives NaN or Infinity instead of throwing.
        /// </summary>
        public double PercentComplete
        {
            get { return (double)(CompletedWords) / (double)TotalWords; }
        }
    }
}
