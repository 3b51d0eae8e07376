/*
 * Round-trips the XML order schema types through XmlSerializer and checks both the XML text and
 * the object read back. The cases cover an order header with audiogram and attachments, optional
 * values controlled by their Specified flags, the hearing aid selection inside an order item, and
 * status events whose fields are attributes. Write and Read each build a new XmlSerializer for T
 * and work on in-memory strings, so every test stays independent of files and of the others.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Xunit;
using Zenrovio.Shared.CommonOrderService;
using Zenrovio.Shared.OrderSchema;

public class OrderSchemaTests
{
    /// <summary>
    /// Serializes into a StringWriter, so the whole document comes back as one string that the
    /// asserts can search with Contains.
    /// </summary>
    private static string Write<T>(T value)
    {
        StringWriter text = new StringWriter();
        new XmlSerializer(typeof(T)).Serialize(text, value);
        return text.ToString();
    }

    /// <summary>
    /// A document that does not fit T makes Deserialize throw InvalidOperationException; the status
    /// event test relies on this.
    /// </summary>
    private static T Read<T>(string xml)
    {
        return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
    }

    [Fact]
    public void OrderHeaderRoundTripsThroughXml()
    {
        // ShippingToTypeSpecified and PatientBirthDateSpecified are set to true, so those two
        // optional values are written; the next test leaves them false.
        OrderHeader header = new OrderHeader
        {
            CreateDate = new DateTime(2020, 5, 4, 10, 30, 0),
            Facility = "EP",
            Manufacturer = OrderHeaderManufacturer.unitron,
            ShippingToType = OrderHeaderShippingToType.O3,
            ShippingToTypeSpecified = true,
            PatientBirthDate = new DateTime(1950, 1, 2),
            PatientBirthDateSpecified = true,
            Audiogram = new OrderHeaderAudiogram
            {
                PureTone = new[] { new OrderHeaderAudiogramPureTone { Side = OrderHeaderAudiogramPureToneSide.Right, Type = OrderHeaderAudiogramPureToneType.BoneConduction, Frequency = "1000", Value = 35, AudiogramPointType = OrderHeaderAudiogramPureToneAudiogramPointType.NoResponse } },
                Speech = new[] { new OrderHeaderAudiogramSpeech { Type = OrderHeaderAudiogramSpeechType.Binaural, SRT = 30, MCL = 55, UCL = 90 } },
            },
            RelatedFileInformation = new[] { new OrderHeaderFileInformation { AttachmentType = OrderHeaderFileInformationAttachmentType.AudiometricData, OriginalName = "Audiometer", FileIdentifier = "a1.xml" } },
        };

        string xml = Write(header);
        OrderHeader read = Read<OrderHeader>(xml);

        // Enum members are written by their member name, so Manufacturer shows as "unitron".
        Assert.Contains("<Manufacturer>unitron</Manufacturer>", xml);
        // The birth date appears in date-only form, with no time part.
        Assert.Contains("<PatientBirthDate>1950-01-02</PatientBirthDate>", xml);
        Assert.Equal(OrderHeaderShippingToType.O3, read.ShippingToType);
        OrderHeaderAudiogramPureTone tone = read.Audiogram.PureTone[0];
        // Packing the five fields into object arrays checks them all in one assertion; the boxed
        // types must match, so Value is compared as 35f, not as the int 35.
        Assert.Equal(new object[] { OrderHeaderAudiogramPureToneSide.Right, OrderHeaderAudiogramPureToneType.BoneConduction, "1000", 35f, OrderHeaderAudiogramPureToneAudiogramPointType.NoResponse },
                     new object[] { tone.Side, tone.Type, tone.Frequency, tone.Value, tone.AudiogramPointType });
        Assert.Equal(OrderHeaderAudiogramSpeechType.Binaural, read.Audiogram.Speech[0].Type);
        Assert.Equal(90f, read.Audiogram.Speech[0].UCL);
        OrderHeaderFileInformation file = read.RelatedFileInformation[0];
        Assert.Equal(new object[] { OrderHeaderFileInformationAttachmentType.AudiometricData, "Audiometer", "a1.xml" }, new object[] { file.AttachmentType, file.OriginalName, file.FileIdentifier });
    }

    [Fact]
    public void UnspecifiedOptionalValuesAreLeftOut()
    {
        // Values are given but their Specified flags stay false, so the serializer must leave both
        // elements out.
        OrderHeader header = new OrderHeader { ShippingToType = OrderHeaderShippingToType.O3, PatientBirthDate = new DateTime(1950, 1, 2) };

        string xml = Write(header);
        OrderHeader read = Read<OrderHeader>(xml);

        Assert.DoesNotContain("ShippingToType", xml);
        Assert.DoesNotContain("PatientBirthDate", xml);
        Assert.False(read.ShippingToTypeSpecified);
        // LanguageBookletID has no Specified flag, so its default Item0 is still written, as 0.
        Assert.Equal(OrderHeaderLanguageBookletID.Item0, read.LanguageBookletID);
        Assert.Contains("<LanguageBookletID>0</LanguageBookletID>", xml);
    }

    [Fact]
    public void OrderItemCarriesTheHearingAidSelection()
    {
        OrderItem item = new OrderItem
        {
            HASelection = new HASelection
            {
                Side = HASelectionSide.Left,
                Warranty = new HASelectionWarranty { Duration = HASelectionWarrantyDuration.Three },
                Style = new HASelectionStyle { ID = 12, Description = "RIC", ResourceID = "PC_Style_12" },
                OptionSummary = new[] { new OptionSummaryOptions { Group = new OptionSummaryOptionsGroup { ID = 76, Description = "Shell Options" }, Option = new OptionSummaryOptionsOption { ID = 1562, IsDefaultValue = true } } },
            },
        };
        // HAType starts as Unknown until it is assigned.
        Assert.Equal(HASelectionHAType.Unknown, item.HASelection.HAType);
        item.HASelection.HAType = HASelectionHAType.SValue;

        string xml = Write(item);
        HASelection read = Read<OrderItem>(xml).HASelection;

        // Line breaks and spaces are stripped because the serializer indents its output; what
        // remains shows each summary entry as an Options element directly inside OptionSummary.
        Assert.Contains("<OptionSummary><Options>", xml.Replace("\r", "").Replace("\n", "").Replace(" ", ""));
        Assert.Equal(HASelectionSide.Left, read.Side);
        Assert.Equal(HASelectionWarrantyDuration.Three, read.Warranty.Duration);
        Assert.Equal("PC_Style_12", read.Style.ResourceID);
        Assert.Equal(76, read.OptionSummary[0].Group.ID);
        Assert.True(read.OptionSummary[0].Option.IsDefaultValue);
        Assert.Equal(HASelectionHAType.SValue, read.HAType);
    }

    [Fact]
    public void StatusEventsAreReadFromAttributesAndUnknownStatusIsRejected()
    {
        // The root is in the status events namespace, while xmlns='' puts StatusEvent and its
        // children back in no namespace; all event fields are attributes.
        const string doc = "<OrderStatusEvents xmlns='http://Zenrovio.CommonOrderServices/OrderStatusEvents'>" +
            "<StatusEvent xmlns='' Status='Shipped' EventTimeUtc='2021-03-04T05:06:07Z' eBOSOrderID='17' eBOSLineItemID='2' StatusToken='99'>" +
            "<ShippedEventDetails TrackingURL='t' QuantityShipped='2' /></StatusEvent></OrderStatusEvents>";

        OrderStatusEventsStatusEvent e = Read<OrderStatusEvents>(doc).StatusEvent[0];

        Assert.Equal(OrderStatusEventsStatusEventStatus.Shipped, e.Status);
        // The IDs are read as unsigned types: eBOSOrderID as uint (17u) and StatusToken as ulong
        // (99ul).
        Assert.Equal(17u, e.eBOSOrderID);
        Assert.Equal(99ul, e.StatusToken);
        // QuantityShipped is read as a string, not a number.
        Assert.Equal("2", e.ShippedEventDetails.QuantityShipped);
        // The ShippingCompany attribute is absent, so its Specified flag stays false.
        Assert.False(e.ShippedEventDetails.ShippingCompanySpecified);
        // Matching "Shipped'" with its quote mark changes only the Status attribute and leaves the
        // ShippedEventDetails element alone; "Lost" is not a status member, so reading fails.
        Assert.Throws<InvalidOperationException>(() => Read<OrderStatusEvents>(doc.Replace("Shipped'", "Lost'")));
    }
}
