/*
 * Reads the music quick-fit XML configuration and registers per-channel adjustments with a
 * quick-fit adjustment. The XML file is loaded on first use and kept for the life of the instance.
 * Load picks the block whose channel count matches the memory and the control of the requested
 * type. For each listed channel index it then registers that channel's "GSoft" adjustment, when it
 * implements IMusicChannelAdjustment.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;

using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    class MusicQuickFitData
    {
        /// <summary>
        /// When null, the file is looked up in SDKAppSettings.ConfigPath instead.
        /// </summary>
        private readonly string _altDirectory;
        private const string ConfigFileName = "MusicQuickFitControls.xml";
        private XDocument _xDoc;

        public MusicQuickFitData()
        {
        }

        public MusicQuickFitData(string directory)
        {
            _altDirectory = directory;
        }

        public void LoadQuickFitControlsSettings(HIAMemory mem, MusicQuickFitAdjustmentBase musicQuickFitAdjustment,
                                               string controlType)
        {
            // A null target returns before the file is read.
            if (musicQuickFitAdjustment == null)
            {
                return;
            }

            try
            {
                Load(mem, musicQuickFitAdjustment, controlType);
            }
            catch (Exception ex)
            {
                var msg = string.Format(CultureInfo.InvariantCulture,
                    "MusicQuickFitData unable to process {0}, file missing or corrupt", ConfigFileFullPath);
                var exception = new InvalidOperationException(msg, ex);

                throw exception;
            }
        }

        private void Load(HIAMemory mem, MusicQuickFitAdjustmentBase musicQuickFitAdjustment, string controlType)
        {
            var channelCountInDevice = mem.Channels.Count;

            // Only the first matching ChannelCountInDevice, the first matching QuickFitControl and
            // its first Channels element are used; later duplicates are ignored.
            var source = XDoc.Elements("QuickFitControls")
                .Elements("ChannelCountInDevice").First(device =>
                    Int32.Parse(device.Attribute("count").Value, CultureInfo.InvariantCulture) ==
                    channelCountInDevice).Elements("QuickFitControl").First(
                        control => control.Attribute("type").Value == controlType).Elements("Channels").ToList().First();

            foreach (XElement channel in source.Elements("Channel"))
            {
                var index = Int32.Parse(channel.Attribute("index").Value, CultureInfo.InvariantCulture);
                var channelAdjustment = mem.Channels[index].Adjustments["GSoft"];
                // Keys are the adjustment name, "#" and the index. For example, a Name of "GSoft"
                // at index 3 gives "GSoft#3".
                var key = channelAdjustment.Name + "#" + index.ToString(CultureInfo.InvariantCulture);

                // Channel adjustments that do not implement IMusicChannelAdjustment are skipped
                // silently.
                var hiaAdjustment = channelAdjustment as IMusicChannelAdjustment;
                if (hiaAdjustment != null)
                {
                    musicQuickFitAdjustment.AddAdjustment(key, hiaAdjustment);
                }
            }
        }

        private XDocument XDoc
        {
            // The document is cached after a successful load; a failed load leaves the cache null,
            // so the next call tries again.
            get { return _xDoc ?? (_xDoc = LazyInitXDoc()); }
        }

        private XDocument LazyInitXDoc()
        {
            var fileName = ConfigFileFullPath;

            var xd = XDocument.Load(fileName);

            return xd;
        }

        private string ConfigFileFullPath
        {
            get
            {
                // The path is recomputed on each access, which is also how the error message in
                // LoadQuickFitControlsSettings reports it.
                var directory = _altDirectory ?? SDKAppSettings.ConfigPath;

                var result = Path.Combine(directory, ConfigFileName);

                return result;
            }
        }
    }
}
