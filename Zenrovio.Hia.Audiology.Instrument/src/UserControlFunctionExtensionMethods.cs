/*
 * Sorts UserControlFunction values into control groups (volume, tinnitus level, accessory volume,
 * balance) and single-value functions, and into sub-kinds such as binaural or same-side composite
 * directions and sprinkler increase or decrease steps. Each group predicate is a list of explicit
 * equality checks. The composite-direction predicates are unions of the binaural and same-side
 * ones. IsSameGroupAs and the ToSprinkler conversions are built on the group predicates, so a
 * value only joins a group for all of them once it is added to that group's predicate.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    using System;

    using Zenrovio.Hia.Audiology;

    /// <summary>
    /// Extension methods for user control functions.
    /// </summary>
    public static class UserControlFunctionExtensionMethods
    {
        /// <summary>
        /// Holds seven sprinkler values, with no balance increase among them. IsSprinklerIncrease
        /// and IsSprinklerDecrease together name the same seven values.
        /// </summary>
        private static readonly UserControlFunction[] SprinklerFunctions = new[]
            {
                UserControlFunction.VolumeSprinklerDecrease,
                UserControlFunction.VolumeSprinklerIncrease,
                UserControlFunction.BalanceSprinklerDecrease,
                UserControlFunction.TinnitusLevelSprinklerDecrease,
                UserControlFunction.TinnitusLevelSprinklerIncrease,
                UserControlFunction.AccessoryVolumeSprinklerDecrease,
                UserControlFunction.AccessoryVolumeSprinklerIncrease
            };

        public static bool IsDisabled(this UserControlFunction function)
        {
            return UserControlFunction.Disabled == function;
        }

        /// <summary>
        /// Only MemoryIncrease matches. IsSameGroupAs uses this test as its memory group.
        /// </summary>
        public static bool IsMemoryChange(this UserControlFunction function)
        {
            return function == UserControlFunction.MemoryIncrease;
        }

        public static bool IsVolumeControl(this UserControlFunction function)
        {
            // The volume group has seven members: the plain control, both binaural and both
            // same-side composite directions, and both sprinkler steps. So
            // VolumeSprinklerIncrease, for example, returns true.
            return ((function == UserControlFunction.Volume) ||
                    (function == UserControlFunction.VolumeRightRaiseLeftLower) ||
                    (function == UserControlFunction.VolumeLeftRaiseRightLower) ||
                    (function == UserControlFunction.VolumeDownUp) ||
                    (function == UserControlFunction.VolumeUpDown) ||
                    (function == UserControlFunction.VolumeSprinklerIncrease) ||
                    (function == UserControlFunction.VolumeSprinklerDecrease));
        }

        /// <summary>
        /// True for the four composite volume directions (two binaural, two same-side). Plain
        /// Volume and the sprinkler steps return false.
        /// </summary>
        public static bool IsCompositeVolumeControlDirection(this UserControlFunction function)
        {
            return IsBinauralCompositeVolumeControlDirection(function) || IsSameSideCompositeVolumeControlDirection(
                       function);
        }

        public static bool IsBinauralCompositeVolumeControlDirection(this UserControlFunction function)
        {
            return function == UserControlFunction.VolumeRightRaiseLeftLower ||
                      function == UserControlFunction.VolumeLeftRaiseRightLower;
        }

        public static bool IsSameSideCompositeVolumeControlDirection(this UserControlFunction function)
        {
            return function == UserControlFunction.VolumeUpDown
                   || function == UserControlFunction.VolumeDownUp;
        }

        public static bool IsTinnitusLevelControl(this UserControlFunction function)
        {
            // Same seven-member shape as the volume group, with TinnitusLevel as the plain
            // control.
            return ((function == UserControlFunction.TinnitusLevel) ||
                    (function == UserControlFunction.TinnitusRightRaiseLeftLower) ||
                    (function == UserControlFunction.TinnitusLeftRaiseRightLower) ||
                    (function == UserControlFunction.TinnitusDownUp) ||
                    (function == UserControlFunction.TinnitusUpDown) ||
                    (function == UserControlFunction.TinnitusLevelSprinklerIncrease) ||
                    (function == UserControlFunction.TinnitusLevelSprinklerDecrease));
        }

        public static bool IsCompositeTinnitusLevelControlDirection(this UserControlFunction function)
        {
            return IsBinauralCompositeTinnitusLevelControlDirection(function) || IsSameSideCompositeTinnitusLevelControlDirection(
                       function);
        }

        public static bool IsBinauralCompositeTinnitusLevelControlDirection(this UserControlFunction function)
        {
            return ((function == UserControlFunction.TinnitusRightRaiseLeftLower) ||
                    (function == UserControlFunction.TinnitusLeftRaiseRightLower));
        }

        public static bool IsSameSideCompositeTinnitusLevelControlDirection(this UserControlFunction function)
        {
            return ((function == UserControlFunction.TinnitusUpDown) ||
                    (function == UserControlFunction.TinnitusDownUp));
        }

        public static bool IsAccessoryVolumeControl(this UserControlFunction function)
        {
            // Same seven-member shape again, with AccessoryVolume as the plain control.
            return ((function == UserControlFunction.AccessoryVolume) ||
                    (function == UserControlFunction.AccessoryVolumeRightRaiseLeftLower) ||
                    (function == UserControlFunction.AccessoryVolumeLeftRaiseRightLower) ||
                    (function == UserControlFunction.AccessoryVolumeDownUp) ||
                    (function == UserControlFunction.AccessoryVolumeUpDown) ||
                    (function == UserControlFunction.AccessoryVolumeSprinklerIncrease) ||
                    (function == UserControlFunction.AccessoryVolumeSprinklerDecrease));
        }

        public static bool IsCompositeAccessoryVolumeControlDirection(this UserControlFunction function)
        {
            return IsBinauralCompositeAccessoryVolumeControlDirection(function) || IsSameSideCompositeAccessoryVolumeControlDirection(
                       function);
        }

        public static bool IsBinauralCompositeAccessoryVolumeControlDirection(this UserControlFunction function)
        {
            return ((function == UserControlFunction.AccessoryVolumeRightRaiseLeftLower) ||
                    (function == UserControlFunction.AccessoryVolumeLeftRaiseRightLower));
        }

        public static bool IsSameSideCompositeAccessoryVolumeControlDirection(this UserControlFunction function)
        {
            return ((function == UserControlFunction.AccessoryVolumeUpDown) ||
                    (function == UserControlFunction.AccessoryVolumeDownUp));
        }

        public static bool IsBalanceControl(this UserControlFunction function)
        {
            // Balance has four members: no same-side composite directions and only a sprinkler
            // decrease. That is why ToSprinklerIncrease leaves balance values as they are.
            return ((function == UserControlFunction.Balance) ||
                    (function == UserControlFunction.BalanceTransmitterRaiseReceiverLower) ||
                    (function == UserControlFunction.BalanceReceiverRaiseTransmitterLower) ||
                    (function == UserControlFunction.BalanceSprinklerDecrease));
        }

        public static bool IsBinauralCompositeBalanceControlDirection(this UserControlFunction function)
        {
            return ((function == UserControlFunction.BalanceTransmitterRaiseReceiverLower) ||
                    (function == UserControlFunction.BalanceReceiverRaiseTransmitterLower));
        }

        public static bool IsCompositeBalanceControlDirection(this UserControlFunction function)
        {
            // Balance has only binaural composite directions, so this is the same test as
            // IsBinauralCompositeBalanceControlDirection.
            return IsBinauralCompositeBalanceControlDirection(function);
        }

        public static bool IsMuteToggle(this UserControlFunction function)
        {
            return UserControlFunction.Mute == function;
        }

        public static bool IsPowerOff(this UserControlFunction function)
        {
            return UserControlFunction.PowerOff == function;
        }

        public static bool IsAccessoryStream(this UserControlFunction function)
        {
            return UserControlFunction.AccessoryStream == function;
        }

        public static bool IsManualAlert(this UserControlFunction function)
        {
            return UserControlFunction.ManualAlert == function;
        }

        public static bool IsPersonalVoiceAssistant(this UserControlFunction function)
        {
            return UserControlFunction.PersonalVoiceAssistant == function;
        }

        public static bool IsTuningAssistant(this UserControlFunction function)
        {
            return UserControlFunction.TuningAssistant == function;
        }

        [Obsolete("These functions should eventually be put away. Remove when all usages removed.")]
        public static bool IsSprinkler(this UserControlFunction function)
        {
            // Linear scan of the seven-value SprinklerFunctions array. It is true exactly for the
            // values matched by IsSprinklerIncrease or IsSprinklerDecrease.
            return Array.Exists(UserControlFunctionExtensionMethods.SprinklerFunctions, candidate => candidate == function);
        }

        /// <summary>
        /// Determines whether the function is a same side composite direction.
        /// </summary>
        public static bool IsSameSideCompositeDirection(this UserControlFunction function)
        {
            // Six values: the up-down and down-up pair from each of the volume, tinnitus and
            // accessory volume groups. Balance contributes none.
            return IsSameSideCompositeVolumeControlDirection(function)
                || IsSameSideCompositeTinnitusLevelControlDirection(function)
                || IsSameSideCompositeAccessoryVolumeControlDirection(function);
        }

        /// <summary>
        /// Determines whether the function is a binaural composite direction.
        /// </summary>
        public static bool IsBinauralCompositeDirection(this UserControlFunction function)
        {
            // Eight values: the two raise/lower pairs from each of the four control groups.
            return IsBinauralCompositeVolumeControlDirection(function)
                   || IsBinauralCompositeTinnitusLevelControlDirection(function)
                   || IsBinauralCompositeAccessoryVolumeControlDirection(function)
                   || IsBinauralCompositeBalanceControlDirection(function);
        }

        /// <summary>
        /// Determines whether the function is a composite direction.
        /// </summary>
        public static bool IsCompositeDirection(this UserControlFunction function)
        {
            // Matches the fourteen values covered by IsSameSideCompositeDirection and
            // IsBinauralCompositeDirection together, reached through the per-group composite
            // predicates.
            return IsCompositeVolumeControlDirection(function)
                   || IsCompositeTinnitusLevelControlDirection(function)
                   || IsCompositeAccessoryVolumeControlDirection(function)
                   || IsCompositeBalanceControlDirection(function);
        }

        /// <summary>
        /// Converts from one sprinkler decrease to another
        /// </summary>
        /// <param name="function">The input UserControlFunction</param>
        /// <returns>The new UserControlFunction</returns>
        public static UserControlFunction ToSprinklerDecrease(this UserControlFunction function)
        {
            // The groups are checked in a fixed order, but the four group lists share no value, so
            // at most one branch can match. For example, VolumeUpDown gives
            // VolumeSprinklerDecrease and TinnitusLevelSprinklerIncrease gives
            // TinnitusLevelSprinklerDecrease. A value that is already a sprinkler decrease maps to
            // itself.
            if (IsVolumeControl(function))
            {
                return UserControlFunction.VolumeSprinklerDecrease;
            }
            else if (IsTinnitusLevelControl(function))
            {
                return UserControlFunction.TinnitusLevelSprinklerDecrease;
            }
            else if (IsBalanceControl(function))
            {
                return UserControlFunction.BalanceSprinklerDecrease;
            }
            else if (IsAccessoryVolumeControl(function))
            {
                return UserControlFunction.AccessoryVolumeSprinklerDecrease;
            }

            // Values outside the four control groups, such as MemoryIncrease or Mute, come back
            // unchanged.
            return function;
        }

        /// <summary>
        /// Converts from one sprinkler increase to another
        /// </summary>
        /// <param name="function">The input UserControlFunction</param>
        /// <returns>The new UserControlFunction</returns>
        public static UserControlFunction ToSprinklerIncrease(this UserControlFunction function)
        {
            // Mirrors ToSprinklerDecrease but has no balance branch, because no balance sprinkler
            // increase is referenced here. Balance and BalanceSprinklerDecrease are returned as
            // given, while AccessoryVolumeDownUp gives AccessoryVolumeSprinklerIncrease.
            if (IsVolumeControl(function))
            {
                return UserControlFunction.VolumeSprinklerIncrease;
            }
            else if (IsTinnitusLevelControl(function))
            {
                return UserControlFunction.TinnitusLevelSprinklerIncrease;
            }
            else if (IsAccessoryVolumeControl(function))
            {
                return UserControlFunction.AccessoryVolumeSprinklerIncrease;
            }

            return function;
        }

        public static bool IsSprinklerIncrease(this UserControlFunction function)
        {
            return
                function == UserControlFunction.VolumeSprinklerIncrease ||
                function == UserControlFunction.TinnitusLevelSprinklerIncrease ||
                function == UserControlFunction.AccessoryVolumeSprinklerIncrease;
        }

        public static bool IsSprinklerDecrease(this UserControlFunction function)
        {
            // Four values, one per control group. Balance appears only here and not in
            // IsSprinklerIncrease.
            return
                function == UserControlFunction.VolumeSprinklerDecrease ||
                function == UserControlFunction.TinnitusLevelSprinklerDecrease ||
                function == UserControlFunction.BalanceSprinklerDecrease ||
                function == UserControlFunction.AccessoryVolumeSprinklerDecrease;
        }

        public static bool IsEligibleForE2E(this UserControlFunction function)
        {
            // Excludes exactly three values. Every other value returns true, including
            // MemoryIncrease, Mute and any value that no other predicate names.
            return (function != UserControlFunction.Disabled) &&
                   (function != UserControlFunction.PowerOff) &&
                   (function != UserControlFunction.PersonalVoiceAssistant);
        }

        /// <summary>
        /// Only the eleven groups tested below count. A function in none of them, such as
        /// ManualAlert, belongs to no group, so ManualAlert paired with itself returns false.
        /// </summary>
        public static bool IsSameGroupAs(this UserControlFunction thisFunction, UserControlFunction thatFunction)
        {
            // Each nested if falls through only when the pair does not share that group. So false
            // is reached only after all eleven group tests fail, and the first shared group goes
            // straight to return true. For example, VolumeUpDown with VolumeSprinklerDecrease
            // shares the volume group and gives true, while Volume with TinnitusLevel gives false.
            if (!(UserControlFunctionExtensionMethods.IsDisabled(thisFunction) && UserControlFunctionExtensionMethods.IsDisabled(thatFunction)))
                if (!(UserControlFunctionExtensionMethods.IsMemoryChange(thisFunction) && UserControlFunctionExtensionMethods.IsMemoryChange(thatFunction)))
                    if (!(UserControlFunctionExtensionMethods.IsVolumeControl(thisFunction) && UserControlFunctionExtensionMethods.IsVolumeControl(thatFunction)))
                        if (!(UserControlFunctionExtensionMethods.IsTinnitusLevelControl(thisFunction) && UserControlFunctionExtensionMethods.IsTinnitusLevelControl(thatFunction)))
                            if (!(UserControlFunctionExtensionMethods.IsBalanceControl(thisFunction) && UserControlFunctionExtensionMethods.IsBalanceControl(thatFunction)))
                                if (!(UserControlFunctionExtensionMethods.IsMuteToggle(thisFunction) && UserControlFunctionExtensionMethods.IsMuteToggle(thatFunction)))
                                    if (!(UserControlFunctionExtensionMethods.IsPowerOff(thisFunction) && UserControlFunctionExtensionMethods.IsPowerOff(thatFunction)))
                                        if (!(UserControlFunctionExtensionMethods.IsAccessoryStream(thisFunction) && UserControlFunctionExtensionMethods.IsAccessoryStream(thatFunction)))
                                            if (!(UserControlFunctionExtensionMethods.IsAccessoryVolumeControl(thisFunction) && UserControlFunctionExtensionMethods.IsAccessoryVolumeControl(thatFunction)))
                                                if (!(UserControlFunctionExtensionMethods.IsPersonalVoiceAssistant(thisFunction) && UserControlFunctionExtensionMethods.IsPersonalVoiceAssistant(thatFunction)))
                                                    if (!(UserControlFunctionExtensionMethods.IsTuningAssistant(thisFunction) && UserControlFunctionExtensionMethods.IsTuningAssistant(thatFunction)))
                                                        return false;
            // Reached when any one group test found both functions in that group, for example two
            // different balance values.
            return true;
        }
    }
}
