/*
 * Maps remote control pairing onto a single wireless address that is read and written only through
 * the delegates given to the constructor. DisabledAddress means the remote control is off,
 * BroadcastAddress means it is on but unpaired, and any other value means it is paired to that
 * address. Each setter writes only when the stored state would change.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    using Zenrovio.Hia.Audiology.Instrument;
    using System;

    public class HIAInstrumentRemoteControlBehavior : InstrumentRemoteControlBehavior
    {
        /// <summary>
        /// The getter delegate runs on every read, so each property access fetches the current
        /// address afresh.
        /// </summary>
        public HIAInstrumentRemoteControlBehavior(Func<HIAWirelessAddress> addressGetter,
                                                  Action<HIAWirelessAddress> addressSetter,
                                                  Func<HIAWirelessAddress> addressWhenUnpaired)
        {
            this.addressGetter = addressGetter;
            this.addressSetter = addressSetter;
            this.addressWhenUnpaired = addressWhenUnpaired;
        }

        private Action<HIAWirelessAddress> addressSetter;
        private Func<HIAWirelessAddress> addressGetter;
        private Func<HIAWirelessAddress> addressWhenUnpaired;

        public static readonly int DisabledAddress = 0;
        public static readonly int BroadcastAddress = 4194051;

        public override int RemoteControlAddress
        {
            get { return addressGetter.Invoke().Value; }
            set
            {
                // The reserved values and the current value are ignored, so this setter cannot
                // enable or disable the remote control. IsEnabled handles that.
                if (value != RemoteControlAddress && value != DisabledAddress && value != BroadcastAddress)
                {
                    addressSetter.Invoke(new HIAWirelessAddress(value));
                }
            }
        }

        public override bool IsPairedWithRemoteControl => RemoteControlAddress != DisabledAddress && RemoteControlAddress != BroadcastAddress;

        public override bool IsEnabled
        {
            get => RemoteControlAddress != DisabledAddress;
            set
            {
                // Setting true on a paired aid keeps the paired address.
                var desiredAddress = value ? BroadcastAddress : DisabledAddress;
                // Enabling a disabled aid writes BroadcastAddress, leaving it unpaired. Disabling
                // a paired aid, for example one at 1234, writes DisabledAddress and drops the
                // pairing.
                if (value != IsEnabled)
                {
                    addressSetter.Invoke(new HIAWirelessAddress(desiredAddress));
                }
            }
        }

        public override void UnpairFromRemoteControl()
        {
            // The unpaired address comes from the third delegate, not from BroadcastAddress. The
            // write is skipped when the stored address already equals it.
            var unpairedDevice = addressWhenUnpaired.Invoke();
            if (RemoteControlAddress != unpairedDevice.Value)
            {
                addressSetter.Invoke(unpairedDevice);
            }
        }
    }
}
