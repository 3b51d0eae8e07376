using Zenrovio.Hia.Engineering.Firmware.Memory;

using System;

using System.Globalization;



namespace Zenrovio.Hia.Engineering.Firmware.Specification

{

    /// <summary>

    /// Thrown when unable to find a parameter identifier in a parameter memory.

    /// </summary>

    public class ParamDefNotFoundException : NullReferenceException

    {

        /// <summary>

        /// Initializes a new instance of the <see cref="ParamDefNotFoundException"/> class.

        /// </summary>

        /// <param name="memType">Type of the memory.</param>

        /// <param name="paramId">The param id.</param>

        /// <param name="channel">The channel.</param>

        public ParamDefNotFoundException(MemoryTypeID memType, ParamIdentifier paramId, int channel)

            : base(string.Format(CultureInfo.InvariantCulture, 

                                 "Could not find parameter definition for parameter '{0}' in MemoryType '{1}' for ChannelIndex {2}.", 

                                 paramId.ToString(), 

                                 memType.ToString(), 

                                 channel.ToString(CultureInfo.InvariantCulture)))

        { }



        /// <summary>

        /// Initializes a new instance of the <see cref="ParamDefNotFoundException"/> class.

        /// </summary>

        /// <param name="paramSetType">Type of the param set.</param>

        /// <param name="paramId">The param id.</param>

        /// <param name="channel">The channel.</param>

        public ParamDefNotFoundException(ParamSetType paramSetType, ParamIdentifier paramId, int channel)

            : base(string.Format(CultureInfo.InvariantCulture, 

                                 "Could not find parameter definition for parameter '{0}' in ParamSetType '{1}' for ChannelIndex {2}.", 

                                 paramId.ToString(), 

                                 paramSetType.ToString(), 

                                 channel.ToString(CultureInfo.InvariantCulture)))

        { }

    }

}
