/*
 * Checks fitting state classes one rule each: the enabled-position bounds of an adjustment, a
 * curve wrapper tied to the audiogram it came from, read-complete flags with no instrument, and
 * the XML round trip of real-time captures.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Tests
{
    public class FittingStateTests
    {
        [Fact]
        public void Min_and_max_enabled_positions_are_the_lowest_and_highest_enabled()
        {
            var adjustment = new FittingAdjustment("Choice", new[] { "a", "b", "c", "d" });
            // Positions 0 to 3; with 0 disabled the lowest enabled is 1 and the highest stays 3.
            adjustment.Enable(0, false);

            Assert.Equal(1, adjustment.MinEnabledPosition);
            Assert.Equal(3, adjustment.MaxEnabledPosition);
        }

        // A curve wrapper handed out before the audiogram was replaced edits only the old record.
        [Fact]
        public void Old_curve_wrapper_does_not_write_into_refreshed_audiogram()
        {
            var refreshed = new Audiogram();
            var fittingAudiogram = new FittingAudiogram(new Audiogram());
            FittingCurve oldCurve = fittingAudiogram.GetATLCurve(Side.Right);
            fittingAudiogram.RefreshAudiogram(refreshed);

            // Writes 40 at 1000 through the old wrapper; the refreshed right-side curve must stay
            // empty.
            oldCurve[1000] = 40;

            Assert.Empty(refreshed.GetATLCurve(Side.Right));
        }

        // A side with no instrument is judged by the common read flags alone.
        [Fact]
        public void Read_state_without_instrument_answers_from_the_flags()
        {
            // The MDA, global, four memory, algorithm control area and data log flags together;
            // with a null instrument these alone decide completeness.
            var read = InstrumentContentTypes.FittingMda | InstrumentContentTypes.GlobalParameters |
                InstrumentContentTypes.Memory1Parameters | InstrumentContentTypes.Memory2Parameters |
                InstrumentContentTypes.Memory3Parameters | InstrumentContentTypes.Memory4Parameters |
                InstrumentContentTypes.AlgorithmControlArea_A | InstrumentContentTypes.DataLogParameters;

            Assert.True(new ReadCompleteState(read, null).IsReadCompletelyFinished);
            // The MDA flag alone leaves memory 0 not ready.
            Assert.False(new ReadCompleteState(InstrumentContentTypes.FittingMda, null).IsMemoryReady(0));
        }

        [Fact]
        public void Capture_without_x_points_is_written_and_empty_capture_list_reads_back_in_place()
        {
            var xml = new StringWriter();
            using (var writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("Session");
                // A capture with no x points must still be written, inside Session and before the
                // empty collection.
                new RealTimeCaptureData(Guid.NewGuid(), DateTime.Now, Color.Red, RealTimeDataType.Output, CaptureType.CaptureOverTime).WriteXml(writer);
                new RealTimeCaptureCollection().WriteXml(writer);
                writer.WriteElementString("Item", "after");
                writer.WriteEndElement();
            }

            var reader = XmlReader.Create(new StringReader(xml.ToString()));
            // Places the reader on the collection's start element; ReadXml must consume the empty
            // element and stop on the following "Item", so the next content is not skipped.
            reader.ReadToFollowing("RealTimeCaptureCollection");
            var captures = new RealTimeCaptureCollection();
            captures.ReadXml(reader);

            Assert.Empty(captures);
            Assert.Equal("Item", reader.Name);
        }
    }
}
