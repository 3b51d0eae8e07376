/*
 * Orders selectable environments by a fixed rank of their base memory environment, so sorted lists
 * put Quiet first and AutoAdapt last.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments
{
    public class EnvironmentComparer : IComparer<ISelectableEnvironment>
    {
        /// <summary>
        /// Rank table for Compare, where lower numbers sort first. Each listed environment has its
        /// own rank from 0 to 39; an unlisted environment cannot be compared.
        /// </summary>
        public readonly static  Dictionary<MemoryEnvironment, int> _OrderedMemoryEnvironments = new Dictionary<MemoryEnvironment, int>
        {
            {MemoryEnvironment.Quiet, 0},
            {MemoryEnvironment.Speech, 1},
            {MemoryEnvironment.NOISE, 2},
            {MemoryEnvironment.Music, 3},
            {MemoryEnvironment.Older, 4},
            {MemoryEnvironment.Improved, 5},
            {MemoryEnvironment.WindNoise, 6},
            {MemoryEnvironment.Manual1, 7},
            {MemoryEnvironment.Manual2, 8},
            {MemoryEnvironment.Manual3, 9},
            {MemoryEnvironment.Manual4, 10},
            {MemoryEnvironment.Manual5, 11},
            {MemoryEnvironment.Manual6, 12},
            {MemoryEnvironment.CommunicationManual1, 13},
            {MemoryEnvironment.CommunicationManual2, 14},
            {MemoryEnvironment.CommunicationManual3, 15},
            {MemoryEnvironment.CommunicationManual4, 16},
            {MemoryEnvironment.CommunicationManual5, 17},
            {MemoryEnvironment.CommunicationManual6, 18},
            {MemoryEnvironment.Custom1, 19},
            {MemoryEnvironment.Custom2, 20},
            {MemoryEnvironment.Custom3, 21},
            {MemoryEnvironment.Custom4, 22},
            {MemoryEnvironment.Custom5, 23},
            {MemoryEnvironment.Custom6, 24},
            {MemoryEnvironment.Custom7, 25},
            {MemoryEnvironment.Custom8, 26},
            {MemoryEnvironment.Custom9, 27},
            {MemoryEnvironment.Telephone, 28},
            {MemoryEnvironment.TelephoneStream, 29},
            {MemoryEnvironment.TelephoneStreamClear, 30},
            {MemoryEnvironment.TelephoneNoStream, 31},
            {MemoryEnvironment.TelephoneNoStreamClear, 32},
            {MemoryEnvironment.TinnitusMask, 33},
            {MemoryEnvironment.CompletelyInTheCanal, 34},
            {MemoryEnvironment.DigitalRadioStream, 35},
            {MemoryEnvironment.DigitalRadioNoStream, 36},
            {MemoryEnvironment.TinnitusMaskNoStream, 37},
            {MemoryEnvironment.Loudness, 38},
            {MemoryEnvironment.AutoAdapt, 39},
        };

        /// <summary>
        /// Subtracts the two ranks, so the sign of the result gives the order. Example: Speech (1)
        /// against Music (3) gives -2, so Speech sorts first; equal environments give 0. The
        /// dictionary indexer throws KeyNotFoundException for an unlisted environment. The small
        /// rank range keeps the subtraction from overflowing.
        /// </summary>
        public int Compare(ISelectableEnvironment x, ISelectableEnvironment y)
        {
            int _x = _OrderedMemoryEnvironments[x.BaseEnvironment];
            int _y = _OrderedMemoryEnvironments[y.BaseEnvironment];
            return (_x - _y);
        }
    }
}
