namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// UserControlGesture extension methods
    /// </summary>
    public static class UserControlGestureExtensions
    {
        /// <summary>
        /// Is the gesture a rotate gesture
        /// </summary>
        /// <param name="userControlGesture">Gesture to check</param>
        /// <returns>True if the specified gesture is an Analog or Digital Rotate</returns>
        public static bool IsRotate(this UserControlGesture userControlGesture)
        {
            // Rotate gestures count as similar only when they are equal, so analog and digital
            // rotate do not match each other.
            return userControlGesture == UserControlGesture.AnalogRotate || userControlGesture == UserControlGesture.DigitalRotate;
        }

        /// <summary>
        /// Is the gesture a Short press gesture
        /// </summary>
        /// <param name="userControlGesture">Gesture to check</param>
        /// <returns>True if the specified gesture is a Short Press gesture</returns>
        public static bool IsShortPress(this UserControlGesture userControlGesture)
        {
            return userControlGesture == UserControlGesture.PushButtonShortPress ||
                       userControlGesture == UserControlGesture.RockerShortPress ||
                       userControlGesture == UserControlGesture.RockerTxShortPress ||
                       userControlGesture == UserControlGesture.CapacativeShortPress;
        }

        /// <summary>
        /// Is the gesture a extended press gesture
        /// </summary>
        /// <param name="userControlGesture">Gesture to check</param>
        /// <returns>True if the specified gesture is a Extended Press gesture</returns>
        public static bool IsExtendedPress(this UserControlGesture userControlGesture)
        {
            return userControlGesture == UserControlGesture.PushButtonExtendedPress ||
                       userControlGesture == UserControlGesture.RockerExtendedPress ||
                       userControlGesture == UserControlGesture.RockerTxExtendedPress ||
                       userControlGesture == UserControlGesture.CapacativeExtendedPress;
        }

        /// <summary>
        /// Is the gesture a long press gesture
        /// </summary>
        /// <param name="userControlGesture">Gesture to check</param>
        /// <returns>True if the specified gesture is a Long Press gesture</returns>
        public static bool IsLongPress(this UserControlGesture userControlGesture)
        {
            // The rocker gestures have no long press in this test.
            return userControlGesture == UserControlGesture.PushButtonLongPress || userControlGesture == UserControlGesture.CapacativeLongPress;
        }

        /// <summary>
        /// Returns true if the gesture is Tap or Tx Tap.
        /// </summary>
        /// <param name="userControlGesture">Gesture to check</param>
        /// <returns>True if the specified gesture is a Tap or Tx Tap gesture</returns>
        public static bool IsTap(this UserControlGesture userControlGesture)
        {
            return userControlGesture == UserControlGesture.Tap || userControlGesture == UserControlGesture.TxTap;
        }

        /// <summary>
        /// Determines the similarity of two gestures. I.E more "like" each other than not.
        /// </summary>
        /// <param name="userControlGesture">The source gesture</param>
        /// <param name="gesture">The gesture to check similarity agaisnt</param>
        /// <returns>True if the gestures are the same or similar.</returns>
        public static bool IsGestureSimilar(this UserControlGesture userControlGesture, UserControlGesture gesture)
        {
            // Each group test needs both gestures in the same group; gestures in different groups
            // fall through to false.
            if (userControlGesture.IsExtendedPress() && gesture.IsExtendedPress())
            {
                return true;
            }

            if (userControlGesture.IsLongPress() && gesture.IsLongPress())
            {
                return true;
            }

            if (userControlGesture.IsShortPress() && gesture.IsShortPress())
            {
                return true;
            }

            if (userControlGesture.IsTap() && gesture.IsTap())
            {
                return true;
            }

            // Two rotate gestures match only when they are identical.
            if (userControlGesture.IsRotate() && gesture.IsRotate() && userControlGesture == gesture)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Is the gesture a NFMI Transmitter rocker gesture
        /// </summary>
        /// <param name="userControlGesture">Gesture to check</param>
        /// <returns>True if the specified gesture is RockerTxShortPress or RockerTxExtendedPress or TxTap</returns>
        public static bool IsNFMITransmitterGesture(this UserControlGesture userControlGesture)
        {
            // Only the Tx rocker presses and TxTap are transmitter gestures; plain Tap and the
            // other rocker presses are not.
            switch (userControlGesture)
            {
                case UserControlGesture.RockerTxShortPress:
                case UserControlGesture.RockerTxExtendedPress:
                case UserControlGesture.TxTap:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Sets a gesture to the function "group" value 
        /// </summary>
        /// <param name="gesture">The gesture adjustment to set</param>
        /// <param name="function">The user control function to "group" to</param>
        /// <returns>True if the set was successful.</returns>
        public static bool TrySetGestureToUserControlFunctionGroup(this IGestureAdjustment gesture, UserControlFunction function)
        {
            // Each group branch returns true without checking the result of its TrySetToDefault
            // call, so true means only that the group was recognised.
            if (function.IsBalanceControl())
            {
                gesture.TrySetToDefaultBalanceControl();
                return true;
            }

            if (function.IsVolumeControl())
            {
                gesture.TrySetToDefaultVolumeControl();
                return true;
            }

            if (function.IsTinnitusLevelControl())
            {
                gesture.TrySetToDefaultTinnitusLevelControl();
                return true;
            }

            if (function.IsAccessoryVolumeControl())
            {
                gesture.TrySetToDefaultAccessoryVolumeControl();
                return true;
            }

            // Disabled is set directly because it has no default setter.
            if (function == UserControlFunction.Disabled)
            {
                gesture.PositionAsUserControlFunction = UserControlFunction.Disabled;
                return true;
            }

            // False means the function belongs to no group handled here, such as Mute or PowerOff,
            // and the gesture is left unchanged.
            return false;
        }
    }
}
