using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Xunit;
using Zenrovio.AudiogramModule.Data;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.CounselingTools.HearingLossSimulator;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Standalone;
using NoahSide = Zenrovio.AudiogramModule.Data.Side;
using Side = Zenrovio.Hia.Audiology.Side;

namespace Zenrovio.Inspire.CounselingTools.Tests
{
    /// <summary>
    /// The hearing loss simulator shows the patient's audiogram, the normal one or a preset. Under Mono neither its
    /// view model (WPF brushes and controls) nor the counselling model beneath it (019's AppSettings stops at Windows'
    /// advapi32 when the model looks for its presets) nor 033's AudiogramManager (its check goes to the WPF dispatcher)
    /// loads, so this test takes the patient's audiogram where it reaches those classes, from the office system; the
    /// presets are read only by the model, so they are not tested here.
    /// </summary>
    public class HearingLossSimulatorTests
    {
        private static TonePoint Point(short frequency, short level)
        {
            TonePoint point = new TonePoint(frequency);
            point.Intensity1 = level;
            return point;
        }

        private static Dictionary<int, double> Levels(AudiogramCurve curve)
        {
            return curve.ToDictionary(p => p.Key, p => p.Value.Value);
        }

        [Fact]
        public void ThePatientsAudiogramReadsAsTheAudiogramTheSimulatorShows()
        {
            // The patient's thresholds as the audiogram module keeps them (NOAH's format), handed to the office system.
            SARoot.Instance.Initialize(new object[] { Path.Combine(Path.GetTempPath(), "hls-" + Guid.NewGuid().ToString("N")), null });
            SessionData session = new SessionData();
            session.UpdateThresholdCurve(PureToneAudiogramType.Air, NoahSide.Right, Point(500, 30));
            session.UpdateThresholdCurve(PureToneAudiogramType.Air, NoahSide.Right, Point(2000, 55));
            session.UpdateThresholdCurve(PureToneAudiogramType.Air, NoahSide.Left, Point(1000, 40));
            session.UpdateThresholdCurve(PureToneAudiogramType.Bone, NoahSide.Left, Point(1000, 25));
            IOfficeSystemClientlessAudiogramProvider provider = OfficeSystemManager.CurrentRoot.ClientlessAudiogramProvider;
            provider.UpdateClientlessAudiogramViaNOAHCompliantData(200, new DataConverter200().GetAudiogramData(session));

            // The audiogram manager reads this XML, and the counselling model copies its audiogram.
            Audiogram patient;
            using (MemoryStream stream = new MemoryStream())
            {
                provider.ClientlessAudiogram.AudiogramXml.Save(stream);
                stream.Seek(0, SeekOrigin.Begin);
                patient = Audiogram.DeserializeState(stream, "Audiogram");
            }
            Assert.Equal(new Dictionary<int, double> { { 500, 30 }, { 2000, 55 } }, Levels(patient.GetATLCurve(Side.Right)));
            Assert.Equal(new Dictionary<int, double> { { 1000, 40 } }, Levels(patient.GetATLCurve(Side.Left)));
            Assert.Equal(new Dictionary<int, double> { { 1000, 25 } }, Levels(patient.GetBoneThresholdCurve(Side.Left)));
        }

        [Fact]
        public void AnAudiometricCurveTakesACurvesPointsAndHidesOnlyItsExtensionPoints()
        {
            AudiometricCurve curve = new AudiometricCurve();
            curve.Add(new AudiometricPoint(125, 5, AudiogramPointType.NoResponse));
            curve.PopulateCurve(new Curve(new[] { 500, 1000 }, new[] { 20.0, 35.5 }));

            Assert.Equal("500,20:1000,35.5:", curve.ToString());
            Assert.All(curve, p => Assert.Equal(AudiogramPointDisplayType.Normal, p.AudiogramPointDisplayType));
            Assert.Equal(AudiogramPointDisplayType.NoResponse, new AudiometricPoint(4000, 120, AudiogramPointType.NoResponse).AudiogramPointDisplayType);
            Assert.Equal(AudiogramPointDisplayType.None, new AudiometricPoint(8000, 120, AudiogramPointType.NoResponse, true).AudiogramPointDisplayType);

            // Adding a range tells listeners once, and an empty range not at all.
            List<NotifyCollectionChangedAction> changes = new List<NotifyCollectionChangedAction>();
            curve.CollectionChanged += (sender, e) => changes.Add(e.Action);
            curve.AddRange(new[] { new AudiometricPoint(2000, 40, AudiogramPointType.Normal), new AudiometricPoint(4000, 50, AudiogramPointType.Normal) });
            curve.AddRange(new AudiometricPoint[0]);
            Assert.Equal(NotifyCollectionChangedAction.Reset, Assert.Single(changes));
            Assert.Equal(4, curve.Count);
            Assert.Throws<ArgumentNullException>(() => curve.AddRange(null));
        }
    }
}
