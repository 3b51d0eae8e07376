/*
 * Takes a tap gesture type and a contextual-UI flag, both fixed at construction, and derives from
 * them the gesture adjustment name, the firmware parameter, the E2E adjustment name and the memory
 * blocks for that gesture. Tap and TxTap are the only handled values. The name and parameter
 * lookups throw InvalidEnumArgumentException for any other value, while the memory-block members
 * fall back instead of throwing. Without contextual UI, both memory-block members resolve to
 * GestureShortPressInner whatever the gesture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class GestureTapInformationProvider
    {
        public UserControlGesture GestureType { get; }

        private bool SupportsContextualUI { get; }

        public GestureTapInformationProvider(UserControlGesture userControlGesture, bool supportsContextualUI)
        {
            GestureType = userControlGesture;
            SupportsContextualUI = supportsContextualUI; 
        }

        public string GestureName =>
            GestureType switch
            {
                UserControlGesture.Tap => "GestureTap",
                UserControlGesture.TxTap => "GestureTxTap",
                _ => throw new InvalidEnumArgumentException("Incorrect Gesture Type for GestureTapInformationProvider" + GestureType.ToString()),
            };

        public ParamIdentifier TapParameter =>
            GestureType switch
            {
                UserControlGesture.Tap => ParamIdentifier.GestureTap,
                UserControlGesture.TxTap => ParamIdentifier.TxGestureTap,
                _ => throw new InvalidEnumArgumentException("Incorrect TapParameter for GestureTapInformationProvider" + GestureType.ToString()),
            };

        /// <summary>
        /// This is a lazy iterator: nothing runs until it is enumerated, and each enumeration
        /// reruns the switch. With contextual UI, Tap and TxTap each yield three blocks in a fixed
        /// order, with the tap context block first.
        /// </summary>
        public IEnumerable<MemoryTypeID> UserControlMemoryBlocks
        {
            get
            {
                if (SupportsContextualUI)
                {
                    switch (GestureType)
                    {
                        case UserControlGesture.Tap:
                            yield return MemoryTypeID.UserTapGestureContext;
                            yield return MemoryTypeID.ProgramButtonPressQuadTapGestureContext;
                            yield return MemoryTypeID.VolumeUpQuadTapGestureContext;
                            break;
                        case UserControlGesture.TxTap:
                            yield return MemoryTypeID.TxUserTapGestureContext;
                            yield return MemoryTypeID.LeftTxGestureQuadTapVolumeUp;
                            yield return MemoryTypeID.LeftTxGestureQuadTapProgramButton;
                            break;
                        default:
                            // With contextual UI, an unhandled gesture yields an empty sequence
                            // instead of throwing.
                            yield break;
                    }
                }
                else
                {
                    // Without contextual UI, the gesture type is not consulted and this single
                    // block is yielded for any value.
                    yield return MemoryTypeID.GestureShortPressInner;
                }
            }
        }

        /// <summary>
        /// Returns the first block of the matching contextual-UI list; for example, Tap with
        /// contextual UI gives UserTapGestureContext, and an unhandled gesture falls back to
        /// GestureShortPressInner instead of throwing.
        /// </summary>
        public MemoryTypeID PositionMemoryBlock =>
            SupportsContextualUI ? GestureType switch
            {
                UserControlGesture.Tap => MemoryTypeID.UserTapGestureContext,
                UserControlGesture.TxTap => MemoryTypeID.TxUserTapGestureContext,
                _ => MemoryTypeID.GestureShortPressInner
            } : MemoryTypeID.GestureShortPressInner;

        public string E2EAdjustmentName =>
            GestureType switch
            {
                UserControlGesture.Tap => "GestureTapE2E",
                UserControlGesture.TxTap => "GestureTxTapE2E",
                _ => throw new InvalidEnumArgumentException("Incorrect E2EAdjustmentName for GestureTapInformationProvider" + GestureType.ToString()),
            };
    }
}
