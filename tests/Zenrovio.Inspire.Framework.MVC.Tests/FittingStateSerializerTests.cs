/*
 * Checks that one FittingStateSerializer instance, given two saved sessions in turn through
 * ReadXml, clears the fitting comments it read from the first when the second has none.
 */
using System.IO;
using System.Xml;
using Xunit;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Framework.MVC.Tests
{
    public class FittingStateSerializerTests
    {
        private static void Read(FittingStateSerializer serializer, string body)
        {
            // Wraps the body in the serializer's root element and declares the pfsnetui prefix
            // there, because the body's elements use that prefix and would not parse without it.
            string xml = "<Zenrovio.Inspire.Framework.MVC.FittingStateSerializer Assembly=\"Zenrovio.Inspire.Framework.MVC\" xmlns:pfsnetui=\"uri:zenrovio.com\">"
                         + body + "</Zenrovio.Inspire.Framework.MVC.FittingStateSerializer>";
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                // Puts the reader on the root element before ReadXml starts.
                reader.MoveToContent();
                serializer.ReadXml(reader);
            }
        }

        // Job: one serializer reads a second saved session that has no comments.
        [Fact]
        public void SecondReadWithoutCommentsKeepsNoCommentsFromTheFirst()
        {
            var serializer = new FittingStateSerializer();
            Read(serializer, "<pfsnetui:FittingComments><value>first patient</value></pfsnetui:FittingComments>");
            Assert.Equal("first patient", serializer.DeserializedFittingComments);

            Read(serializer, "<pfsnetui:WasSideOriginallyLive><value>False</value></pfsnetui:WasSideOriginallyLive>");
            Assert.Null(serializer.DeserializedFittingComments);
        }
    }
}
