/*
 * Remote control behavior for instruments without wireless configuration. Every property getter
 * and setter and UnpairFromRemoteControl throws AudiologyException with the same message, so a
 * caller learns of the missing capability on first use instead of reading default values.
 */
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Instrument {
    public class IncapableInstrumentRemoteControlBehavior : InstrumentRemoteControlBehavior {
        /// <summary>
        /// A single shared instance is enough because the class has no state.
        /// </summary>
        public static readonly IncapableInstrumentRemoteControlBehavior Common =
            new IncapableInstrumentRemoteControlBehavior();

        public override int RemoteControlAddress {
            get {
                // Calling ToString with a culture on a string returns that same string, so the
                // message text stays as written.
                throw new AudiologyException("This instrument does not support wireless configuration.".ToString(CultureInfo.InvariantCulture));
            }
            set {
                throw new AudiologyException("This instrument does not support wireless configuration.".ToString(CultureInfo.InvariantCulture));
            }
        }

        public override bool IsPairedWithRemoteControl {
            get {
                throw new AudiologyException("This instrument does not support wireless configuration.".ToString(CultureInfo.InvariantCulture));
            }
        }

        public override bool IsEnabled {
            get {
                throw new AudiologyException("This instrument does not support wireless configuration.".ToString(CultureInfo.InvariantCulture));
            }
            set {
                throw new AudiologyException("This instrument does not support wireless configuration.".ToString(CultureInfo.InvariantCulture));
            }
        }

        public override void UnpairFromRemoteControl() {
            throw new AudiologyException("This instrument does not support wireless configuration.".ToString(CultureInfo.InvariantCulture));
        }
    }
}
