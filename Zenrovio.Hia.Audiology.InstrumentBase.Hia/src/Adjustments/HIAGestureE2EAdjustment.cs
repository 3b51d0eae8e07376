/*
 * Base for the ear-to-ear companion of a gesture adjustment, where Position 1 means set and 0
 * means not set. Outside a sync, setting it to 1 is refused when the parent has no valid
 * ear-to-ear pair address: the change is reverted and the adjustment is disabled. Its enabled
 * state follows whether the paired gesture, found by GestureAdjustmentName, is set to a function
 * other than a disabled one.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public abstract class HIAGestureE2EAdjustment : HIAInstrumentAdjustmentBase, IGestureE2EAdjustment
	{
		/// <summary>
		/// While this is true, the pair-address checks below are skipped.
		/// </summary>
		protected bool OnSync; // set during OnSyncPositionWithParameters and cleared at the end of the method.
		
		protected abstract string GestureAdjustmentName { get; }

		protected abstract void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e);
		protected abstract void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e);
		public override AdjustmentType AdjustmentType => AdjustmentType.Advanced;

		public bool IsSet
		{
			// Any position other than 1 reads as not set.
			get { return Position == 1; }
			set { Position = (value ? 1 : 0); }
		}

		public IGestureAdjustment GestureAdjustment => ParentInstrument.Adjustments[GestureAdjustmentName] as IGestureAdjustment;

		#region | Protected |

		/// <summary>
		/// Determines if it is possible to enable this adjustment; it can always be disabled.
		/// </summary>
		protected virtual bool CanBeEnabled => true;

		#region | ctr |

		public HIAGestureE2EAdjustment()
		{
			m_undoTextType = UndoTextType.Reference2;
		}

		#endregion | ctr |
		
		#region | Protected Methods |
		protected override void OnSyncPositionWithParameters(bool trusted)
		{
			OnSync = true;

			// The finally block clears OnSync even when an update throws, so later changes are
			// checked again.
			try {
				UpdateEnabledState();
				CalculateAndSetPerformanceString(Position);
			}
			finally {
				OnSync = false;
			}
		}

		protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			if (!OnSync && !ParentHIAInstrument.IsE2EPairAddressValid() && e.NewPosition == 1)
			{
				// Writing back the old position cancels the requested move, and the method returns
				// without applying any changes.
				e.NewPosition = e.OldPosition;
				this.SetEnabled(false);
				return;
			}

			ChangeThingsThatAffectMyself(e);
		}

		protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			if (!OnSync && !ParentHIAInstrument.IsE2EPairAddressValid() && e.NewPosition == 1)
			{
				e.NewPosition = e.OldPosition;
				this.SetEnabled(false);
				return;
			}

			ChangeThingsThatAffectMyself(e);
			ChangeThingsThatAffectOtherAdjustments(e);
		}

		protected override void OnParentSet()
		{
			m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(m_name);
		}

		protected virtual void CalculateAndSetPerformanceString(int position)
		{
			if (!m_performanceListFilled)
			{
				m_performanceStringList = ((HIAInstrument) m_parentInstrument).TaperLookup.FillPerformanceStringList(m_name, Taper);
				m_performanceListFilled = true;
			}
			SetPerformanceString(m_performanceStringList[position]);
		}

		protected override void SetEnabled(bool isEnabled)
		{
			// Outside a sync, an invalid pair address forces the adjustment disabled whatever is
			// requested; during a sync, it is enabled only when both CanBeEnabled and the request
			// are true.
			if (!OnSync && !ParentInstrument.IsE2EPairAddressValid())
			{
				base.SetEnabled(false);
			}
			else
			{
				base.SetEnabled(CanBeEnabled && isEnabled);
			}
		}

		public void UpdateEnabledState()
		{
			// Throws if the named adjustment is not an IGestureAdjustment, since the as-cast then
			// gives null.
			SetEnabled(!GestureAdjustment.PositionAsUserControlFunction.IsDisabled());
		}
		#endregion
		#endregion // Protected
	}
}
