/*
 * Detects and corrects program memories whose HearingAidMode parameter, read at index 1, differs
 * from the value required for the instrument's style. ErrorExists reports a problem only on
 * firmware 2.10 with a Helix or Chip style. FixProblem has no version check and rewrites each
 * memory whose value differs, passing false as the last argument of SetParamValue. Each memory is
 * mapped to a program memory type through its MemoryIndex, so the check and the write target the
 * same slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.DaiFixServices
{
    internal class DaiFixService
    {
        private readonly HIAInstrument instrument;

        /// <summary>
        /// The cast throws InvalidCastException when the instrument is not an HIAInstrument, so
        /// only HIA instruments can be passed here.
        /// </summary>
        public DaiFixService(IAudiologyInstrument instrument)
        {
            this.instrument = (HIAInstrument) instrument;
        }


        private IEnumerable<IMemory> GetMemoriesThatCanHaveDai()
        {
            return instrument.Memories;
        }

        /// <summary>
        /// Indexed by IMemory.MemoryIndex, so only indexes 0 to 3 map to a program memory; any
        /// other index throws IndexOutOfRangeException.
        /// </summary>
        private static readonly MemoryTypeID[] memoryIds = new[]
                                                               {
                                                                   MemoryTypeID.Program1Mem, MemoryTypeID.Program2Mem,
                                                                   MemoryTypeID.Program3Mem, MemoryTypeID.Program4Mem
                                                               };

        /// <summary>
        /// Both supported styles require 0. Any other style throws ArgumentException, and
        /// FixProblem reaches this for such a style as soon as the instrument has at least one
        /// memory.
        /// </summary>
        private double ValidValueByStyle(Style style)
        {
            switch (style)
            {
                case Style.Helix:
                case Style.Chip:
                    return 0;
               
            }
            
            throw new ArgumentException("style is not a valid value ");
        }


        private bool DoesMemoryHaveValidValueByStyle(IMemory memory, Style style)
        {
            return instrument.GetParamValue(memoryIds[memory.MemoryIndex], ParamIdentifier.HearingAidMode, 1) ==
                   ValidValueByStyle(style);
        }

        public bool ErrorExists
        {
            get
            {
                var version = instrument.GetFirmwareVersion();
                var style = instrument.Definition.AudiologyInstrumentConfig.Style;
                if (version.Major == 2 && version.Minor == 10)
                {
                    if (style == Style.Helix || style == Style.Chip)
                    {
                        return GetMemoriesThatCanHaveDai().Any(x => !DoesMemoryHaveValidValueByStyle(x, style));

                    }
                    return false;
                }
                return false;
            }
        }
        public void FixProblem()
        {
            var style = instrument.Definition.AudiologyInstrumentConfig.Style;
            foreach (var memory in GetMemoriesThatCanHaveDai().Where(x => !DoesMemoryHaveValidValueByStyle(x, style)))
            {
                instrument.SetParamValue(memoryIds[memory.MemoryIndex], ParamIdentifier.HearingAidMode, 1, ValidValueByStyle(style), false);   
            }
            
        }

    }
}
