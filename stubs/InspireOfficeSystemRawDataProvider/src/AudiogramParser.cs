// Stand-in for the native half of InspireOfficeSystemRawDataProvider's AudiogramParser (C++/CLI over the NOAH host's audiological data SDK): it reads the public NOAH audiogram record with the program's own record converters (Zenrovio.AudiogramModule.Data) instead.
using System;
using System.Collections;
using System.Collections.Generic;
using Zenrovio.AudiogramModule.Data;

namespace InspireOfficeSystemRawDataProvider
{
    public enum audiogramSide
    {
        LEFT,
        RIGHT,
        BINAURAL
    }

    public enum ConductionEnum
    {
        AC,
        BC
    }

    /// <summary>
    /// One measured point of a curve: the level, and whether it was masked or brought no response.
    /// </summary>
    public class FrequencyEntry
    {
        public double Score { get; set; }

        public bool IsMasked { get; set; }

        public bool IsNoResponse { get; set; }
    }

    /// <summary>
    /// Reads the curves and speech results of a NOAH audiogram record (format 200, else 100). A curve maps
    /// each measured frequency to its entry; a speech value that was not measured is -32767, NOAH's unset
    /// value. A masked point carries an Intensity2 of 0 and a no-response point its NoResponse status, as
    /// Zenrovio.Inspire.GlobalViews.WPF's audiogram editor writes them; a binaural speech result holds the left ear in Intensity1 and
    /// the right in Intensity2.
    /// </summary>
    public class AudiogramParser : IDisposable
    {
        private SessionData _session;

        public void SetBlob(int format, byte[] blob)
        {
            _session = blob == null ? null
                : format == AudiogramDataConstants.NOAH_DATA_FMT_CODE_200 ? new DataConverter200().SetAudiogramData(blob)
                : new DataConverter100().SetAudiogramData(blob);
        }

        public Dictionary<int, FrequencyEntry> GetTHRCurve(audiogramSide eSide, ConductionEnum eConductionType)
        {
            return GetCurve(eConductionType == ConductionEnum.AC ? PureToneAudiogramType.Air : PureToneAudiogramType.Bone, eSide);
        }

        public Dictionary<int, FrequencyEntry> GetMCLCurve(audiogramSide eSide)
        {
            return GetCurve(PureToneAudiogramType.MCL, eSide);
        }

        public Dictionary<int, FrequencyEntry> GetUCLCurve(audiogramSide eSide)
        {
            return GetCurve(PureToneAudiogramType.UCL, eSide);
        }

        public double GetSpeechSRTPoint(audiogramSide eSide)
        {
            return GetSpeechValue(SpeechAudiogramType.SRT, eSide, p => p.Intensity1);
        }

        public double GetSpeechMCLPoint(audiogramSide eSide)
        {
            return GetSpeechValue(SpeechAudiogramType.MCL, eSide, p => p.Intensity1);
        }

        public double GetSpeechUCLPoint(audiogramSide eSide)
        {
            return GetSpeechValue(SpeechAudiogramType.UCL, eSide, p => p.Intensity1);
        }

        public double GetSpeechWRSPercentPoint(audiogramSide eSide)
        {
            return GetSpeechValue(SpeechAudiogramType.WR, eSide, p => p.ScorePct);
        }

        public double GetSpeechWRSLevelPoint(audiogramSide eSide)
        {
            return GetSpeechValue(SpeechAudiogramType.WR, eSide, p => p.Intensity1);
        }

        public double GetSpeechMCLBinauralPoint(audiogramSide eSide)
        {
            return GetBinauralSpeechValue(SpeechAudiogramType.MCL, eSide);
        }

        public double GetSpeechUCLBinauralPoint(audiogramSide eSide)
        {
            return GetBinauralSpeechValue(SpeechAudiogramType.UCL, eSide);
        }

        public double GetSpeechWRSLevelBinauralPoint(audiogramSide eSide)
        {
            return GetBinauralSpeechValue(SpeechAudiogramType.WR, eSide);
        }

        public void Dispose()
        {
            _session = null;
        }

        private Dictionary<int, FrequencyEntry> GetCurve(PureToneAudiogramType curveType, audiogramSide eSide)
        {
            Dictionary<int, FrequencyEntry> curve = new Dictionary<int, FrequencyEntry>();
            ArrayList points = _session == null || eSide == audiogramSide.BINAURAL ? null
                : _session.GetPointsForToneCurve(curveType, eSide == audiogramSide.LEFT ? Side.Left : Side.Right);
            if (points != null)
            {
                foreach (TonePoint point in points)
                {
                    if (point.Intensity1 != AudiogramDataConstants.UndefInt)
                    {
                        curve[point.Freq1] = new FrequencyEntry { Score = point.Intensity1, IsMasked = point.Intensity2 == 0, IsNoResponse = point.Status == PointStatus.NoResponse };
                    }
                }
            }
            return curve;
        }

        private double GetSpeechValue(SpeechAudiogramType type, audiogramSide eSide, Func<SpeechPoint, short> value)
        {
            SignalOutput output = eSide == audiogramSide.LEFT ? SignalOutput.ACL : eSide == audiogramSide.RIGHT ? SignalOutput.ACR : SignalOutput.Binaural;
            SpeechPoint point = FindSpeechPoint(type, output);
            return point == null ? AudiogramDataConstants.UndefInt : value(point);
        }

        private double GetBinauralSpeechValue(SpeechAudiogramType type, audiogramSide eSide)
        {
            SpeechPoint point = FindSpeechPoint(type, SignalOutput.Binaural);
            if (point == null || eSide == audiogramSide.BINAURAL)
            {
                return AudiogramDataConstants.UndefInt;
            }
            return eSide == audiogramSide.LEFT ? point.Intensity1 : point.Intensity2;
        }

        /// <summary>
        /// The first result of that type measured on that output, as the editor reads them.
        /// </summary>
        private SpeechPoint FindSpeechPoint(SpeechAudiogramType type, SignalOutput output)
        {
            ArrayList audiograms = _session == null ? null : _session.GetSpeechAudiometryAudiograms(type);
            if (audiograms != null)
            {
                foreach (SpeechAudiometryAudiogram audiogram in audiograms)
                {
                    if (audiogram.MeasCond.SignalOutput1 == output)
                    {
                        return audiogram.GetPoint();
                    }
                }
            }
            return null;
        }
    }
}
