/*
 * Each test loads a fresh version 6 fitting record from MinimalV6 through Load, changes it through
 * IFittingMdaV6, and reads it back either directly or after a trip through XML (Xml, then Load) or
 * raw bytes (GetBuffer, then CreateFromBuffer). The tests share no record, so their order does not
 * matter. Together they cover putting an audiogram into the record, clamping levels, undo
 * serialization, real-ear input levels, copying per-memory fields and buffer round trips.
 */
using System.IO;
using System.Text;
using System.Xml;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument.Tests
{
    public class FittingMdaTests
    {
        /// <summary>
        /// Holds only the version fields and a side, which is enough for Load's cast to
        /// IFittingMdaV6 to succeed.
        /// </summary>
        private const string MinimalV6 = "<FittingMDA><DevelopmentVersion>1</DevelopmentVersion><ReleaseVersion>6</ReleaseVersion><Side>3</Side></FittingMDA>";

        private static IFittingMdaV6 Load(string xml)
        {
            // The cast throws InvalidCastException if CreateFromXml returns a record that is not
            // IFittingMdaV6.
            return (IFittingMdaV6)FittingMdaBase.CreateFromXml(XmlReader.Create(new StringReader(xml)));
        }

        private static string Xml(IFittingMda mda, bool forUndo = false)
        {
            var sb = new StringBuilder();
            // Disposing the writer at the end of the using block flushes its buffered output into
            // sb, so ToString must come after the block.
            using (var writer = XmlWriter.Create(sb))
            {
                // The undo form is the one the undo test expects to leave out the audiogram
                // thresholds.
                if (forUndo) mda.WriteXmlForUndo(writer); else mda.WriteXml(writer);
            }
            return sb.ToString();
        }

        private static Audiogram LeftAudiogram()
        {
            var audiogram = new Audiogram();
            var atl = new AudiogramCurve();
            atl[500] = new AudiogramPoint(30);
            // 1000 Hz is left unset on purpose, so the round trip can be checked not to add
            // frequencies that were never put in.
            atl[4000] = new AudiogramPoint(125, AudiogramPointType.NoResponse);
            audiogram.SetATLCurve(Side.Left, atl);
            return audiogram;
        }

        [Fact]
        public void AudiogramPutIntoTheMdaSurvivesTheXmlRoundTrip()
        {
            IFittingMdaV6 mda = Load(MinimalV6);
            mda.PutAudiogramIntoMDA(LeftAudiogram(), Side.Left);

            // Writing the record to XML and loading it again checks that the values survive
            // serialization, not just that they sit in memory.
            IFittingMdaV6 reloaded = Load(Xml(mda));
            AudiogramCurve atl = reloaded.GetAudiogramCopy().GetATLCurve(Side.Left);

            Assert.Equal(Side.Left, reloaded.Side);
            Assert.Equal(30, atl[500].Value);
            Assert.Equal(125, atl[4000].Value);
            Assert.Equal(AudiogramPointType.NoResponse, atl[4000].AudiogramPointType);
            Assert.False(atl.ContainsKey(1000));
        }

        [Fact]
        public void LevelsAreRoundedToTheFiveDbStepAndLimitedToTheAudiogramRange()
        {
            IFittingMdaV6 mda = Load(MinimalV6);
            var audiogram = new Audiogram();
            var atl = new AudiogramCurve();
            // Worked example: the test expects 42 to be stored as 40 (the nearest 5 dB step), 150
            // to be limited to MAX_AUDIOGRAM_LEVEL_VALUE, and -30 to be raised to
            // MIN_AUDIOGRAM_LEVEL_VALUE.
            atl[250] = new AudiogramPoint(42);
            atl[500] = new AudiogramPoint(150);
            atl[1000] = new AudiogramPoint(-30);
            audiogram.SetATLCurve(Side.Left, atl);

            mda.PutAudiogramIntoMDA(audiogram, Side.Left);
            AudiogramCurve stored = mda.GetAudiogramCopy().GetATLCurve(Side.Left);

            Assert.Equal(40, stored[250].Value);
            Assert.Equal(Audiogram.MAX_AUDIOGRAM_LEVEL_VALUE, stored[500].Value);
            Assert.Equal(Audiogram.MIN_AUDIOGRAM_LEVEL_VALUE, stored[1000].Value);
        }

        [Fact]
        public void UndoKeepsTheAudiogramAndRestoresTheOtherFields()
        {
            IFittingMdaV6 mda = Load(MinimalV6);
            mda.PutAudiogramIntoMDA(LeftAudiogram(), Side.Left);
            mda.VentID = 3;
            // The snapshot holds VentID 3, and the test expects it to carry no AudiogramThreshold
            // element.
            string undoXml = Xml(mda, forUndo: true);
            Assert.DoesNotContain("AudiogramThreshold", undoXml);

            // Both fields change after the snapshot, so restoring from it is visible on VentID,
            // while the audiogram keeps the empty one put in here.
            mda.VentID = 7;
            mda.PutAudiogramIntoMDA(new Audiogram(), Side.Left);
            bool raised = false;
            mda.FittingMDADeserializedForUndo += (s, e) => raised = true;
            // The test expects the event to be raised, VentID to return to 3, and the audiogram to
            // stay the empty one.
            mda.DeserializeIntoForUndo(XmlReader.Create(new StringReader(undoXml)));

            Assert.True(raised);
            Assert.Equal(3, mda.VentID);
            Assert.Empty(mda.GetAudiogramCopy().GetATLCurve(Side.Left));
        }

        [Fact]
        public void RealEarInputLevelsAreStoredInFiveDbStepsWithinTheirRange()
        {
            IFittingMdaV6 mda = Load(MinimalV6);
            // These are the values before anything is set.
            Assert.Equal(50, mda.SoftAREInputLevel);
            Assert.Equal(65, mda.AverageAREInputLevel);

            // Worked example: 57 is expected to read back as 55, and 95 to be limited to 80 for
            // the average level; Loud is never set and reads 90.
            mda.SoftAREInputLevel = 57;
            mda.AverageAREInputLevel = 95;

            Assert.Equal(55, mda.GetAREInputLevelFromEnum(InputLevel.Soft));
            Assert.Equal(80, mda.GetAREInputLevelFromEnum(InputLevel.Average));
            Assert.Equal(90, mda.GetAREInputLevelFromEnum(InputLevel.Loud));
        }

        [Fact]
        public void MemorySpecificFieldsCopyFromOneMemoryToAnother()
        {
            var mda = (FittingMdaBase)Load(MinimalV6);
            var v6 = (IFittingMdaV6)mda;
            v6.SetMemoryEnvironment(1, (MemoryEnvironment)3);
            v6.SetMusicAdaptationLevel(1, 2);

            // Copies memory 1's per-memory fields into memory 6, and the test expects memory 8 to
            // be rejected with AudiologyException.
            mda.SetFittingMDAMemorySpecificFields(6, mda.GetFittingMDAMemorySpecificFields(1));

            Assert.Equal((MemoryEnvironment)3, v6.GetMemoryEnvironment(6));
            Assert.Equal(2, v6.GetMusicAdaptationLevel(6));
            Assert.Throws<AudiologyException>(() => mda.GetFittingMDAMemorySpecificFields(8));
        }

        [Fact]
        public void NewV6RecordReadBackFromItsBufferKeepsVersionAndValues()
        {
            IFittingMdaV6 mda = (IFittingMdaV6)FittingMdaBase.CreateNewV6();
            mda.Side = Side.Right;

            // CreateFromBuffer must recognise a version 6 record from its bytes alone and return
            // the V6 type with the side that was set.
            IFittingMda read = FittingMdaBase.CreateFromBuffer(new Zenrovio.Framework.IO.ByteBuffer(mda.GetBuffer()));

            Assert.IsAssignableFrom<IFittingMdaV6>(read);
            Assert.Equal(6u, read.ReleaseVersion);
            Assert.Equal(Side.Right, ((IFittingMdaV6)read).Side);
        }
    }
}
