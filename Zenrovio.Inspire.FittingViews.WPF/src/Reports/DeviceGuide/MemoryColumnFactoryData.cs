namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    using Zenrovio.Hia.Audiology.Instrument;
    using System;

    /// <summary>
    /// A data model to store the title and fields to feed to a column
    /// </summary>
    public class MemoryColumnFactoryData
    {
        /// <summary>
        /// Title of the column to be created
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Function that takes a memory and returns the name of the template to use for it
        /// </summary>
        public Func<IMemory, String> GetTemplateNameOverride { get; set;  }

        /// <summary>
        /// Given the instrument for a side and the memory index, gets the text for this memory
        /// </summary>
        public Func<IAudiologyInstrument, int, string> GetText { get; set; }
    }
}
