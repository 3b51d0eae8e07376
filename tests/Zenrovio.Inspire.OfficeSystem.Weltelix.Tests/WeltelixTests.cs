/*
 * Checks that the module turns a host audiogram into rows of audiogram XML, gets a token back from
 * a record stored in a hub action, and reads the patient and session chosen in the hub. Small
 * builders make the host curves and tone points, serialize a record into an action's private data,
 * and flatten the produced XML into pipe-joined strings so that each test compares plain arrays.
 * The tests share process-wide singletons (the library instance, the root, the null audiogram and
 * the hub's chosen patient), so a test that needs hub state sets it before calling the module.
 * Tests that register or initialize undo it in a finally block.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using AudioDataStandard;
using Gaes.GaesHub.IGaesService;
using Microsoft.Win32;
using Xunit;
using Zenrovio.Framework.Xml;
using Zenrovio.Inspire.Host.AlriTo;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Action = Gaes.GaesHub.IGaesService.Action;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix.Tests
{
    public class WeltelixTests
    {
        /// <summary>
        /// Only the stimulus output is set in the measurement conditions; the first two tests show
        /// that this output alone decides Side and Curve, LeftEar giving Left and ATLCurve, and
        /// RightBone giving Right and BoneThresholdCurve.
        /// </summary>
        private static HIMSAAudiometricStandardToneThresholdAudiogram Curve(SignalOutput_Type output, params TonePoints_Type[] points)
        {
            return new HIMSAAudiometricStandardToneThresholdAudiogram
            {
                AudMeasurementConditions = new AudioMetricMeasurementConditions_Type { StimulusSignalOutput = output },
                TonePoints = points
            };
        }

        /// <summary>
        /// Status defaults to Normal, which ends up as the last field of a row; NoResponse is
        /// passed explicitly where a test needs it carried through.
        /// </summary>
        private static TonePoints_Type Tone(int frequency, double level, PointStatus_Type status = PointStatus_Type.Normal)
        {
            return new TonePoints_Type { StimulusFrequency = frequency, StimulusLevel = level, TonePointStatus = status };
        }

        /// <summary>
        /// Each Audiogram child of the root becomes Side|Curve|Key|Value|AudiogramPointType, in
        /// document order, so Tone(1000, 40) on LeftEar reads "Left|ATLCurve|1000|40|Normal"; a row
        /// that lacks any of these five elements throws a NullReferenceException, because the
        /// indexer returns null.
        /// </summary>
        private static string[] Rows(OfficeSystemAudiogram audiogram)
        {
            return audiogram.AudiogramXml.DocumentElement.SelectNodes("Audiogram").Cast<XmlElement>()
                .Select(r => string.Join("|", r["Side"].InnerText, r["Curve"].InnerText, r["Key"].InnerText,
                    r["Value"].InnerText, r["AudiogramPointType"].InnerText))
                .ToArray();
        }

        /// <summary>
        /// CreateInstance runs before Instance is read, so the singleton exists whichever test runs
        /// first.
        /// </summary>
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
            // The module writes into this shared instance, so the result is read back from the
            // same object and not from a return value.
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

            // Rows from the threshold curve come before those from the uncomfortable-level block,
            // and each keeps the side of its own output.
            Assert.Equal(new[] { "Right|BoneThresholdCurve|500|20|NoResponse", "Left|UCLCurve|4000|95|Normal" }, Rows(audiogram));
        }

        /// <summary>
        /// These bytes become the private data of a hub action, which DeserializeToken reads back,
        /// so both sides must use this binary format.
        /// </summary>
        private static byte[] Formatted(object graph)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, graph);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The document has an ActionInfo root holding Token and then Info; the cast means an info
        /// whose Token is not an OfficeSystemToken throws InvalidCastException here.
        /// </summary>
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
                // The writer buffers its output, so without Flush the stream would hold only part
                // of the document when ToArray copies it.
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
            // Item is left empty because the test reads back only the token from the Info
            // document.
            var stored = StoredAction(Formatted(new BinaryData { Info = ActionInfo(info), Item = new byte[0] }));

            Assert.Equal(info.Token.TokenID, Library().DeserializeToken(stored).TokenID);

            // The data type code is the same but the private data is an ArrayList instead of a
            // record, and DeserializeToken answers with null instead of throwing.
            var foreign = StoredAction(Formatted(new ArrayList { "not a record" }));
            Assert.Null(Library().DeserializeToken(foreign));
        }

        // The root counts itself connected with the hub's answer to the module's registration, as its start does
        // (GaesRoot.Initialize, which runs once in a process).
        private static GaesModuleAPIWrapper RegisteredWithTheHub()
        {
            var api = new GaesModuleAPIWrapper();
            // The flag follows the registration result, so a failed registration leaves the root
            // disconnected.
            GaesRoot.Instance.IsConnectedToGaes = api.RegisterApplicationIntoGaesHub();
            return api;
        }

        private static void Disconnect(GaesModuleAPIWrapper api)
        {
            api.UnRegister();
            // The flag is cleared after UnRegister so that a later test starts disconnected, as
            // the unregistered test asserts.
            GaesRoot.Instance.IsConnectedToGaes = false;
        }

        // The job: started from the hub as Zenrovio.Inspire.Host.AlriTo starts it ("/WeltelixHub", the hub installed), the module reads the patient
        // and session chosen there, and an item it saves is kept in the session, where the module finds it again.
        [Fact]
        public void PatientAndSessionChosenInTheHubAreReadAndASavedItemIsFoundAgain()
        {
            // The key is created under the local machine hive, which needs rights to write there,
            // and the using block closes it before the hub is used.
            using (RegistryKey installed = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\GAES\GAESHUB"))
            {
                installed.SetValue("Installed", 1, RegistryValueKind.DWord);
            }
            // Patient and session are set in the hub before Initialize, because the assertions
            // that follow read them straight from the root.
            Hub.SelectPatient(new Patient { PatientId = 12, FirstName = "Jane", LastName = "Doe", BirthDate = new DateTime(1950, 3, 4) });
            Session session = Hub.OpenSession();
            // The module ID and the document type GUID are the two start arguments, in that order.
            IManufacturerInfo inspire = ManufacturerInfos.Instance.GetByModuleID((int)ModuleIDEnum.ZenrovioFitting);
            GaesRoot.Instance.UIObserver = new WeltelixOfficeSystemObserver();
            // An observer is set and standalone is switched off, so the root starts as if launched
            // from the hub.
            GaesRoot.Instance.IsLaunchedAsStandalone = false;
            try
            {
                Assert.True(GaesRoot.Instance.Initialize(new object[] { inspire.ModuleID, inspire.DocumentType_HIMSA_GUID }));
                Assert.Equal("Doe", GaesRoot.Instance.CurrentClient.LastName);
                Assert.Equal("Jane", GaesRoot.Instance.CurrentClient.FirstName);
                Assert.Equal(new DateTime(1950, 3, 4), GaesRoot.Instance.CurrentClient.BirthDate);
                // Only the date part of the session's creation time is compared, matching the date
                // the root keeps.
                Assert.Equal(session.CreationDate.Date, GaesRoot.Instance.CurrentSessionDate);

                IOfficeSystemEarmold earmold = GaesRoot.Instance.CreateEarmold();
                try
                {
                    earmold.Save();
                }
                catch (FileNotFoundException e) when (e.FileName.StartsWith("PresentationFramework"))
                {
                    // Under Mono the save stops once the hub has kept the action: its announcement reaches the
                    // module's audiogram, whose handler names WPF (see the README).
                }

                // Single fails unless the save left exactly one action in the session, and Same
                // requires that the lookup by the earmold's token returns that very object.
                Assert.Same(session.Actions.Cast<Action>().Single(), WeltelixLibrary.Instance.FindAction((OfficeSystemToken)earmold.Token).OriginalAction);
            }
            finally
            {
                // Shutdown runs even when an assertion fails, which leaves the shared root stopped
                // for the other tests.
                GaesRoot.Instance.Shutdown();
            }
        }

        // With no patient chosen in the hub the module reads no patient and no session (the start then sets no
        // session date).
        [Fact]
        public void WithNoPatientChosenTheModuleReadsNoPatientOrSession()
        {
            // Clearing the selection before registering means the registration finds no patient.
            Hub.SelectPatient(null);

            var api = RegisteredWithTheHub();
            try
            {
                // With nothing chosen, IsSet is false and the fields keep their defaults: LastName
                // is null and CreationDate is DateTime.MinValue.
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
            // A patient and a session exist, so the empty answers below come from the missing
            // registration and not from an empty hub.
            Hub.SelectPatient(new Patient { PatientId = 13, FirstName = "John", LastName = "Roe" });
            Hub.OpenSession();

            var api = new GaesModuleAPIWrapper();
            // This holds only if earlier tests left the flag false, which Disconnect and Shutdown
            // are there to ensure.
            Assert.False(GaesRoot.Instance.IsConnectedToGaes);
            Assert.False(api.CurrentPatient.IsSet());
            Assert.False(api.CurrentSession.IsSet());
            Assert.Equal(-1, api.GetLanguageLCID());

            var audiogram = NullOfficeSystemClientlessAudiogram.Instance;
            // The XML is cleared first, so null afterwards shows that this overload, which takes
            // no host audiogram, wrote nothing.
            audiogram.SetAudiogramXml(null);
            Library().GetLatestAudiogram(audiogram);
            Assert.Null(audiogram.AudiogramXml);
        }
    }
}
