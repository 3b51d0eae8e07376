using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Zenrovio.Framework.Xml;
using Xunit;

namespace Group01.Tests
{
    public class Fitting : IXmlTextSerializable
    {
        public string Patient;
        public int Gain;

        public void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();
            Patient = reader.ReadElementString("Patient");
            Gain = int.Parse(reader.ReadElementString("Gain"));
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("Patient", Patient);
            writer.WriteElementString("Gain", Gain.ToString());
        }
    }

    public class XmlTextSerializerTests
    {
        [Fact]
        public void RoundTripsThroughStreamAndDocument()
        {
            var stream = new MemoryStream();
            XmlTextSerializer.Serialize(new Fitting { Patient = "Ann", Gain = 12 }, stream, Encoding.UTF8);
            stream.Position = 0;
            var back = (Fitting)XmlTextSerializer.Deserialize(stream);
            Assert.Equal("Ann", back.Patient);
            Assert.Equal(12, back.Gain);

            XmlDocument doc = XmlTextSerializer.Serialize(back, Encoding.UTF8);
            Assert.Equal(typeof(Fitting).FullName, doc.DocumentElement.Name);
            Assert.Equal(12, ((Fitting)XmlTextSerializer.Deserialize(doc)).Gain);
        }

        [Fact]
        public void RejectsDocumentsItCannotPlace()
        {
            var noAssembly = new XmlDocument();
            noAssembly.LoadXml("<Group01.Tests.Fitting><Patient>A</Patient><Gain>1</Gain></Group01.Tests.Fitting>");
            Assert.Throws<SerializationException>(() => XmlTextSerializer.Deserialize(noAssembly));

            XmlDocument doc = XmlTextSerializer.Serialize(new Fitting { Patient = "B", Gain = 2 }, Encoding.UTF8);
            Assert.Throws<SerializationException>(() => XmlTextSerializer.Deserialize(new Other(), doc));
        }

        class Other : IXmlTextSerializable
        {
            public void ReadXml(XmlReader reader) { }
            public void WriteXml(XmlWriter writer) { }
        }
    }
}
