/*
 * Builds a firmware definition from an inline XML document that has one 16-bit FrontEnd block and
 * four System parameters, then checks how parameter values map to bits in the block's words. Load
 * turns the XML into a FirmwareDefinition, gives it a ParamTranslator and initialises it, after
 * which each parameter's default already sits in the words. Word reads a raw word back, so each
 * test can compare register bits with what GetParamValue and SetParamValue report. The tests cover
 * quantizing, sign handling, refused writes, translator errors, a 32-bit variant made by editing
 * the XML, and an XML round trip.
 */
using System.IO;
using System.Xml;
using Xunit;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

public class FirmwareDefinitionTests
{
    // One 16-bit block mapped to the System set: Gain (0.1 dB steps) in bits 4..11 of word 2,
    // DAIMODE in bits 0..3 of the same word, a read-only Version word 3 and an OCLThreshold word 4 that is
    // always negative.
    private static readonly string Definition =
        "<FirmwareDefinition Class='FirmwareDefinition'><Version>3</Version>" +
        "<MemoryBlockCollection Class='MemoryBlockCollection'><Version>0</Version>" +
        "<MemoryBlockDefinition name='FrontEnd' Class='MemoryBlockDefinition'><Allocated>false</Allocated>" +
        "<BaseInstrumentAddress format='hexadecimal'>0</BaseInstrumentAddress><MemoryType Name='FrontEnd'>0</MemoryType>" +
        "<MemoryGroup Name='ScratchPad'>0</MemoryGroup><Length format='decimal'>16</Length>" +
        "<ParentMemoryType Name='BaseAddress'>0</ParentMemoryType><BitsPerWord format='hexadecimal'>10</BitsPerWord>" +
        "<BufferLengthInWords format='hexadecimal'>0</BufferLengthInWords><IsBigEndian>false</IsBigEndian>" +
        "<VirtualAddress format='hexadecimal'>0</VirtualAddress><DeviceAddress format='hexadecimal'>0</DeviceAddress>" +
        "</MemoryBlockDefinition></MemoryBlockCollection>" +
        "<ParameterSets Class='ParamSets'><Version>0</Version>" +
        "<ParameterCollection name='System' Class='ParameterCollection'><ParamSetType Name='System'>0</ParamSetType>" +
        Param("Gain", "DIRECT", "2", "FF0", 4, false, -10, 10, 10, 1.5,
              "<TranslatorProperties><Property Name='Scale' Type='System.Double'>0.5</Property></TranslatorProperties>") +
        Param("DAIMODE", "DIRECT", "2", "F", 0, false, 0, 15, 1, 3, "") +
        Param("FWVersion", "DIRECT", "3", "0", 0, true, 0, 65535, 1, 7, "") +
        Param("OCLThreshold", "DIRECT_NEGATIVESIGN", "4", "FF", 0, false, -255, -1, 1, -1, "") +
        "</ParameterCollection></ParameterSets>" +
        "<CriticalBlocks Class='CriticalBlocks' /><RamToEepromMap Class='RamToEepromMap' />" +
        "<PlatformMap Class='PlatformMap'><ParamMap Class='ParamMap' MemoryTypeID='0' MemoryTypeName='FrontEnd' ParamSetType='0' ParamSetTypeName='System' /></PlatformMap>" +
        "</FirmwareDefinition>";

    /// <summary>
    /// Emits one ParamDefinition element. The translator's number is parsed from TranslatorTypeID
    /// by its name, so the name and the number always agree. Every parameter is signed and has
    /// block offset 0. The stored value is the value times the scale: Gain's default 1.5 at scale
    /// 10 becomes 15, which is placed in bits 4..11 by mask 0xFF0 and shift 4. The read-only flag
    /// is lowercased because bool.ToString gives "True".
    /// </summary>
    private static string Param(string id, string translator, string address, string mask, int shift, bool readOnly,
        double min, double max, double scale, double dflt, string properties)
    {
        return "<ParamDefinition Class='ParamDefinition'><ParameterIdentifier Name='" + id + "'>0</ParameterIdentifier>" +
               "<Description>" + id + "</Description><Channel>0</Channel>" +
               "<TranslatorIdentifier Name='" + translator + "'>" + (int)(TranslatorTypeID)System.Enum.Parse(typeof(TranslatorTypeID), translator) + "</TranslatorIdentifier><TranslatorType>Double</TranslatorType>" + properties +
               "<BlockAddress format='hexadecimal'>" + address + "</BlockAddress><BlockOffset format='hexadecimal'>0</BlockOffset>" +
               "<BitMask format='hexadecimal'>" + mask + "</BitMask><LeftBitShiftCount format='decimal'>" + shift + "</LeftBitShiftCount>" +
               "<ReadOnly>" + readOnly.ToString().ToLower() + "</ReadOnly><MaxValue>" + max + "</MaxValue><MinValue>" + min + "</MinValue>" +
               "<ScaleFactor>" + scale + "</ScaleFactor><SignedValue>true</SignedValue><Default>" + dflt + "</Default></ParamDefinition>";
    }

