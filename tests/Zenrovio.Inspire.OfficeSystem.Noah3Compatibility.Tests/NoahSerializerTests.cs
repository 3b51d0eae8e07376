using System;
using System.IO;
using System.Text;
using System.Xml;
using Xunit;
using Zenrovio.Framework.Xml;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility.Tests
{
    public class NoahSerializerTests
    {
        private sealed class Action : IActionWrapper
        {
            public object OriginalAction => this;
            public object OriginalActionId { get; } = Guid.NewGuid();
            public byte[] PrivateData { get; set; }
            public byte[] PublicData { get; set; }
            public DateTime ActionGroup { get; set; }
            public DateTime CreateDate { get; set; }
            public DateTime LastModifiedDate { get; set; }
            public string Description { get; set; }
            public string UserInitials => "AB";
            public Noah3DataTypeCode DataTypeCode { get; set; } = Noah3DataTypeCode.OtherHIInformation;
            public short DataTypeFormat { get; set; }
            public void Delete() { }
            public IManufacturerInfo GetManufacturerInfo() => null;
            public void AddReferencedAction(IActionWrapper action) { }
            public void SetFastView(byte[] fastViewData) { }
            public void Dispose() { }
        }

        // The ActionInfo document that NoahSerializer.Serialize writes ahead of the item.
        private static byte[] ActionInfo(OfficeSystemInfo info)
        {
            using (var mem = new MemoryStream())
            {
                var writer = new XmlTextWriter(mem, Encoding.UTF8);
                writer.WriteStartDocument();
                writer.WriteStartElement("ActionInfo");
                writer.WriteStartElement("Token");
                XmlTextSerializer.Serialize(info.Token, writer);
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

        // The job: an office-system record stored in a NOAH 3 action is read back.
        [Fact]
        public void StoredActionGivesBackItsTokenAndInfo()
        {
            var info = new OfficeSystemInfo(OfficeSystemType.Earmold) { Description = "Left earmold" };
            var action = new Action();

            NoahSerializer.PopulateActionProperties(action, info, new BinaryData { Info = ActionInfo(info), Item = new byte[0] }, null);
            var read = new NoahSerializer(null).DeserializeInfo(action);

            Assert.Equal(100, action.DataTypeFormat);
            Assert.Equal(info.Token.TokenID, read.Token.TokenID);
            Assert.Equal(OfficeSystemType.Earmold, read.SpecificType);
            Assert.Equal("Left earmold", read.Description);
        }

        [Fact]
        public void UnreadableActionGivesNoTokenAndIsThenSkippedThroughTheCache()
        {
            var action = new Action { PrivateData = Encoding.UTF8.GetBytes("not a record") };
            using (var cache = new SerializationCacheContext())
            {
                Assert.Null(new NoahSerializer(null, cache).DeserializeToken(action));

                string info = string.Empty, item = string.Empty;
                int length = 0;
                new NoahSerializer(null, cache).DeserializeItem(action, ref info, ref item, ref length);
                Assert.Equal(-1, length);
            }

            string info2 = string.Empty, item2 = string.Empty;
            int uncachedLength = 0;
            new NoahSerializer(null).DeserializeItem(action, ref info2, ref item2, ref uncachedLength);
            Assert.Equal(action.PrivateData.Length, uncachedLength);
        }

        [Fact]
        public void ActionWithoutPrivateDataThrowsToTheCaller()
        {
            Assert.Throws<NullReferenceException>(() => new NoahSerializer(null).DeserializeToken(new Action()));
        }
    }
}
