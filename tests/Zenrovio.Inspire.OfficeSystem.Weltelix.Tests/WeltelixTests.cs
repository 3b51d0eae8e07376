using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using AudioDataStandard;
using Gaes.GaesHub.IGaesService;
using Xunit;
using Zenrovio.Framework.Xml;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix.Tests
{
    public class WeltelixTests
    {
        private static HIMSAAudiometricStandardToneThresholdAudiogram Curve(SignalOutput_Type output, params TonePoints_Type[] points)
        {
            return new HIMSAAudiometricStandardToneThresholdAudiogram
            {
                AudMeasurementConditions = new AudioMetricMeasurementConditions_Type { StimulusSignalOutput = output },
                TonePoints = points
            };
        }

        private static TonePoints_Type Tone(int frequency, double level, PointStatus_Type status = PointStatus_Type.Normal)
        {
            return new TonePoints_Type { StimulusFrequency = frequency, StimulusLevel = level, TonePointStatus = status };
        }

        private static string[] Rows(OfficeSystemAudiogram audiogram)
        {
            return audiogram.AudiogramXml.DocumentElement.SelectNodes("Audiogram").Cast<XmlElement>()
                .Select(r => string.Join("|", r["Side"].InnerText, r["Curve"].InnerText, r["Key"].InnerText,
                    r["Value"].InnerText, r["AudiogramPointType"].InnerText))
                .ToArray();
        }

        private static WeltelixLibrary Library()
        {
            WeltelixLibrary.CreateInstance();
            return WeltelixLibrary.Instance;
        }

        // The job: the host's audiogram (HIMSA audiometric standard) becomes the program's audiogram XML.
        [Fact]
        public void HostAudiogramBecomesTheAudiogramXml()
        {
            var host = new HIMSAAudiometricStandard
            {
                ToneThresholdAudiogram = new[] { Curve(SignalOutput_Type.LeftEar, Tone(1000, 40), Tone(2000, 55)) }
            };
            var audiogram = NullOfficeSystemClientlessAudiogram.Instance;

            Library().GetLatestAudiogram(host, audiogram);

            Assert.Equal(new[] { "Left|ATLCurve|1000|40|Normal", "Left|ATLCurve|2000|55|Normal" }, Rows(audiogram));
        }

        [Fact]
        public void BoneAndUncomfortableCurvesKeepTheirSideAndOnlyNoResponseIsKept()
        {
            var host = new HIMSAAudiometricStandard
            {
                ToneThresholdAudiogram = new[] { Curve(SignalOutput_Type.RightBone, Tone(500, 20, PointStatus_Type.NoResponse)) },
                UncomfortableLevel = new[]
                {
                    new HIMSAAudiometricStandardUncomfortableLevel
                    {
                        AudMeasurementConditions = new AudioMetricMeasurementConditions_Type { StimulusSignalOutput = SignalOutput_Type.LeftBone },
                        TonePoints = new[] { Tone(4000, 95) }
                    }
                }
            };
            var audiogram = NullOfficeSystemClientlessAudiogram.Instance;

            Library().GetLatestAudiogram(host, audiogram);

            Assert.Equal(new[] { "Right|BoneThresholdCurve|500|20|NoResponse", "Left|UCLCurve|4000|95|Normal" }, Rows(audiogram));
        }

        private static byte[] Formatted(object graph)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, graph);
                return stream.ToArray();
            }
        }

        private static byte[] ActionInfo(OfficeSystemInfo info)
        {
            using (var mem = new MemoryStream())
            {
                var writer = new XmlTextWriter(mem, Encoding.UTF8);
                writer.WriteStartDocument();
                writer.WriteStartElement("ActionInfo");
                writer.WriteStartElement("Token");
                XmlTextSerializer.Serialize((OfficeSystemToken)info.Token, writer);
                writer.WriteEndElement();
                writer.WriteStartElement("Info");
                XmlTextSerializer.Serialize(info, writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
                return mem.ToArray();
            }
        }

        // A hub action holding the given private data, of a data type that the module stores its records under.
        private static GaesActionWrapper StoredAction(byte[] privateData)
        {
            var action = new Service().CreateEmptyAction();
            action.GaesDataType.Code = (ActionCode)129;
            action.PrivateDataBytes = privateData;
            return new GaesActionWrapper(action);
        }

        [Fact]
        public void StoredRecordGivesBackItsTokenAndOtherStoredTypesAreRefused()
        {
            var info = new OfficeSystemInfo(OfficeSystemType.Earmold) { Description = "Left earmold" };
            var stored = StoredAction(Formatted(new BinaryData { Info = ActionInfo(info), Item = new byte[0] }));

            Assert.Equal(info.Token.TokenID, Library().DeserializeToken(stored).TokenID);

            var foreign = StoredAction(Formatted(new ArrayList { "not a record" }));
            Assert.Null(Library().DeserializeToken(foreign));
        }

        // The root counts itself connected with the hub's answer to the module's registration, as its start does
        // (GaesRoot.Initialize, which asks 075's observer and so runs only with the WPF program).
        private static GaesModuleAPIWrapper RegisteredWithTheHub()
        {
            var api = new GaesModuleAPIWrapper();
            GaesRoot.Instance.IsConnectedToGaes = api.RegisterApplicationIntoGaesHub();
            return api;
        }

        private static void Disconnect(GaesModuleAPIWrapper api)
        {
            api.UnRegister();
            GaesRoot.Instance.IsConnectedToGaes = false;
        }

        // The job: the patient and session chosen in the hub are read by the module, and an action it adds to the
        // session is kept there as a copy.
        [Fact]
        public void PatientAndSessionChosenInTheHubAreReadAndAnAddedActionIsKept()
        {
            Hub.SelectPatient(new Patient { PatientId = 12, FirstName = "Jane", LastName = "Doe", BirthDate = new DateTime(1950, 3, 4) });
            Session session = Hub.OpenSession();

            var api = RegisteredWithTheHub();
            IAction added;
            try
            {
                Assert.True(GaesRoot.Instance.IsConnectedToGaes);
                Assert.Equal("Doe", api.CurrentPatient.LastName);
                Assert.Equal("Jane", api.CurrentPatient.FirstName);
                Assert.Equal(new DateTime(1950, 3, 4), api.CurrentPatient.BirthDate);
                Assert.Equal(session.CreationDate, api.CurrentSession.CreationDate);
                Assert.Equal(session.SessionId, api.CurrentSession.SessionId);

                added = api.CreateEmptyAction();
                added.OriginalAction.Description = "Audiogram";
                added.OriginalAction.GaesDataType.Code = ActionCode.NG_Audiogram;
                added.OriginalAction.GaesDataType.PublicFormat = 100;
                added.PublicData = "public";
                api.CurrentSession.Actions.Add(added);
            }
            finally
            {
                Disconnect(api);
            }

            var again = RegisteredWithTheHub();
            try
            {
                IAction kept = again.CurrentSession.Actions.GetAction(0);
                Assert.NotSame(added.OriginalAction, kept.OriginalAction);
                Assert.Equal("Audiogram", kept.Description);
                Assert.Equal(ActionCode.NG_Audiogram, kept.GaesDataType.Code);
                Assert.Equal(100, kept.GaesDataType.PublicFormat);
                Assert.Equal("public", kept.PublicData);
            }
            finally
            {
                Disconnect(again);
            }
        }

        // With no patient chosen in the hub the module reads no patient and no session (the start then sets no
        // session date).
        [Fact]
        public void WithNoPatientChosenTheModuleReadsNoPatientOrSession()
        {
            Hub.SelectPatient(null);

            var api = RegisteredWithTheHub();
            try
            {
                Assert.False(api.CurrentPatient.IsSet());
                Assert.Null(api.CurrentPatient.LastName);
                Assert.False(api.CurrentSession.IsSet());
                Assert.Equal(DateTime.MinValue, api.CurrentSession.CreationDate);
            }
            finally
            {
                Disconnect(api);
            }
        }

        // Before the module is registered with the hub (a standalone start) it asks the hub nothing, though a patient
        // is chosen there, and leaves the audiogram.
        [Fact]
        public void UnregisteredTheModuleGivesEmptyAnswersAndLeavesTheAudiogram()
        {
            Hub.SelectPatient(new Patient { PatientId = 13, FirstName = "John", LastName = "Roe" });
            Hub.OpenSession();

            var api = new GaesModuleAPIWrapper();
            Assert.False(GaesRoot.Instance.IsConnectedToGaes);
            Assert.False(api.CurrentPatient.IsSet());
            Assert.False(api.CurrentSession.IsSet());
            Assert.Equal(-1, api.GetLanguageLCID());

            var audiogram = NullOfficeSystemClientlessAudiogram.Instance;
            audiogram.SetAudiogramXml(null);
            Library().GetLatestAudiogram(audiogram);
            Assert.Null(audiogram.AudiogramXml);
        }
    }
}