    /// <summary>
    /// The ParamTranslator is attached before InitFirmwareDefinition is called. Each test calls
    /// Load for its own definition, because some tests change parameter definitions on the loaded
    /// object.
    /// </summary>
    private static FirmwareDefinition Load(string xml)
    {
        var factory = new FirmwareDefinitionFactory();
        FirmwareDefinition definition = factory.BuildPlatform(XmlReader.Create(new StringReader(xml)));
        definition.ParamTranslator = new ParamTranslator();
        factory.InitFirmwareDefinition(definition);
        return definition;
    }

    /// <summary>
    /// Returns the raw word at a word address of the FrontEnd block, as stored, before any mask,
    /// shift or sign handling.
    /// </summary>
    private static ulong Word(FirmwareDefinition definition, uint address)
    {
        return definition.MemoryBlocks.Find(MemoryTypeID.FrontEnd).Data(address);
    }

    [Fact]
    public void LoadedDefinitionTranslatesParameterValuesToRegisterBitsAndBack()
    {
        FirmwareDefinition definition = Load(Definition);

        // Defaults are written on load: Gain 1.5 dB -> 15 in bits 4..11, DAIMODE 3 in bits 0..3.
        Assert.Equal(0x00F3UL, Word(definition, 2));
        Assert.Equal(1.5, definition.GetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.Gain, 0));

