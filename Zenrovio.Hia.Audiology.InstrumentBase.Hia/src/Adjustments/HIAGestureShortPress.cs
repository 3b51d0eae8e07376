/*
 * Defines the short-press gesture adjustment, pairs it with the "GestureShortPressE2E" adjustment,
 * and maps the user-control function at its current position to an increase or a decrease
 * direction. Some functions have a fixed direction. Others depend on the instrument's side or on
 * whether it is a CROS or a BiCROS device. Any function not listed counts as neither.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public abstract class HIAGestureShortPress : HIAGestureAdjustment
    {
        protected override string E2EAdjustmentName
        {
            get { return "GestureShortPressE2E"; }
        }

        protected HIAGestureShortPress() : base(AudiologyTranslator.GetString(AudiologyStringKeys.AttenuationAdjustment))
        {
            m_name = "GestureShortPress";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.GestureToolTip);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.GestureUndoText);
        }

        /// <summary>
        /// Functions with a fixed increase come first; side-based ones hold only on the matching
        /// side, and the directing ones depend on the device type, so DirectingLeft is an increase
        /// on a CROS device.
        /// </summary>
        public override bool IsDirectionIncrease
        {
            get
            {
                switch (PositionAsUserControlFunction)
                {
                    case UserControlFunction.VolumeUp:
                    case UserControlFunction.AttenUp:
                    case UserControlFunction.IncreaseOutputSTP:
                    case UserControlFunction.DecreaseOutputSTP:
                    case UserControlFunction.Increment:
                    case UserControlFunction.Decrement:
                        return true;
                    case UserControlFunction.VolumeRightUp:
                    case UserControlFunction.DecreaseClassroomGainRight:
                    case UserControlFunction.Mute:
                        return ParentInstrument.Side == Side.Right;
                    case UserControlFunction.VolumeLeftUp:
                    case UserControlFunction.DecreaseClassroomGainLeft:
                    case UserControlFunction.MuteLeft:
                        return ParentInstrument.Side == Side.Left;
                    case UserControlFunction.DirectingLeft:
                        return ParentInstrument.CrosBiCrosDeviceType == Definition.CrosBiCrosDeviceType.Cros;
                    case UserControlFunction.DirectingRight:
                        return ParentInstrument.CrosBiCrosDeviceType == Definition.CrosBiCrosDeviceType.BiCros;
                    default:
                        return false;
                }
            }
        }
        /// <summary>
        /// Mirrors IsDirectionIncrease: each side- or device-dependent function appears in both
        /// switches with the opposite condition, so on a right-side instrument Mute is an increase
        /// and not a decrease, and on a left-side one the reverse. On a device that is neither CROS
        /// nor BiCROS, both directing functions give false in both properties.
        /// </summary>
        public override bool IsDirectionDecrease
        {
            get
            {
                switch (PositionAsUserControlFunction)
                {
                    case UserControlFunction.VolumeDown:
                    case UserControlFunction.AttenDown:
                    case UserControlFunction.AlignmentChange:
                    case UserControlFunction.DecreaseOutputLTP:
                    case UserControlFunction.IncreaseOutputLTP:
                    case UserControlFunction.DecreaseClassroomGain:
                    case UserControlFunction.IncreaseClassroomGain:
                        return true;
                    case UserControlFunction.DecreaseClassroomGainLeft:
                    case UserControlFunction.VolumeLeftUp:
                    case UserControlFunction.MuteLeft:
                        return ParentInstrument.Side == Side.Right;                    
                    case UserControlFunction.Mute:
                    case UserControlFunction.VolumeRightUp:
                    case UserControlFunction.DecreaseClassroomGainRight:
                        return ParentInstrument.Side == Side.Left;
                    case UserControlFunction.DirectingLeft:
                        return ParentInstrument.CrosBiCrosDeviceType == Definition.CrosBiCrosDeviceType.BiCros;
                    case UserControlFunction.DirectingRight:
                        return ParentInstrument.CrosBiCrosDeviceType == Definition.CrosBiCrosDeviceType.Cros;
                    default:
                        return false;
                }
            }
        }
    }
}
