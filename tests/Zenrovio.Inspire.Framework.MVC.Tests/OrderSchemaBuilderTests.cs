/*
 * Runs the order path for one earmold. The office system creates the earmold, an electronic order
 * item copies its fields, and the OrderSchemaBuilder registered on the office system root turns
 * the item into the XML that the assertions read by element path.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Standalone;

namespace Zenrovio.Inspire.Framework.MVC.Tests
{
    public class OrderSchemaBuilderTests
    {
        static OrderSchemaBuilderTests()
        {
            // Initializes the standalone office system once, when the class is first used, with a
            // fresh folder under the temp path; the GUID suffix keeps separate runs from sharing
            // stored data.
            SARoot.Instance.Initialize(new object[] { Path.Combine(Path.GetTempPath(), "orders-" + Guid.NewGuid().ToString("N")), null });
            // As AppController does once the office system is up.
            OfficeSystemRoot.Instance.OrderSchemaBuilder = new OrderSchemaBuilder();
        }

        // Job: an ordered product goes to the manufacturer as the product order's public data,
        // filled into the shipped template.
        [Fact]
        public void OrderedProductIsFilledIntoTheProductOrderTemplate()
        {
            IOfficeSystemEarmold earmold = OfficeSystemRoot.Instance.CreateEarmold();
            earmold.Side = OfficeSystemSide.Left;
            earmold.ProductName = "Mold 42";
            earmold.Quantity = 2;
            earmold.CustomDescription = "soft tip";

            var item = OfficeSystemElectronicOrderItem.Create(new OfficeSystemInfo(OfficeSystemType.ElectronicOrderItem));
            item.SynchronizeItem(earmold);
            XmlDocument data = OfficeSystemRoot.Instance.OrderSchemaBuilder.GetPublicData(item);

            Assert.Equal("Mold 42", data.SelectSingleNode("Product_Item/Product_Number").InnerText);
            Assert.Equal("2", data.SelectSingleNode("Product_Item/Quantity").InnerText);
            // The description element holds the item's composed FullDescription, not the raw
            // custom text, which only ends it.
            Assert.Equal(item.FullDescription, data.SelectSingleNode("Product_Item/Description").InnerText);
            Assert.EndsWith("soft tip", item.FullDescription);
            Assert.Equal("Left_Ear_Instrument", data.SelectSingleNode("Product_Item/Product_Type").InnerText);
            // Style and TransactionID are never set here, so the test expects the values a fresh
            // item yields: Stock and -1.
            Assert.Equal("Stock", data.SelectSingleNode("Product_Item/Style").InnerText);
            Assert.Equal("-1", data.SelectSingleNode("Product_Item/TransactionID").InnerText);
        }
    }
}