        // A value between two steps is quantized to the nearest one; the neighbouring field stays.
        double stored = definition.SetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.Gain, 0, -2.46);
        // -2.46 times 10 is -24.6, which rounds to -25, giving -2.5.
        Assert.Equal(-2.5, stored, 10);
        // -25 in the 8-bit field is 0xE7. Shifted left by 4 it becomes 0xE70, and DAIMODE's 3 in
        // bits 0..3 is kept, giving 0x0E73.
        Assert.Equal(0x0E73UL, Word(definition, 2));
        Assert.Equal(-2.5, definition.GetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.Gain, 0), 10);
        Assert.Equal(3.0, definition.GetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.DAIMODE, 0));

        // A field that is always negative reads back with all bits above it set.
        definition.SetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.OCLThreshold, 0, -16);
        // Only the low 8 bits of -16 are kept, which is 0xF0.
        Assert.Equal(0xF0UL, Word(definition, 4));
        Assert.Equal(-16.0, definition.GetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.OCLThreshold, 0));
        // Matches 1 / ScaleFactor for Gain: 1 / 10 = 0.1.
        Assert.Equal(0.1, definition.GetParameterStepSize(MemoryTypeID.FrontEnd, ParamIdentifier.Gain, 0), 10);
    }

    /// <summary>
    /// BuildXmlPlatform writes the loaded definition into an XmlDocument, and its OuterXml goes
    /// through Load again, so each check shows a field that survives serialization.
    /// </summary>
    [Fact]
    public void WritingTheDefinitionOutAndBackKeepsParametersAndTranslatorProperties()
    {
        FirmwareDefinition definition = Load(Definition);
        var doc = new XmlDocument();
        Assert.True(new FirmwareDefinitionFactory().BuildXmlPlatform(definition, doc));

        FirmwareDefinition reloaded = Load(doc.OuterXml);
        ParamDefinition gain = reloaded.GetParameterDefinition(MemoryTypeID.FrontEnd, ParamIdentifier.Gain, 0);
        Assert.Equal(0xFF0u, gain.BitMask);
        Assert.Equal(4u, gain.LeftBitShiftCount);
        Assert.Equal(TranslatorTypeID.DIRECT, gain.TranslatorIdentifier);
        // Unboxing to double succeeds only if the property is reloaded as a double and not as
        // text.
        Assert.Equal(0.5, (double)gain.TranslatorProperties["Scale"]);
        Assert.True(reloaded.GetParameterDefinition(MemoryTypeID.FrontEnd, ParamIdentifier.FWVersion, 0).ReadOnly);
        Assert.Equal(0x00F3UL, Word(reloaded, 2));
    }

    [Fact]
    public void RejectedWritesLeaveTheRegisterUnchanged()
    {
        FirmwareDefinition definition = Load(Definition);

        // Gain's maximum is 10, so 10.5 lies above the range and the exception reports overflow
        // rather than underflow.
        var tooHigh = Assert.Throws<OutOfBoundsException>(() => definition.SetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.Gain, 0, 10.5));
        Assert.True(tooHigh.Overflow);
        Assert.Throws<WriteToReadOnlyException>(() => definition.SetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.FWVersion, 0, 8));
        // Word 2 still holds the load-time defaults, so neither refused write changed any bits.
        Assert.Equal(0x00F3UL, Word(definition, 2));

        // A parameter whose translator the translator does not know is a configuration error.
        ParamDefinition daiMode = definition.GetParameterDefinition(MemoryTypeID.FrontEnd, ParamIdentifier.DAIMODE, 0);
        // The change is made on the live definition. Translating DAIMODE with the User id throws,
        // as the next line shows.
        daiMode.TranslatorIdentifier = TranslatorTypeID.User;
        Assert.Throws<TranslationErrorException>(() => definition.ParamTranslator.ParamToDSP(daiMode, definition.MemoryBlocks.Find(MemoryTypeID.FrontEnd), 1));
    }

    /// <summary>
    /// After Quantize and GetParameterStepSize throw for DAIMODE, Gain writes still reach word 2:
    /// -2.5 gives 0x0E73 and 1.5 brings back 0x00F3. A failed translation therefore leaves nothing
    /// behind that blocks later writes.
    /// </summary>
    [Fact]
    public void ATranslatorErrorWhileQuantizingLeavesLaterWritesGoingToMemory()
    {
        FirmwareDefinition definition = Load(Definition);
        MemoryBlockDefinition block = definition.MemoryBlocks.Find(MemoryTypeID.FrontEnd);
        ParamDefinition daiMode = definition.GetParameterDefinition(MemoryTypeID.FrontEnd, ParamIdentifier.DAIMODE, 0);
        daiMode.TranslatorIdentifier = TranslatorTypeID.User;
        double quantized;
        uint dsp;

        Assert.Throws<TranslationErrorException>(() => definition.ParamTranslator.Quantize(daiMode, block, 1, out quantized, out dsp));
        definition.SetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.Gain, 0, -2.5);
        Assert.Equal(0x0E73UL, Word(definition, 2));

        Assert.Throws<TranslationErrorException>(() => definition.GetParameterStepSize(MemoryTypeID.FrontEnd, ParamIdentifier.DAIMODE, 0));
        definition.SetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.Gain, 0, 1.5);
        Assert.Equal(0x00F3UL, Word(definition, 2));
    }

    [Fact]
    public void ASignedWordInA32BitBlockReadsBackItsNegativeValue()
    {
        // Length 32 and BitsPerWord 0x20 make the block's words 32 bits wide. The rest of the XML
        // is unchanged.
        FirmwareDefinition definition = Load(Definition
            .Replace("<Length format='decimal'>16</Length>", "<Length format='decimal'>32</Length>")
            .Replace("<BitsPerWord format='hexadecimal'>10</BitsPerWord>", "<BitsPerWord format='hexadecimal'>20</BitsPerWord>"));

        // FWVersion has no mask, so the whole 32-bit word is its signed value.
        definition.MemoryBlocks.Find(MemoryTypeID.FrontEnd).Data(3, 0xFFFFFFFBu);
        // 0xFFFFFFFB is -5 in 32-bit two's complement. Because FWVersion is signed, the word reads
        // as -5 and not as 4294967291.
        Assert.Equal(-5.0, definition.GetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.FWVersion, 0));
    }

    [Fact]
    public void AMapBuiltFromABlockAndASetTakesTheSetsTypeAndName()
    {
        FirmwareDefinition definition = Load(Definition);

        // The map takes its set type and set name from the System set found by name.
        var map = new ParamMap(definition.MemoryBlocks.Find(MemoryTypeID.FrontEnd), definition.ParamSets.Find("System"));
        Assert.Equal(ParamSetType.System, map.ParamSetType);
        Assert.Equal("System", map.ParamSetName);
    }
}
