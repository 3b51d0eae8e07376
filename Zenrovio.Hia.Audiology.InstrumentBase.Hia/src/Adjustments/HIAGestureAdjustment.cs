/*
 * Base for adjustments that bind a user-control gesture to a UserControlFunction, with the
 * adjustment's Position holding the function's integer value. The taper's EnabledStates list is
 * indexed by that same integer, so the support checks and default selections look up enabled
 * functions by their enum value. OnParentSet loads the taper under AdjustmentNameForTaper and then
 * calls the derived SetEnabledStates, so enabled states are applied to a taper that is already
 * loaded. Each gesture is paired with an ear-to-ear adjustment that is found by name on the parent
 * instrument.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public abstract class HIAGestureAdjustment : HIAInstrumentAdjustmentBase, IGestureAdjustment
	{
		/// <summary>
		/// Set once in the constructor and never null or empty.
		/// </summary>
		private readonly string _displayName;

		protected bool drvcEnabled;

		protected bool digitalRotaryTinnitusEnabled;
		
		public abstract UserControlGesture GestureType { get; }

		/// <summary>
		/// Name of the associated ear-to-ear adjustment.
		/// </summary>
		protected abstract string E2EAdjustmentName { get; }

		#region | Public Overridden Methods |

		public string DisplayName
		{
			get { return _displayName; }
		}

		public bool InMiddleOfSynchOperation { get; protected set; }

		/// <summary>
		/// Implemented by the derived gesture adjustments to apply a position change
		/// to this adjustment.
		/// </summary>
		protected abstract void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e);

		/// <summary>
		/// Implemented by the derived gesture adjustments to pass a position change
		/// on to the adjustments that depend on it.
		/// </summary>
		protected abstract void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e);

		protected abstract void SetEnabledStates();
		
		/// <summary>
		/// Key used for the taper lookup; it defaults to Name, and derived types may override it to
		/// read a different taper.
		/// </summary>
		protected virtual string AdjustmentNameForTaper
		{
			get { return Name; }
		}

		#endregion | Public Overridden Methods |

		#region | Public Overriden Non-Virtual Members |

		#region | Implementation of IGestureAdjustment |

		public override AdjustmentType AdjustmentType => AdjustmentType.Advanced;

		public UserControlFunction PositionAsUserControlFunction
		{
			// The enum cast does no validation, so a position outside the enum's defined values
			// still converts.
			get { return (UserControlFunction)this.Position; }
			set { this.Position = (int)value; }
		}

		public virtual bool IsDirectionIncrease => false;

		public virtual bool IsDirectionDecrease => false;
		
		public virtual bool IsNFMITransmitterGesture => false;
	
		/// <summary>
		/// Looked up by E2EAdjustmentName on each access; the as-cast yields null when the
		/// adjustment found is not an IGestureE2EAdjustment.
		/// </summary>
		public IGestureE2EAdjustment E2EAdjustment => ParentInstrument.Adjustments[E2EAdjustmentName] as IGestureE2EAdjustment;

		/// <summary>
		/// False when no ear-to-ear adjustment is available.
		/// </summary>
		public bool IsE2EAdjustmentSet => E2EAdjustment != null && E2EAdjustment.IsSet;

		/// <summary>
		/// Each Supports property is true when at least one function currently enabled on the taper
		/// passes the matching UserControlFunction test.
		/// </summary>
		public bool SupportsBeingDisabled => CanBeSetTo(f=>f.IsDisabled());

		public bool SupportsBeingSetToVolumeControl => CanBeSetTo(f=>f.IsVolumeControl());

		public bool SupportsBeingSetToMemory => CanBeSetTo(f=>f.IsMemoryChange());

		public bool SupportsBeingSetToTinnitusLevelControl => CanBeSetTo(f=>f.IsTinnitusLevelControl());

		public bool SupportsBeingSetToBalanceControl => CanBeSetTo(f=>f.IsBalanceControl());

		public bool SupportsBeingSetToMute => CanBeSetTo(f=>f.IsMuteToggle());

		public bool SupportsBeingSetToPowerOff => CanBeSetTo(f=>f.IsPowerOff());
		
		#endregion | Implementation of IGestureAdjustment |

		#region | ctr |
		public HIAGestureAdjustment(string displayName)
		{
			// A null name and an empty name both raise ArgumentNullException.
			if (string.IsNullOrEmpty(displayName))
			{
				throw new ArgumentNullException(nameof(displayName));
			}
			
			_displayName = displayName;

			m_undoTextType = UndoTextType.Reference2; // no parameters.
		}

		#endregion | ctr | 		
		
		#region | Public Virtual Methods

		/// <summary>
		/// Overridden by gestures that combine ear-to-ear user control functions;
		/// does nothing by default.
		/// </summary>
		public virtual void SetEnabledStateOfEarToEarCompositeUserControlFunctions(bool enable)
		{
		}
		#endregion


		#region | Public Methods

		public bool TrySetToDefaultVolumeControl()
		{
			// Prefers the increase function and falls back to decrease; when neither is enabled on
			// the taper it returns false and leaves Position unchanged.
			if (Taper.EnabledStates[(int)UserControlFunction.VolumeIncrease])
			{
				this.Position = (int) UserControlFunction.VolumeIncrease;
				return true;
			}
			else if (Taper.EnabledStates[(int) UserControlFunction.VolumeDecrease])
			{
				this.Position = (int) UserControlFunction.VolumeDecrease;
				return true;
			}

			return false;
		}

		public bool TrySetToDefaultTinnitusLevelControl()
		{
			// Uses the same increase-then-decrease preference as TrySetToDefaultVolumeControl.
			if (Taper.EnabledStates[(int) UserControlFunction.TinnitusVolumeIncrease])
			{
				this.Position = (int) UserControlFunction.TinnitusVolumeIncrease;
				return true;
			}
			else if (Taper.EnabledStates[(int) UserControlFunction.TinnitusVolumeDecrease])
			{
				this.Position = (int)UserControlFunction.TinnitusVolumeDecrease;
				return true;
			}

			return false;
		}

		public bool TrySetToDefaultBalanceControl()
		{
			// Tries BalanceLeftRight before BalanceRightLeft.
			if (Taper.EnabledStates[(int) UserControlFunction.BalanceLeftRight])
			{
				this.Position = (int)UserControlFunction.BalanceLeftRight;
				return true;
			}
			else if (Taper.EnabledStates[(int) UserControlFunction.BalanceRightLeft])
			{
				this.Position = (int)UserControlFunction.BalanceRightLeft;
				return true;
			}

			return false;
		}

		public bool TrySetToDefaultAccessoryVolumeControl()
		{
			if (Taper.EnabledStates[(int)UserControlFunction.AccessoryAdvancedVolumeIncrease])
			{
				// Sets through PositionAsUserControlFunction, which writes the same integer to
				// Position.
				this.PositionAsUserControlFunction = UserControlFunction.AccessoryAdvancedVolumeIncrease;
				return true;
			}
			else if (Taper.EnabledStates[(int) UserControlFunction.AccessoryAdvancedVolumeDecrease])
			{
				this.PositionAsUserControlFunction = UserControlFunction.AccessoryAdvancedVolumeDecrease;
				return true;
			}

			return false;
		}

		#endregion | Public Methods |

		#endregion | Public Non-Virtual Not Implemented from Interface | 

		#region | Protected |

		#region | Implementation of HIAInstrumentAdjustmentBase |

		protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			// Internal changes only update this adjustment.
			ChangeThingsThatAffectMyself(e);
		}

		protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			// External changes update this adjustment first and then the adjustments that depend
			// on it.
			ChangeThingsThatAffectMyself(e);
			ChangeThingsThatAffectOtherAdjustments(e);
		}

		/// <summary>
		/// Method that should centralize 
		/// the calculation and setting of the 
		/// performance string for the 
		/// gesture adjustments
		/// </summary>
		/// <param name="position"></param>
		protected virtual void CalculateAndSetPerformanceString(int position)
		{
			// The string list is keyed by m_name rather than AdjustmentNameForTaper, and it is
			// filled once and then reused.
			if (!m_performanceListFilled)
			{
				m_performanceStringList = ((HIAInstrument) m_parentInstrument).TaperLookup.FillPerformanceStringList(m_name, Taper);
				m_performanceListFilled = true;
			}
			SetPerformanceString(m_performanceStringList[position]);
		}


		protected override void OnParentSet()
		{
			m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(AdjustmentNameForTaper);

			SetEnabledStates();
		}

		#endregion | Implementation of HIAInstrumentAdjustmentBase |

		#endregion | Public Non-Virtual Not Implemented From Interface |

		#region | Private |
		private bool CanBeSetTo(Func<UserControlFunction, bool> predicate)
		{
			// Pairs each EnabledStates entry with its index, keeps the enabled indices, casts them
			// to UserControlFunction and tests each one; an empty or all-disabled list gives
			// false.
			return this.Taper.EnabledStates
				.Select((state, index) => index)
				.Where(index => this.Taper.EnabledStates[index])
				.Select(index => (UserControlFunction) index)
				.Any(predicate);
		}
		
		#endregion
	}
}
