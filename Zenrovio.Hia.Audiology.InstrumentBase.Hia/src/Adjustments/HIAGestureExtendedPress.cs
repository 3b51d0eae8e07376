/*
 * Abstract extended-press gesture that names GestureExtendedPressE2E as its ear-to-ear partner and
 * reports whether its current function raises or lowers a level on this instrument. For the split
 * left/right functions the answer depends on the instrument's Side, and for the CROS/BiCROS
 * accessory controls it depends on the device type, so the same function can read as an increase
 * on one ear and a decrease on the other. Functions not listed read as neither.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public abstract class HIAGestureExtendedPress : HIAGestureAdjustment
	{
		protected override string E2EAdjustmentName => "GestureExtendedPressE2E";

		#region | ctr |

		protected HIAGestureExtendedPress()
			: base(AudiologyTranslator.GetString(AudiologyStringKeys.INCREASE_DECREASE_EXTENDED_PRESS))
		{
			m_name = "GestureExtendedPress";
			m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_HELP_TOOLTIP_GESTURE_EXTENDED_PRESS);
			m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_HELP_TOOLTIP_GESTURE_EXTENDED_PRESS_UNDO);
		}

		#endregion | ctr |

		#region | Public Overriden Methods
		public override bool IsDirectionIncrease
		{
			get
			{
				switch (PositionAsUserControlFunction)
				{
					// These functions count as increases on either instrument.
					case UserControlFunction.VolumeUp:
					case UserControlFunction.BinauralVolumeUp:
					case UserControlFunction.TinnitusVolumeUp:
					case UserControlFunction.BinauralTinnitusVolumeUp:
					case UserControlFunction.AccessoryAdvancedVolumeUp:
					case UserControlFunction.BinauralAccessoryAdvancedVolumeUp:
						return true;
					// Left-raise/right-lower functions count as an increase only on the left
					// instrument; on a right instrument, VolumeLeftRaiseRightLower returns false
					// here and true in IsDirectionDecrease.
					case UserControlFunction.VolumeLeftRaiseRightLower:
					case UserControlFunction.TinnitusLeftRaiseRightLower:
					case UserControlFunction.AccessoryVolumeLeftRaiseRightLower:
						return this.ParentInstrument.Side == Side.Left;
					case UserControlFunction.VolumeRightRaiseLeftLower:
					case UserControlFunction.TinnitusRightRaiseLeftLower:
					case UserControlFunction.AccessoryVolumeRightRaiseLeftLower:
						return this.ParentInstrument.Side == Side.Right;
					case UserControlFunction.CrosBiCrosE2EAccessoryVolumeControlDn:
						return this.ParentInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Slave; // not a typo, slave sends the ltr transmission, so slave's uparrow is ltr hence returns true
					case UserControlFunction.CrosBiCrosE2EAccessoryVolumeControlUp:
						// The accessory up control is an increase only on the Master.
						return this.ParentInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Master;
					default:
						return false;
				}
			}
		}

		public override bool IsDirectionDecrease
		{
			get
			{
				switch (PositionAsUserControlFunction)
				{
					// These functions count as decreases on either instrument.
					case UserControlFunction.VolumeDecrease:
					case UserControlFunction.BinauralVolumeDown:
					case UserControlFunction.TinnitusVolumeDecrease:
					case UserControlFunction.BinauralTinnitusVolumeDown:
					case UserControlFunction.BalanceRightLeft:
					case UserControlFunction.AccessoryAdvancedVolumeDecrease:
					case UserControlFunction.BinauralAccessoryAdvancedVolumeDown:
						return true;
					// This mirrors the increase case: the left-raise functions lower the level on
					// the right instrument.
					case UserControlFunction.VolumeLeftRaiseRightLower:
					case UserControlFunction.TinnitusLeftRaiseRightLower:
					case UserControlFunction.AccessoryVolumeLeftRaiseRightLower:
						return this.ParentInstrument.Side == Side.Right;						
					case UserControlFunction.VolumeRightRaiseLeftLower:
					case UserControlFunction.TinnitusRightRaiseLeftLower:
					case UserControlFunction.AccessoryVolumeRightRaiseLeftLower:
						return this.ParentInstrument.Side == Side.Left;
					case UserControlFunction.CrosBiCrosE2EAccessoryVolumeControlDn:
						// The mapping is reversed from IsDirectionIncrease, so for each
						// CROS/BiCROS control one device type sees an increase and the other a
						// decrease.
						return this.ParentInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Master; 
					case UserControlFunction.CrosBiCrosE2EAccessoryVolumeControlUp:
						return this.ParentInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Slave;
					default:
						return false;
				}
			}
		}

		#endregion | Public Methods |
		
	}
}
