/*
 * Tests the audiogram session model and its two Noah record converters. Curves and speech results
 * are built in a SessionData, written to bytes by DataConverter100 or DataConverter200, and read
 * back. The tests also check the session's change events, its per-type limit, its XML view and the
 * private-data byte conversion. The helpers build tone points and left air-conduction curves, and
 * read a curve back as a map from frequency to level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zenrovio.AudiogramModule.Data;

public class AudiogramDataTests
{
    /// <summary>
    /// Builds a tone point at a frequency with only Intensity1 set; every other field keeps what
    /// TonePoint's constructor gives it.
    /// </summary>
    private static TonePoint Point(short freq, short intensity)
    {
        TonePoint point = new TonePoint(freq);
        point.Intensity1 = intensity;
        return point;
    }

    /// <summary>
    /// Takes alternating frequency and level values, so (500, 20, 1000, 35) gives two points; an
    /// odd count reads past the array end and throws IndexOutOfRangeException.
    /// </summary>
    private static SessionData SessionWithAirLeft(params short[] freqAndLevel)
    {
        SessionData session = new SessionData();
        for (int i = 0; i < freqAndLevel.Length; i += 2)
            session.UpdateThresholdCurve(PureToneAudiogramType.Air, Side.Left, Point(freqAndLevel[i], freqAndLevel[i + 1]));
        return session;
    }

    /// <summary>
    /// A repeated frequency makes ToDictionary throw, and a curve that comes back null makes Cast
    /// throw instead of giving an empty map.
    /// </summary>
    private static Dictionary<short, short> Levels(SessionData session, PureToneAudiogramType type, Side side)
    {
        return session.GetPointsForToneCurve(type, side).Cast<TonePoint>().ToDictionary(p => p.Freq1, p => p.Intensity1);
    }

    [Fact]
    public void Noah100RecordRoundTripKeepsCurvesAndSpeech()
    {
        SessionData session = SessionWithAirLeft(500, 20, 1000, 35, 4000, 60);
        session.UpdateThresholdCurve(PureToneAudiogramType.Bone, Side.Right, Point(1000, 15));
        session.UpdateThresholdCurve(PureToneAudiogramType.UCL, Side.Left, Point(2000, 95));
        SpeechAudiometryAudiogram srt = new SpeechAudiometryAudiogram(SpeechAudiogramType.SRT, new MeasuringCondition { SignalOutput1 = SignalOutput.ACR });
        // The round trip reads back Intensity1 40, Words 25 and ScorePct 85, so the last argument
        // is the score; the third, -32767, is not checked.
        srt.AddPoint(new SpeechPoint(40, 25, -32767, 85));
        session.AddSpeechAudiometryAudiogram(srt);

        byte[] data = new DataConverter100().GetAudiogramData(session);
        // The 100 record comes out two bytes longer than NOAH_STRUCT_100_SIZE, while the 200
        // record below is exactly its structure size.
        Assert.Equal(AudiogramDataConstants.NOAH_STRUCT_100_SIZE + 2, data.Length);

        SessionData read = new DataConverter100().SetAudiogramData(data);
        Assert.Equal(new Dictionary<short, short> { { 500, 20 }, { 1000, 35 }, { 4000, 60 } }, Levels(read, PureToneAudiogramType.Air, Side.Left));
        Assert.Equal(new Dictionary<short, short> { { 1000, 15 } }, Levels(read, PureToneAudiogramType.Bone, Side.Right));
        Assert.Equal(new Dictionary<short, short> { { 2000, 95 } }, Levels(read, PureToneAudiogramType.UCL, Side.Left));
        SpeechPoint speech = read.GetSpeechAudiometryAudiogram(SpeechAudiogramType.SRT, 0).GetPoint();
        Assert.Equal(new short[] { 40, 25, 85 }, new[] { speech.Intensity1, speech.Words, speech.ScorePct });
        // No MCL speech result was added, so the lookup gives null rather than an empty
        // collection.
        Assert.Null(read.GetSpeechAudiometryAudiograms(SpeechAudiogramType.MCL));
    }

    [Fact]
    public void Noah200RecordHasStandardSizeAndRoundTrips()
    {
        SessionData session = SessionWithAirLeft(250, 10, 8000, 70);
        session.UpdateThresholdCurve(PureToneAudiogramType.SFA, Side.Right, Point(1000, 30));

        byte[] data = new DataConverter200().GetAudiogramData(session);
        Assert.Equal(AudiogramDataConstants.NOAH_STRUCT_200_SIZE, data.Length);

        SessionData read = new DataConverter200().SetAudiogramData(data);
        Assert.Equal(new Dictionary<short, short> { { 250, 10 }, { 8000, 70 } }, Levels(read, PureToneAudiogramType.Air, Side.Left));
        // The aided sound-field curve comes back as SFA through its free-field outputs and Aided condition.
        Assert.Equal(new Dictionary<short, short> { { 1000, 30 } }, Levels(read, PureToneAudiogramType.SFA, Side.Right));
        // Only the aided curve was stored, so no plain sound-field curve exists on that side and
        // the lookup returns null.
        Assert.Null(read.GetPointsForToneCurve(PureToneAudiogramType.SF, Side.Right));
    }

    [Fact]
    public void SpeechResultWithoutAScoreComesBackWithoutAScoreFromBothRecordFormats()
    {
        SessionData session = SessionWithAirLeft(1000, 35);
        SpeechAudiometryAudiogram srt = new SpeechAudiometryAudiogram(SpeechAudiogramType.SRT, new MeasuringCondition { SignalOutput1 = SignalOutput.ACR });
        // The two-argument point carries no score, and both formats must give back UndefInt for it
        // rather than a number.
        srt.AddPoint(new SpeechPoint(40, 25));
        session.AddSpeechAudiometryAudiogram(srt);

        SessionData read100 = new DataConverter100().SetAudiogramData(new DataConverter100().GetAudiogramData(session));
        SessionData read200 = new DataConverter200().SetAudiogramData(new DataConverter200().GetAudiogramData(session));

        Assert.Equal(AudiogramDataConstants.UndefInt, read100.GetSpeechAudiometryAudiogram(SpeechAudiogramType.SRT, 0).GetPoint().ScorePct);
        Assert.Equal(AudiogramDataConstants.UndefInt, read200.GetSpeechAudiometryAudiogram(SpeechAudiogramType.SRT, 0).GetPoint().ScorePct);
    }

    [Fact]
    public void ShortRecordsAreRejected()
    {
        // Each converter refuses a record too short for its format with its own exception type:
        // ArgumentException from the 100 reader, and AudiogramDataException from the 200 reader
        // when given a record of the 100 size.
        Assert.Throws<ArgumentException>(() => new DataConverter100().SetAudiogramData(new byte[100]));
        Assert.Throws<AudiogramDataException>(() => new DataConverter200().SetAudiogramData(new byte[AudiogramDataConstants.NOAH_STRUCT_100_SIZE]));
    }

    [Fact]
    public void PureToneAverageFollowsThe500To2000HzThresholds()
    {
        SessionData session = new SessionData();
        List<PureToneAverageEventArgs> averages = new List<PureToneAverageEventArgs>();
        session.PureToneAverageChanged += (s, e) => averages.Add(e);

        // The event fires only once 500, 1000 and 2000 Hz all have a threshold, and the average is
        // rounded to the nearest whole level.
        session.UpdateThresholdCurve(PureToneAudiogramType.Air, Side.Right, Point(500, 20));
        session.UpdateThresholdCurve(PureToneAudiogramType.Air, Side.Right, Point(1000, 25));
        Assert.Empty(averages);                                        // incomplete: still undefined

        session.UpdateThresholdCurve(PureToneAudiogramType.Air, Side.Right, Point(2000, 35));
        session.UpdateThresholdCurve(PureToneAudiogramType.Air, Side.Right, Point(4000, 80)); // not part of the average
        // One event after four updates shows that the 4000 Hz point, which leaves the average
        // unchanged, raised none.
        Assert.Single(averages);
        Assert.Equal(27, averages[0].PureToneAverage);                 // 80 / 3 = 26.67
        Assert.Equal(Side.Right, averages[0].Side);
        Assert.Equal(PureToneAudiogramType.Air, averages[0].CurveType);

        session.UpdateThresholdCurve(PureToneAudiogramType.Air, Side.Right, Point(1000, 40));
        Assert.Equal(32, averages[1].PureToneAverage);                 // 95 / 3 = 31.67

        // Deleting the 500 Hz point breaks the three-frequency set, so the next event carries the
        // undefined average while 1000, 2000 and 4000 Hz remain.
        session.UpdateThresholdCurve(PureToneAudiogramType.Air, Side.Right, new TonePoint(500)); // -32767 removes
        Assert.Equal(-32767, averages[2].PureToneAverage);
        Assert.Equal(3, session.GetPointCountForCurve(PureToneAudiogramType.Air, Side.Right));
    }

    [Fact]
    public void CurveChangesRaiseEventsAndKeepOneCurvePerKey()
    {
        SessionData session = new SessionData();
        List<PureToneAudiogramChangedEventArgs> changes = new List<PureToneAudiogramChangedEventArgs>();
        session.PureToneAudiogramChanged += (s, e) => changes.Add(e);

        // Updates for the same curve type and side change one stored curve in place: the first
        // adds it, the second changes its 1000 Hz level, and the third matches and raises nothing.
        session.UpdateThresholdCurve(PureToneAudiogramType.MCL, Side.Left, Point(1000, 60));
        session.UpdateThresholdCurve(PureToneAudiogramType.MCL, Side.Left, Point(1000, 65));  // same point updated
        session.UpdateThresholdCurve(PureToneAudiogramType.MCL, Side.Left, Point(1000, 65));  // no change, no event

        Assert.Equal(2, changes.Count);
        Assert.All(changes, c => Assert.Equal(PureToneAudiogramType.MCL, c.CurveType));
        Assert.Single(session.GetToneMCLAudiograms());
        Assert.Equal(65, ((TonePoint)session.GetPointsForToneCurve(PureToneAudiogramType.MCL, Side.Left)[0]).Intensity1);
        Assert.Empty(session.GetToneTHRAudiograms());
    }

    [Fact]
    public void SpeechResultsAreLimitedToTwelvePerType()
    {
        SessionData session = new SessionData();
        int changes = 0;
        session.SpeechAudiogramChanged += (s, e) => changes++;
        // Twelve WR results fill that type; the limit is counted per type, so UCL can still be
        // added.
        for (int i = 0; i < 12; i++)
            session.AddSpeechAudiometryAudiogram(new SpeechAudiometryAudiogram(SpeechAudiogramType.WR, new MeasuringCondition()));

        Assert.False(session.CanAddSpeechAudiometryAudiogram(SpeechAudiogramType.WR));
        Assert.True(session.CanAddSpeechAudiometryAudiogram(SpeechAudiogramType.UCL));
        Assert.Throws<AudiogramDataException>(() =>
            session.AddSpeechAudiometryAudiogram(new SpeechAudiometryAudiogram(SpeechAudiogramType.WR, new MeasuringCondition())));

        // Changing a point in a result the session already holds still reaches the session's
        // SpeechAudiogramChanged event.
        session.GetSpeechAudiometryAudiogram(SpeechAudiogramType.WR, 3).AddPoint(new SpeechPoint(50, 10));
        Assert.Equal(14, changes);                                   // 12 adds + 2 changed point values
    }

    [Fact]
    public void AudiogramXmlListsCurvesWithMeasuringConditionAndPoints()
    {
        SessionData session = SessionWithAirLeft(1000, 30);
        session.UpdateThresholdCurve(PureToneAudiogramType.UCL, Side.Right, Point(1000, 100));

        // The left air curve appears as ToneTHRAudiogram with SignalOutput1 ACL in its measuring
        // condition, and the UCL curve as ToneUCLAudiogram; each point carries Freq1 and
        // Intensity1 as attributes.
        System.Xml.XmlDocument doc = session.ToneAugiogramsAsXml();

        System.Xml.XmlElement thr = (System.Xml.XmlElement)doc.SelectSingleNode("/Audiogram/ToneTHRAudiogram");
        Assert.Equal("ACL", thr.SelectSingleNode("MeasCond/@SignalOutput1").Value);
        Assert.Equal("30", thr.SelectSingleNode("TonePoint[@Freq1='1000']/@Intensity1").Value);
        Assert.NotNull(doc.SelectSingleNode("/Audiogram/ToneUCLAudiogram/TonePoint[@Intensity1='100']"));
    }

    [Fact]
    public void PrivateDataConvertsToOldAndBackToTheSameBytes()
    {
        // Converting the BinaryFormatter bytes to the old form and back must give identical bytes.
        PrivateData data = new PrivateData { Comments = "Retest in six months", EvaluationDate = new DateTime(2020, 3, 4) };
        byte[] stored;
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
        {
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, data);
            stored = stream.ToArray();
        }

        Assert.Equal(stored, PrivateDataConverter.ConvertOldToNew(PrivateDataConverter.ConvertNewToOld(stored)));
    }
}
