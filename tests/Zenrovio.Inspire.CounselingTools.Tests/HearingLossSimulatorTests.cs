using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;
using Zenrovio.AudiogramModule.Data;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.CounselingTools.HearingLossSimulator;
using Zenrovio.Inspire.Framework.MVC;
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
    /// loads, so this test takes the audiograms where they reach those classes: the patient's from the office system,
    /// and the presets from the file that ships for the model.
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
        public void ThePatientsAudiogramAndThePresetsReadAsTheAudiogramsTheSimulatorShows()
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

            // The presets file, read as the model reads it: one audiogram for every preset that the simulator lists.
            XmlDocument presetData = new XmlDocument();
            presetData.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AudiogramPresetData.xml"));
            Dictionary<AudiogramPresetType, Audiogram> presets = new Dictionary<AudiogramPresetType, Audiogram>();
            foreach (XmlNode presetNode in presetData.SelectNodes("//Preset"))
            {
                DataSet ds = new DataSet("FittingAudiogram");
                ds.ReadXml(new StringReader(presetNode.InnerXml), XmlReadMode.ReadSchema);
                presets.Add((AudiogramPresetType)Enum.Parse(typeof(AudiogramPresetType), presetNode.Attributes.GetNamedItem("Name").Value), Audiogram.DeserializeState(ds, null));
            }
            Assert.Equal(Enum.GetValues(typeof(AudiogramPresetType)).Cast<AudiogramPresetType>().Skip(2), presets.Keys.OrderBy(k => k));

            // A preset's shape is on its right ear, which the view model applies to either ear.
            AudiogramCurve notched = presets[AudiogramPresetType.Notched].GetATLCurve(Side.Right);
            Assert.True(notched[4000].Value > notched[2000].Value && notched[4000].Value > notched[8000].Value);
            AudiogramCurve rising = presets[AudiogramPresetType.RisingSevere].GetATLCurve(Side.Right);
            Assert.True(rising[250].Value > rising[8000].Value && rising[8000].Value >= 60);
            Assert.Empty(presets[AudiogramPresetType.Notched].GetATLCurve(Side.Left));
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
