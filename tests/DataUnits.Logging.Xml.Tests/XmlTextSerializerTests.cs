/*
 * Checks that the serializer round-trips an object through a stream and through an XmlDocument. It
 * also checks that deserializing throws SerializationException when the document can't be matched
 * to a type.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Zenrovio.Framework.Xml;
using Zenrovio.Inspire.OfficeSystem;
using Xunit;

namespace DataUnits.Logging.Xml.Tests
{
    // Runs on the office system's record token, which the program stores through this serializer.
    public class XmlTextSerializerTests
    {
        [Fact]
        public void RoundTripsThroughStreamAndDocument()
        {
            var token = new OfficeSystemToken(Guid.NewGuid());
            token.SetCreateDate(new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc));
            var stream = new MemoryStream();
            XmlTextSerializer.Serialize(token, stream, Encoding.UTF8);
            // Rewound so Deserialize reads from the start of what was just written.
            stream.Position = 0;
            var back = (OfficeSystemToken)XmlTextSerializer.Deserialize(stream);
            Assert.Equal(token.TokenID, back.TokenID);
            Assert.Equal(token.CreateDate, back.CreateDate);

            XmlDocument doc = XmlTextSerializer.Serialize(back, Encoding.UTF8);
            // The root element is named after the serialized type's full name.
            Assert.Equal(typeof(OfficeSystemToken).FullName, doc.DocumentElement.Name);
            Assert.Equal(token.TokenID, ((OfficeSystemToken)XmlTextSerializer.Deserialize(doc)).TokenID);
        }

        [Fact]
        public void RejectsDocumentsItCannotPlace()
        {
            XmlDocument doc = XmlTextSerializer.Serialize(new OfficeSystemToken(Guid.NewGuid()), Encoding.UTF8);
            var noAssembly = new XmlDocument();
            noAssembly.LoadXml(doc.OuterXml);
            // Without the Assembly attribute the document no longer says where its type lives,
            // which must throw.
            noAssembly.DocumentElement.RemoveAttribute("Assembly");
            Assert.Throws<SerializationException>(() => XmlTextSerializer.Deserialize(noAssembly));

            // Deserializing a token document into an existing OfficeSystemInfo must also throw, as
            // the types differ.
            Assert.Throws<SerializationException>(() => XmlTextSerializer.Deserialize(new OfficeSystemInfo(OfficeSystemType.Fitting), doc));
        }
    }
}
