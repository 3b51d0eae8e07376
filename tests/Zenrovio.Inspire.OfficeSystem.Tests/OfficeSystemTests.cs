/*
 * Round-trips office-system tokens and item info through the framework's XML text serializer, and
 * checks the library's zip packing of preference streams and the manufacturer catalogue. The
 * catalogue tests share ManufacturerInfos.Instance, and selecting by module name changes its
 * current entry for every later reader.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Xunit;
using Zenrovio.Framework.Xml;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.Tests
{
    public class OfficeSystemTests
    {
        /// <summary>
        /// The type is not passed in, so the deserializer takes it from the XML, and the cast fails
        /// if the XML holds another type.
        /// </summary>
        private static T RoundTrip<T>(IXmlTextSerializable source)
        {
            XmlDocument doc = XmlTextSerializer.Serialize(source, Encoding.UTF8);
            return (T)XmlTextSerializer.Deserialize(doc);
        }

        [Fact]
        public void TokenRoundTripsAsAStoredRecordOfTheSameItem()
        {
            OfficeSystemToken token = OfficeSystemToken.NewToken;
            token.SetCreateDate(new DateTime(2020, 3, 4, 5, 6, 7, DateTimeKind.Utc));
            token.SetSessionDate(new DateTime(2021, 1, 2, 0, 0, 0, DateTimeKind.Utc));
            Assert.True(token.IsNew);

            OfficeSystemToken read = RoundTrip<OfficeSystemToken>(token);

            Assert.Equal(token, read);
            Assert.Equal(token.TokenID, read.TokenID);
            Assert.Equal(token.CreateDate, read.CreateDate);
            Assert.Equal(token.SessionDate, read.SessionDate);
            // A deserialized token counts as a stored record, so it is not new even though its
            // source was.
            Assert.False(read.IsNew);
            Assert.False(read.IsEmpty);
            // A token built from Guid.Empty is empty, unlike the round-tripped token, which keeps
            // its real id.
            Assert.True(new OfficeSystemToken(Guid.Empty).IsEmpty);
        }

        [Fact]
        public void SetNewGivesAnotherIdentityWhileACloneKeepsIt()
        {
            OfficeSystemToken token = OfficeSystemToken.NewToken;
            token.Save();
            var clone = (OfficeSystemToken)token.Clone();

            // SetNew makes the original new again under another identity. The clone, taken after
            // Save, keeps the saved identity and stays not new.
            token.SetNew();

            Assert.True(token.IsNew);
            Assert.NotEqual(clone, token);
            Assert.False(clone.IsNew);
        }

        [Fact]
        public void ItemInfoRoundTripsItsRecordedFields()
        {
            var info = new OfficeSystemInfo(OfficeSystemType.Fitting)
            {
                ProductName = "Aid 7",
                Quantity = 2,
                Side = OfficeSystemSide.Right,
                ProductFamily = 12,
            };

            // CustomDescription was never assigned and reads back as null.
            OfficeSystemInfo read = RoundTrip<OfficeSystemInfo>(info);

            Assert.Equal(OfficeSystemType.Fitting, read.SpecificType);
            Assert.Equal("Aid 7", read.ProductName);
            Assert.Equal(2, read.Quantity);
            Assert.Equal(OfficeSystemSide.Right, read.Side);
            Assert.Equal(12, read.ProductFamily);
            Assert.Null(read.CustomDescription);
        }

        [Fact]
        public void ItemInfoWithAQuantityAbove255AndNoNamesReadsBack()
        {
            // 300 does not fit in a byte. Unset names come back as empty strings rather than null,
            // unlike CustomDescription above.
            OfficeSystemInfo read = RoundTrip<OfficeSystemInfo>(new OfficeSystemInfo(OfficeSystemType.Earmold) { Quantity = 300 });

            Assert.Equal(300, read.Quantity);
            Assert.Equal(string.Empty, read.ProductName);
            Assert.Equal(string.Empty, read.Description);
        }

        [Fact]
        public void TokenXmlCannotBeReadAsAnInfo()
        {
            XmlDocument doc = XmlTextSerializer.Serialize(OfficeSystemToken.NewToken, Encoding.UTF8);

            // An info target given a token's XML is rejected with SerializationException.
            Assert.Throws<SerializationException>(() => XmlTextSerializer.Deserialize(new OfficeSystemInfo(OfficeSystemType.Order), new XmlNodeReader(doc)));
            Assert.Throws<ArgumentNullException>(() => new OfficeSystemInfo(null, OfficeSystemType.Order));
        }

        [Fact]
        public void LibraryCompressesTheWholeStreamIntoANamedEntry()
        {
            byte[] data = Encoding.UTF8.GetBytes("<UserPreferences>" + new string('x', 3000) + "</UserPreferences>");
            var input = new MemoryStream();
            input.Write(data, 0, data.Length); // left at its end, as the preference writers leave it

            // The input is positioned at its end, yet the whole stream is packed under the named
            // entry. The 3000 repeated x's make the zip smaller than the input.
            MemoryStream zipped = OfficeSystemLibrary.CompressStream(input, "UserPreferences.xml", false);

            Assert.True(zipped.Length < data.Length);
            Assert.Equal(data, OfficeSystemLibrary.ExpandStream(zipped, "UserPreferences.xml").ToArray());
            // An entry name the archive lacks yields null, while bytes that are no zip at all
            // throw.
            Assert.Null(OfficeSystemLibrary.ExpandStream(zipped, "Item"));
            Assert.ThrowsAny<Exception>(() => OfficeSystemLibrary.ExpandStream(new MemoryStream(data), "Item"));
        }

        [Fact]
        public void SelectingAnOfficeSystemByModuleNameGivesItsCatalogueEntry()
        {
            ManufacturerInfos infos = ManufacturerInfos.Instance;

            infos.SetInspireManufacturerInfoByModuleName("lanravelgeneralorder");
            IManufacturerInfo selected = infos.InspireManufacturerInfo;
            Assert.Equal(Manufacturer.LanraVelGeneral, selected.Manufacturer);
            Assert.Equal(ModuleType.Order, selected.ModuleType);
            Assert.Equal(ManufacturerHIMSAGUIDs.LanraVelGeneralOrder, selected.DocumentType_HIMSA_GUID);

            // An unknown name does not throw. The selection falls back to the ZenrovioFitting
            // entry.
            infos.SetInspireManufacturerInfoByModuleName("no such module");
            Assert.Equal((int)ModuleIDEnum.ZenrovioFitting, infos.InspireManufacturerInfo.ModuleID);
        }

        [Fact]
        public void EveryModuleOfTheCatalogueCarriesItsOwnCodesAndManufacturer()
        {
            foreach (ModuleIDEnum module in Enum.GetValues(typeof(ModuleIDEnum)))
            {
                if (module == ModuleIDEnum.Unknown) continue;
                IManufacturerInfo info = ManufacturerInfos.Instance.GetByModuleID((int)module);
                string name = module.ToString();

                // The enum member's name is the shared key. DataFormatCodePrivate needs a member
                // and ManufacturerHIMSAGUIDs a static field of exactly that name, or the lookup
                // throws. The name must also begin with the manufacturer's name; for example,
                // LanraVelGeneralOrder starts with LanraVelGeneral.
                Assert.Equal((int)Enum.Parse(typeof(DataFormatCodePrivate), name), info.DataFormatCodePrivate);
                Assert.StartsWith(info.Manufacturer.ToString(), name);
                Assert.Equal(typeof(ManufacturerHIMSAGUIDs).GetField(name).GetValue(null), info.DocumentType_HIMSA_GUID);
            }
        }
    }
}
