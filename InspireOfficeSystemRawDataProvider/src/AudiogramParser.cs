/*
 * Holds a pointer to a native audio-session block, fills that block with preset marker values,
 * returns curves keyed by int, and frees the block on disposal. InitData walks a fixed layout of
 * back-to-back sections, and InitSection writes each one as a header followed by a run of
 * fixed-size entries through FillEntries. The curve getters each start from InitializeScoreCurve
 * and pass the dictionary to an overload that fills it. Dispose routes to Cleanup or FinalCleanup,
 * and both delete the block and clear the pointer.
 */
using System;
using System.Collections.Generic;

namespace InspireOfficeSystemRawDataProvider
{
    public partial class AudiogramParser : IDisposable
    {
        private const short UnsetValue = -32767;
        private const short DefaultValue = 1;
        private const int EntriesOffset = 206;

        /// <summary>
        /// Header written at the start of every section: 34 shorts, which is 68 bytes, well inside
        /// the 206 bytes before the entries begin.
        /// </summary>
        private static readonly short[] HeaderPattern = new short[]
        {
            DefaultValue, DefaultValue,
            UnsetValue, UnsetValue, UnsetValue, UnsetValue,
            DefaultValue, DefaultValue, DefaultValue, DefaultValue, DefaultValue, DefaultValue,
            UnsetValue, UnsetValue, UnsetValue, UnsetValue,
            DefaultValue, DefaultValue,
            UnsetValue, UnsetValue, UnsetValue, UnsetValue, UnsetValue, UnsetValue, UnsetValue, UnsetValue,
            DefaultValue, DefaultValue, DefaultValue, DefaultValue, DefaultValue, DefaultValue, DefaultValue, DefaultValue
        };

        private static readonly short[] FiveValueEntry = new short[] { UnsetValue, UnsetValue, UnsetValue, UnsetValue, DefaultValue };
        private static readonly short[] SixValueEntry = new short[] { UnsetValue, UnsetValue, UnsetValue, UnsetValue, UnsetValue, DefaultValue };
        private static readonly short[] FourUnsetEntry = new short[] { UnsetValue, UnsetValue, UnsetValue, UnsetValue };
        private static readonly short[] SixUnsetEntry = new short[] { UnsetValue, UnsetValue, UnsetValue, UnsetValue, UnsetValue, UnsetValue };
        private static readonly short[] SevenUnsetEntry = new short[] { UnsetValue, UnsetValue, UnsetValue, UnsetValue, UnsetValue, UnsetValue, UnsetValue };
        private static readonly short[] SingleDefaultEntry = new short[] { DefaultValue };

        /// <summary>
        /// Every write in FillEntries goes through this pointer, so it must be non-null and cover
        /// the whole layout, up to byte 35312, before InitData runs.
        /// </summary>
        private unsafe Audiological200.TAudioSession* m_NoahAudio = null;

        private unsafe void Cleanup()
        {
            Audiological200.TAudioSession* tAudioSession = this.m_NoahAudio;
            if (tAudioSession != null)
            {
                Module1.delete(tAudioSession, 0x8d20);
                // Clearing the pointer after deletion makes a second Dispose call do nothing.
                this.m_NoahAudio = null;
            }
        }

        private unsafe void FinalCleanup()
        {
            Audiological200.TAudioSession* tAudioSession = this.m_NoahAudio;
            if (tAudioSession != null)
            {
                Module1.delete(tAudioSession, 0x8d20);
                this.m_NoahAudio = null;
            }
        }

        public Dictionary<int, FrequencyEntry> GetTHRCurve(audiogramSide eSide, ConductionEnum eConductionType)
        {
            Dictionary<int, FrequencyEntry> curve = this.InitializeScoreCurve();
            // A status of zero or more returns the filled curve, and a negative status returns
            // null.
            if (this.GetTHRCurve(eSide, eConductionType, curve) >= 0)
            {
                return curve;
            }
            return null;
        }

        public Dictionary<int, FrequencyEntry> GetMCLCurve(audiogramSide eSide)
        {
            Dictionary<int, FrequencyEntry> curve = this.InitializeScoreCurve();
            if (this.GetMCLCurve(eSide, curve) >= 0)
            {
                return curve;
            }
            return null;
        }

        public Dictionary<int, FrequencyEntry> GetUCLCurve(audiogramSide eSide)
        {
            Dictionary<int, FrequencyEntry> curve = this.InitializeScoreCurve();
            if (this.GetUCLCurve(eSide, curve) >= 0)
            {
                return curve;
            }
            return null;
        }

        /// <summary>
        /// Writes the pattern into count entries spaced stride bytes apart. With count 1 and stride
        /// 0 it writes the pattern once at offset. If the pattern is shorter than the stride, the
        /// remaining bytes of each entry are left as they were.
        /// </summary>
        private unsafe void FillEntries(int offset, int count, int stride, short[] pattern)
        {
            byte* start = (byte*)this.m_NoahAudio + offset;
            for (int i = 0; i < count; i++)
            {
                short* entry = (short*)(start + i * stride);
                for (int j = 0; j < pattern.Length; j++)
                {
                    entry[j] = pattern[j];
                }
            }
        }

        private void InitSection(int offset, int entryCount, int entrySize, short[] entryPattern)
        {
            // Header first, then the entries 206 bytes further on. Each section is therefore 206 +
            // entryCount × entrySize bytes long.
            this.FillEntries(offset, 1, 0, HeaderPattern);
            this.FillEntries(offset + EntriesOffset, entryCount, entrySize, entryPattern);
        }

        private void InitData()
        {
            // Each loop step equals its section size, so the sections sit back to back. For
            // example, 206 + 24 × 10 = 446, which gives 30 sections here before 13380. The
            // 192-entry section then ends at 13380 + 206 + 1920 = 15506.
            for (int offset = 0; offset < 13380; offset += 446)
            {
                this.InitSection(offset, 24, 10, FiveValueEntry);
            }
            this.InitSection(13380, 192, 10, FiveValueEntry);
            this.InitSection(15506, 24, 10, FiveValueEntry);
            for (int offset = 15952; offset < 16940; offset += 494)
            {
                this.InitSection(offset, 24, 12, SixValueEntry);
            }
            for (int offset = 16940; offset < 17928; offset += 494)
            {
                this.InitSection(offset, 24, 12, FourUnsetEntry);
                // Puts the DefaultValue in the sixth short, at byte 10 of each 12-byte entry. The
                // fifth short, at bytes 8 to 9, is not touched.
                this.FillEntries(offset + EntriesOffset + 10, 24, 12, SingleDefaultEntry);
            }
            for (int offset = 17928; offset < 19012; offset += 542)
            {
                this.InitSection(offset, 24, 14, SevenUnsetEntry);
            }
            for (int offset = 19012; offset < 20624; offset += 806)
            {
                this.InitSection(offset, 50, 12, SixUnsetEntry);
            }
            for (int offset = 20624; offset < 30176; offset += 398)
            {
                this.InitSection(offset, 24, 8, FourUnsetEntry);
            }
            // 206 + 1 × 8 = 214 per section, which gives 24 sections before the layout ends at
            // 35312.
            for (int offset = 30176; offset < 35312; offset += 214)
            {
                this.InitSection(offset, 1, 8, FourUnsetEntry);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // A true argument runs Cleanup, and false runs FinalCleanup. The two currently perform
            // the same deletion.
            if (disposing)
            {
                this.Cleanup();
                return;
            }
            this.FinalCleanup();
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Called after disposal so that the object is not also queued for finalization.
            GC.SuppressFinalize(this);
        }
    }
}
