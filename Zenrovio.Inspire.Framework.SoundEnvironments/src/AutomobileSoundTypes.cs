/*
 * String keys for the automobile scene's sounds. The string value is the key, not the field name,
 * so Ambulance holds "mcRearViewButton" and DriverPassenger holds "mcAutomobileDriver". Most keys
 * carry an "mc" prefix.
 */
using System;

namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public class AutomobileSoundTypes
    {
        public const String DriverPassenger = "mcAutomobileDriver";
        public const String PassenegerFront = "mcPassengerFront";
        public const String PassengerBackRight = "mcPassengerBackRight";
        public const String PassengerBackLeft = "mcPassengerBackLeft";
        public const String WiperButton = "mcWiperButton";
        public const String FanButton = "mcFanButton";
        public const String BlinkerButton = "mcBlinker";
        public const String RadioChannel1 = "mcRadioChannel1";
        public const String RadioChannel2 = "mcRadioChannel2";
        public const String RadioChannel3 = "mcRadioChannel3";
        public const String SteeringWheelHorn = "mcSteeringWheelHorn";
        public const String IgnitionButton = "mcIgnitionButton";
        public const String WindowButton = "mcWindowButton";
        public const String Ambulance = "mcRearViewButton";
        /// <summary>
        /// The three window sound keys have no "mc" prefix, and each one equals its field name.
        /// </summary>
        public const String WindowOpening = "WindowOpening";
        public const String WindowClosing = "WindowClosing";
        public const String WindowOpenRoadNoise = "WindowOpenRoadNoise";
    }
}
