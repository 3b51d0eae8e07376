/*
 * Translates one of the two extended-press rocker gestures, plain or Tx, into the firmware
 * parameter identifiers, memory blocks and adjustment names that belong to it. The gesture and the
 * contextual-UI flag are fixed in the constructor, and each property is a switch over them, so the
 * getters can be read in any order and any number of times. Identifier and name getters throw
 * InvalidEnumArgumentException for any gesture other than RockerExtendedPress or
 * RockerTxExtendedPress, while the two memory-block getters do not throw. In every getter the Tx
 * case selects the Tx counterpart of the plain case's value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class GestureRockerExtendedPressInformationProvider
    {
        /// <summary>
        /// Set only by the constructor, with no check, so an unsupported gesture is accepted here
        /// and only surfaces when a throwing getter is read.
        /// </summary>
        public UserControlGesture GestureType { get; }

        /// <summary>
        /// Decides between the extended control config blocks and UserControlConfig in
        /// UserControlMemoryBlocks and PositionMemoryBlock; it has no effect on the identifier or
        /// name getters.
        /// </summary>
        private bool SupportsContextualUI { get; }

        public GestureRockerExtendedPressInformationProvider(UserControlGesture userControlGesture, bool supportsContextualUI)
        {
            GestureType = userControlGesture;
            SupportsContextualUI = supportsContextualUI;
        }

        /// <summary>
        /// Matches GestureExtendedPressE2EInformationProvider.GestureAdjustmentName, so the classes
        /// round-trip: E2EAdjustmentName from here builds that provider, and its
        /// GestureAdjustmentName gives back this value.
        /// </summary>
        public string GestureName
        {
            get
            {
                switch (GestureType)
                {
                    case UserControlGesture.RockerExtendedPress:
                        return "GestureExtendedPress";
                    case UserControlGesture.RockerTxExtendedPress:
                        return "GestureTxExtendedPress";
                    default:
                        throw new InvalidEnumArgumentException("Incorrect GestureName for GestureRockerExtendedPressInformationProvider" + GestureType);
                }
            }
        }

        /// <summary>
        /// The press, release and hold identifiers come in up/down pairs that share the same
        /// gesture test; a new gesture has to be added to every switch, or the getter it is missing
        /// from throws.
        /// </summary>
        public ParamIdentifier UpButtonParam
        {
            get
            {
                switch (GestureType)
                {
                    case UserControlGesture.RockerExtendedPress:
                        return ParamIdentifier.GesturePressLongUp;
                    case UserControlGesture.RockerTxExtendedPress:
                        return ParamIdentifier.TxGesturePressLongUp;
                    default:
                        throw new InvalidEnumArgumentException("Incorrect UpButtonParam for GestureRockerExtendedPressInformationProvider " + GestureType);
                }
            }
        }
        public ParamIdentifier DownButtonParam
        {
            get
            {
                switch (GestureType)
                {
                    case UserControlGesture.RockerExtendedPress:
                        return ParamIdentifier.GesturePressLongDown;
                    case UserControlGesture.RockerTxExtendedPress:
                        return ParamIdentifier.TxGesturePressLongDown;
                    default:
                        throw new InvalidEnumArgumentException("Incorrect DownButtonParam for GestureRockerExtendedPressInformationProvider " + GestureType);
                }
            }
        }
        public ParamIdentifier UpButtonReleaseParam
        {
            get
            {
                switch (GestureType)
                {
                    case UserControlGesture.RockerExtendedPress:
                        return ParamIdentifier.GesturePressLongUpRelease;
                    case UserControlGesture.RockerTxExtendedPress:
                        return ParamIdentifier.TxGesturePressLongUpRelease;
                    default:
                        throw new InvalidEnumArgumentException("Incorrect UpButtonReleaseParam for GestureRockerExtendedPressInformationProvider " + GestureType);
                }
            }
        }

        public ParamIdentifier DownButtonReleaseParam
        {
            get
            {
                switch (GestureType)
                {
                    case UserControlGesture.RockerExtendedPress:
                        return ParamIdentifier.GesturePressLongDownRelease;
                    case UserControlGesture.RockerTxExtendedPress:
                        return ParamIdentifier.TxGesturePressLongDownRelease;
                    default:
                        throw new InvalidEnumArgumentException("Incorrect DownButtonReleaseParam for GestureRockerExtendedPressInformationProvider " + GestureType);
                }
            }
        }
        public ParamIdentifier UpButtonHoldParam
        {
            get
            {
                switch (GestureType)
                {
                    case UserControlGesture.RockerExtendedPress:
                        return ParamIdentifier.GesturePressLongUpHold;
                    case UserControlGesture.RockerTxExtendedPress:
                        return ParamIdentifier.TxGesturePressLongUpHold;
                    default:
                        throw new InvalidEnumArgumentException("Incorrect UpButtonHoldParam for GestureRockerExtendedPressInformationProvider " + GestureType);
                }
            }
        }

        public ParamIdentifier DownButtonHoldParam
        {
            get
            {
                switch (GestureType)
                {
                    case UserControlGesture.RockerExtendedPress:
                        return ParamIdentifier.GesturePressLongDownHold;
                    case UserControlGesture.RockerTxExtendedPress:
                        return ParamIdentifier.TxGesturePressLongDownHold;
                    default:
                        throw new InvalidEnumArgumentException("Incorrect DownButtonHoldParam for GestureRockerExtendedPressInformationProvider " + GestureType);
                }
            }
        }

        /// <summary>
        /// Gives the short-press identifiers, the same ones
        /// GestureRockerShortPressInformationProvider returns as UpButtonParam and DownButtonParam
        /// for the matching short-press gesture.
        /// </summary>
        public ParamIdentifier ShortPressParamUp
        {
            get
            {
                switch (GestureType)
                {
                    case UserControlGesture.RockerExtendedPress:
                        return ParamIdentifier.GesturePressShortUp;
                    case UserControlGesture.RockerTxExtendedPress:
                        return ParamIdentifier.TxGesturePressShortUp;
                    default:
                        throw new InvalidEnumArgumentException("Incorrect ShortPressParamUp for GestureRockerExtendedPressInformationProvider " + GestureType);
                }
            }
        }
        public ParamIdentifier ShortPressParamDown
        {
            get
            {
                switch (GestureType)
                {
                    case UserControlGesture.RockerExtendedPress:
                        return ParamIdentifier.GesturePressShortDown;
                    case UserControlGesture.RockerTxExtendedPress:
                        return ParamIdentifier.TxGesturePressShortDown;
                    default:
                        throw new InvalidEnumArgumentException("Incorrect ShortPressParamDown for GestureRockerExtendedPressInformationProvider " + GestureType);
                }
            }
        }

        /// <summary>
        /// Lazy iterator: nothing runs until the sequence is enumerated, and the switch is
        /// evaluated again on each enumeration. With contextual UI a supported gesture yields
        /// exactly one extended block, for example only ExtendedTxControlConfig for
        /// RockerTxExtendedPress; without it the only element is UserControlConfig.
        /// </summary>
        public IEnumerable<MemoryTypeID> UserControlMemoryBlocks
        {
            get
            {
                if (SupportsContextualUI)
                {
                    switch (GestureType)
                    {
                        case UserControlGesture.RockerExtendedPress:
                            yield return MemoryTypeID.ExtendedControlConfig;
                            // yield break ends the iterator here, so UserControlConfig below is
                            // not appended after the extended block.
                            yield break;
                        case UserControlGesture.RockerTxExtendedPress:
                            yield return MemoryTypeID.ExtendedTxControlConfig;
                            yield break;
                        default:
                            // With contextual UI on and any other gesture, the sequence is empty
                            // rather than holding UserControlConfig, unlike PositionMemoryBlock.
                            yield break;
                    }
                }

                // Reached only when contextual UI is off, because each branch above ends in yield
                // break; the gesture is not checked on this path.
                yield return MemoryTypeID.UserControlConfig;
            }
        }

        /// <summary>
        /// Returns the block UserControlMemoryBlocks would yield for a supported gesture; it never
        /// throws, and any other gesture maps to UserControlConfig whether or not contextual UI is
        /// on.
        /// </summary>
        public MemoryTypeID PositionMemoryBlock
        {
            get
            {
                if (SupportsContextualUI)
                {
                    switch (GestureType)
                    {
                        case UserControlGesture.RockerExtendedPress:
                            return MemoryTypeID.ExtendedControlConfig;
                        case UserControlGesture.RockerTxExtendedPress:
                            return MemoryTypeID.ExtendedTxControlConfig;
                        default:
                            return MemoryTypeID.UserControlConfig;
                    }
                }

                return MemoryTypeID.UserControlConfig;
            }
        }

        /// <summary>
        /// These are the only two names GestureExtendedPressE2EInformationProvider accepts, so a
        /// provider built from either value resolves all its getters.
        /// </summary>
        public string E2EAdjustmentName
        {
            get
            {
                switch (GestureType)
                {
                    case UserControlGesture.RockerExtendedPress:
                        return "GestureExtendedPressE2E";
                    case UserControlGesture.RockerTxExtendedPress:
                        return "GestureTxExtendedPressE2E";
                    default:
                        throw new InvalidEnumArgumentException("Incorrect E2EAdjustmentName for GestureRockerExtendedPressInformationProvider " + GestureType);
                }
            }
        }
    }
}
