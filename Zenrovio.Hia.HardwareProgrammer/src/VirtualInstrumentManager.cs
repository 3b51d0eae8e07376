using System;
using System.Collections.Generic;
using System.Reflection;
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Provides the ability to manage the Virtual Instruments that are utilized within the system.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class VirtualInstrumentManager
    {
        /// <summary>
        /// Used here only to size the channel table and to enumerate active channels.
        /// </summary>
        private IProgrammer _programmer;
        private Dictionary<ProgrammerChannel, VirtualInstrument> _virtualInstruments;

        public VirtualInstrumentManager(IProgrammer programmer)
        {
            _programmer = programmer;
            // The active channel count is only the initial capacity; instruments are added later
            // through CreateVirtualInstrument.
            _virtualInstruments = new Dictionary<ProgrammerChannel, VirtualInstrument>(_programmer.GetActiveChannels().Length);

            Initialize();
        }

        #region Properties
        /// <summary>
        /// Provides a reference to the left virtual instrument.
        /// </summary>
        /// <value>
        /// A reference to the left virtual instrument.
        /// </value>
        public VirtualInstrument LeftVirtualInstrument
        {
            get
            {
                // Returns null when no instrument has been created for the left channel yet.
                return GetVirtualInstrument(ProgrammerChannel.Left);
            }
        }

        /// <summary>
        /// Provides a reference to the right virtual instrument.
        /// </summary>
        /// <value>
        /// A reference to the right virtual instrument.
        /// </value>
        public VirtualInstrument RightVirtualInstrument
        {
            get
            {
                // Returns null when no instrument has been created for the right channel yet.
                return GetVirtualInstrument(ProgrammerChannel.Right);
            }
        }

        #endregion

        /// <summary>
        /// Gets a Virtual Instrument using the <see cref="ProgrammerChannel">specified channel</see>.
        /// </summary>
        /// <param name="channel">The <see cref="ProgrammerChannel">channel</see>.</param>
        /// <returns>
        /// <see cref="VirtualInstrument">A Virtual Instrument</see>.
        /// </returns>
        public VirtualInstrument GetVirtualInstrument(ProgrammerChannel channel)
        {
            VirtualInstrument virtInst = null;
            // TryGetValue avoids the KeyNotFoundException an indexer would throw for a channel
            // with no instrument.
            if (VirtualInstruments.TryGetValue(channel, out virtInst))
            {
                return virtInst;
            }

            return null;
        }

        /// <summary>
        /// Creates a new Virtual Instrument.
        /// </summary>
        /// <param name="channel">The specified channel for this virtual instrument to be associated with.</param>
        public void CreateVirtualInstrument(ProgrammerChannel channel, IStorageManager storageManager)
        {
            // At most one instrument per channel: a second create for the same channel throws
            // instead of replacing it.
            VirtualInstrument virtInst = GetVirtualInstrument(channel);
            if (virtInst == null)
            {
                // The channel's numeric value is passed as the side, so ProgrammerChannel.Left and
                // Right must keep the values the factory expects for each side.
                virtInst = VirtualInstrumentCreationFactory.CreateVirtualInstrument((int)channel, storageManager);
                _virtualInstruments.Add(channel, virtInst);
            }
            else
            {
                throw new Exception("Virtual Instrument already exists for channel -> " + channel);
            }
        }

        /// <summary>
        /// Deletes an existing Virtual Instrument, that is associated with the specified <see cref="ProgrammerChannel">channel</see>.
        /// </summary>
        /// <param name="channel">The <see cref="ProgrammerChannel">channel</see>.</param>
        public void DeleteVirtualInstrument(ProgrammerChannel channel)
        {
            // Deleting a channel with no instrument does nothing.
            VirtualInstrument virtInst = GetVirtualInstrument(channel);
            if (virtInst != null)
            {
                // The instrument is removed from the table before it is disposed, so lookups never
                // return a disposed instance.
                _virtualInstruments.Remove(channel);
                virtInst.Dispose();
            }
        }

        #region Priavte Methods

        private Dictionary<ProgrammerChannel, VirtualInstrument> VirtualInstruments
        {
            get
            {
                return _virtualInstruments;
            }
        }

        private void Initialize()
        {
            // Reads the active channel list again; the loop body is empty, so no instrument is
            // created here.
            ulong[] channels = _programmer.GetActiveChannels();
            for (int i = 0; i < channels.Length; i++)
            {
            }
        }
        #endregion
    }
}
