/*
 * Builds a firmware definition for tests from rows of parameter text. Add appends one row for each
 * channel; AddValues appends rows and then overwrites their defaults with the given values. Build
 * groups the rows into one memory block per memory and one parameter set per set type, writes them
 * as firmware definition XML, and has FirmwareDefinitionFactory parse it; the translator is
 * attached between parsing and InitFirmwareDefinition.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

// Builds a small firmware definition: one 16-bit block a memory, one signed word a parameter.
internal sealed class RoxoFirmware
{
    /// <summary>
    /// Each row is nine strings: memory name and number, set name, parameter name, channel,
    /// translator name and number, default, scale; AddValues rewrites index 7.
    /// </summary>
    private readonly List<string[]> _params = new List<string[]>();

    // scale: stored word = value * scale.
    public RoxoFirmware Add(MemoryTypeID memory, ParamSetType set, ParamIdentifier id, int channels, double defaultValue = 0,
        TranslatorTypeID translator = TranslatorTypeID.DIRECT, double scale = 10)
    {
        // Channels 0 to channels-1 each get a row, so a count of 0 adds nothing. The invariant
        // culture writes numbers with '.' whatever the machine's locale is.
        for (int channel = 0; channel < channels; channel++)
            _params.Add(new[] { memory.ToString(), ((int)memory).ToString(), set.ToString(), id.ToString(), channel.ToString(),
                translator.ToString(), ((int)translator).ToString(), defaultValue.ToString(System.Globalization.CultureInfo.InvariantCulture),
                scale.ToString(System.Globalization.CultureInfo.InvariantCulture) });
        return this;
    }

    // One direct, unscaled parameter a value: channel 0, 1, ...
    public RoxoFirmware AddValues(MemoryTypeID memory, ParamSetType set, ParamIdentifier id, params double[] values)
    {
        // Index of the first row Add is about to append, so the loop below rewrites only the new
        // rows.
        int first = _params.Count;
        Add(memory, set, id, values.Length, 0, TranslatorTypeID.DIRECT, 1);
        for (int i = 0; i < values.Length; i++)
            _params[first + i][7] = values[i].ToString(System.Globalization.CultureInfo.InvariantCulture);
        return this;
    }

    public FirmwareDefinition Build(ParamTranslator translator)
    {
        var blocks = new Dictionary<string, string[]>();
        var sets = new Dictionary<string, List<string[]>>();
        foreach (string[] p in _params)
        {
            // A later row for the same memory overwrites the entry, so the set name that the
            // platform map uses comes from the last row of that memory.
            blocks[p[0]] = new[] { p[1], p[2] };
            if (!sets.ContainsKey(p[2])) sets[p[2]] = new List<string[]>();
            sets[p[2]].Add(p);
        }
        string xml = "<FirmwareDefinition Class='FirmwareDefinition'><Version>3</Version><MemoryBlockCollection Class='MemoryBlockCollection'><Version>0</Version>";
        // Every block is 16-bit (hex 10) and 2 * rows + 4 long whatever its memory holds: 3 rows
        // give length 10.
        foreach (var b in blocks)
            xml += "<MemoryBlockDefinition name='" + b.Key + "' Class='MemoryBlockDefinition'><Allocated>false</Allocated>" +
                "<BaseInstrumentAddress format='hexadecimal'>0</BaseInstrumentAddress><MemoryType Name='" + b.Key + "'>" + b.Value[0] + "</MemoryType>" +
                "<MemoryGroup Name='ScratchPad'>0</MemoryGroup><Length format='decimal'>" + (2 * _params.Count + 4) + "</Length>" +
                "<ParentMemoryType Name='BaseAddress'>0</ParentMemoryType><BitsPerWord format='hexadecimal'>10</BitsPerWord>" +
                "<BufferLengthInWords format='hexadecimal'>0</BufferLengthInWords><IsBigEndian>false</IsBigEndian>" +
                "<VirtualAddress format='hexadecimal'>0</VirtualAddress><DeviceAddress format='hexadecimal'>0</DeviceAddress></MemoryBlockDefinition>";
        xml += "</MemoryBlockCollection><ParameterSets Class='ParamSets'><Version>0</Version>";
        // The address counter is shared by all sets and starts at 1, so each parameter gets its
        // own word and word 0 holds none.
        int address = 1;
        foreach (var s in sets)
        {
            xml += "<ParameterCollection name='" + s.Key + "' Class='ParameterCollection'><ParamSetType Name='" + s.Key + "'>0</ParamSetType>";
            foreach (string[] p in s.Value)
                xml += "<ParamDefinition Class='ParamDefinition'><ParameterIdentifier Name='" + p[3] + "'>0</ParameterIdentifier>" +
                    "<Description>" + p[3] + "</Description><Channel>" + p[4] + "</Channel>" +
                    "<TranslatorIdentifier Name='" + p[5] + "'>" + p[6] + "</TranslatorIdentifier><TranslatorType>Double</TranslatorType>" +
                    "<BlockAddress format='hexadecimal'>" + (address++).ToString("X") + "</BlockAddress><BlockOffset format='hexadecimal'>0</BlockOffset>" +
                    "<BitMask format='hexadecimal'>FFFF</BitMask><LeftBitShiftCount format='decimal'>0</LeftBitShiftCount>" +
                    "<ReadOnly>false</ReadOnly><MaxValue>30000</MaxValue><MinValue>-30000</MinValue>" +
                    "<ScaleFactor>" + p[8] + "</ScaleFactor><SignedValue>true</SignedValue><Default>" + p[7] + "</Default></ParamDefinition>";
            xml += "</ParameterCollection>";
        }
        xml += "</ParameterSets><CriticalBlocks Class='CriticalBlocks' /><RamToEepromMap Class='RamToEepromMap' /><PlatformMap Class='PlatformMap'>";
        // One platform map entry per memory links its type number and name to the set name kept
        // for it.
        foreach (var b in blocks)
            xml += "<ParamMap Class='ParamMap' MemoryTypeID='" + b.Value[0] + "' MemoryTypeName='" + b.Key + "' ParamSetType='0' ParamSetTypeName='" + b.Value[1] + "' />";
        xml += "</PlatformMap></FirmwareDefinition>";

        var factory = new FirmwareDefinitionFactory();
        // The XML is parsed from a string, so no file is involved.
        FirmwareDefinition definition = factory.BuildPlatform(XmlReader.Create(new StringReader(xml)));
        definition.ParamTranslator = translator;
        factory.InitFirmwareDefinition(definition);
        return definition;
    }
}
