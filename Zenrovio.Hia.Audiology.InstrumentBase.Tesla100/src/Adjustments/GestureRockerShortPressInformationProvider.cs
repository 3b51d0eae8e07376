/*
 * Translates one of the two short-press rocker gestures, plain or Tx, into the firmware parameter
 * identifiers, memory blocks and related adjustment names it uses. Both constructor inputs are
 * fixed, and every getter is a switch over them with no side effects and no required order.
 * Identifier and name getters throw InvalidEnumArgumentException for any gesture other than
 * RockerShortPress or RockerTxShortPress; the memory-block getters do not throw. Its names link to
 * the extended-press classes: E2EAdjustmentName matches
 * GestureExtendedPressE2EInformationProvider.ShortPressE2EAdjustmentName, and
 * ExtendedPressAdjustment matches the extended provider's GestureName.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class GestureRockerShortPressInformationProvider
    {
        /// <summary>
        /// The constructor does not validate it; an unsupported gesture is only reported when a
        /// throwing getter is read.
        /// </summary>
        public UserControlGesture GestureType { get; }

        /// <summary>
        /// Only the two memory-block getters read this; it picks the extended and config-2 blocks
        /// over UserControlConfig.
        /// </summary>
        private bool SupportsContextualUI { get; }

        public GestureRockerShortPressInformationProvider(UserControlGesture userControlGesture, bool supportsContextualUI)
        {
            GestureType = userControlGesture;
            SupportsContextualUI = supportsContextualUI;
        }

        public string GestureName
        {
            get
            {
                switch (GestureType)
                {
                    case UserControlGesture.RockerShortPress:
                        return "GestureShortPress";
                    case UserControlGesture.RockerTxShortPress:
                        return "GestureTxShortPress";
                    default:
                        throw new InvalidEnumArgumentException("Incorrect GestureName for GestureRockerShortPressInformationProvider " + GestureType);
                }
            }
        }

        /// <summary>
        /// The identifiers here equal the extended-press provider's ShortPressParamUp and
        /// ShortPressParamDown for the matching plain or Tx gesture.
        /// </summary>
        public ParamIdentifier UpButtonParam
        {
            get
            {
                switch (GestureType)
                {
                    case UserControlGesture.RockerShortPress:
                        return ParamIdentifier.GesturePressShortUp;
                    case UserControlGesture.RockerTxShortPress:
                        return ParamIdentifier.TxGesturePressShortUp;
                    default:
                        throw new InvalidEnumArgumentException("Incorrect UpButtonParam for GestureRockerShortPressInformationProvider " + GestureType);
                }
            }
        }
        public ParamIdentifier DownButtonParam
        {
            get
            {
                switch (GestureType)
                {
                    case UserControlGesture.RockerShortPress:
                        return ParamIdentifier.GesturePressShortDown;
                    case UserControlGesture.RockerTxShortPress:
                        return ParamIdentifier.TxGesturePressShortDown;
                    default:
                        throw new InvalidEnumArgumentException("Incorrect DownButtonParam for GestureRockerShortPressInformationProvider " + GestureType);
                }
            }
        }
        public ParamIdentifier UpButtonReleaseParam
        {
            get
            {
                switch (GestureType)
                {
                    case UserControlGesture.RockerShortPress:
                        return ParamIdentifier.GesturePressLongUpRelease;
                    case UserControlGesture.RockerTxShortPress:
                        return ParamIdentifier.TxGesturePressLongUpRelease;
                    default:
                        throw new InvalidEnumArgumentException("Incorrect UpButtonReleaseParam for GestureRockerShortPressInformationProvider " + GestureType);
                }
            }
        }

        public ParamIdentifier DownButtonReleaseParam
        {
            get
            {
                switch (GestureType)
                {
                    case UserControlGesture.RockerShortPress:
                        return ParamIdentifier.GesturePressLongDownRelease;
                    case UserControlGesture.RockerTxShortPress:
                        return ParamIdentifier.TxGesturePressLongDownRelease;
                    default:
                        throw new InvalidEnumArgumentException("Incorrect DownButtonReleaseParam for GestureRockerShortPressInformationProvider " + GestureType);
                }
            }
        }
        /// <summary>
        /// Lazy iterator, evaluated again on each enumeration. With contextual UI it yields two
        /// blocks in order, the extended block and then the config-2 block (ExtendedControlConfig
        /// then ControlConfig2 for RockerShortPress), and stops; any other gesture then gives an
        /// empty sequence. Without contextual UI the only element is UserControlConfig, whatever
        /// the gesture.
        /// </summary>
        public IEnumerable<MemoryTypeID> UserControlMemoryBlocks
        {
            get
            {
                if (SupportsContextualUI)
                {
                    switch (GestureType)
                    {
                        case UserControlGesture.RockerShortPress:
                            yield return MemoryTypeID.ExtendedControlConfig;
                            yield return MemoryTypeID.ControlConfig2;
                            // Ends the iterator so UserControlConfig is not appended after the two
                            // contextual blocks.
                            yield break;
                        case UserControlGesture.RockerTxShortPress:
                            yield return MemoryTypeID.ExtendedTxControlConfig;
                            yield return MemoryTypeID.TxControlConfig2;
                            yield break;
                        default:
                            yield break;
                    }
                }

                // Reached only with contextual UI off, since every case above ends in yield break.
                yield return MemoryTypeID.UserControlConfig;
            }
        }

        /// <summary>
        /// Returns the first block UserControlMemoryBlocks yields for a supported gesture. The
        /// switch has no default, so with contextual UI on an unknown gesture falls out to
        /// UserControlConfig; this getter never throws.
        /// </summary>
        public MemoryTypeID PositionMemoryBlock
        {
            get
            {
                if (SupportsContextualUI)
                {
                    switch (GestureType)
                    {
                        case UserControlGesture.RockerShortPress:
                            return MemoryTypeID.ExtendedControlConfig;
                        case UserControlGesture.RockerTxShortPress:
                            return MemoryTypeID.ExtendedTxControlConfig;
                    }
                }

                return MemoryTypeID.UserControlConfig;
            }
        }

        /// <summary>
        /// These equal the values
        /// GestureExtendedPressE2EInformationProvider.ShortPressE2EAdjustmentName returns, so both
        /// classes name the same short-press E2E adjustment.
        /// </summary>
        public string E2EAdjustmentName
        {
            get
            {
                switch (GestureType)
                {
                    case UserControlGesture.RockerShortPress:
                        return "GestureShortPressE2E";
                    case UserControlGesture.RockerTxShortPress:
                        return "GestureTxShortPressE2E";
                    default:
                        throw new InvalidEnumArgumentException("Incorrect E2EAdjustmentName for GestureRockerShortPressInformationProvider " + GestureType);
                }
            }
        }
        
        /// <summary>
        /// Names the extended-press adjustment paired with this short-press gesture; it equals the
        /// extended provider's GestureName for the matching extended gesture.
        /// </summary>
        public string ExtendedPressAdjustment
        {
            get
            {
                switch (GestureType)
                {
                    case UserControlGesture.RockerShortPress:
                        return "GestureExtendedPress";
                    case UserControlGesture.RockerTxShortPress:
                        return "GestureTxExtendedPress";
                    default:
                        throw new InvalidEnumArgumentException("Incorrect ExtendedPressAdjustment for GestureRockerShortPressInformationProvider " + GestureType);
                }
            }
        }
    }
}
