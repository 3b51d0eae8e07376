/*
 * Presents ear-to-ear linking for memory and volume control as a two-position adjustment, where 0
 * is off and 1 is on, built over the gesture adjustments. The abstract base fixes the taper,
 * labels and undo text. Each subclass picks the first gesture whose function is a memory change or
 * volume control, and reads or writes that gesture's E2E adjustment. Reads also report on while
 * the user control manager says the sides are linked for that control, so Position can read 1
 * right after 0 was written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
	public abstract class EarToEarAdjustmentProxy : Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments.FittingAdjustmentProxy
	{
		protected readonly IEnumerable<IGestureAdjustment> _gestures;

		public override Taper Taper
		{
			get
			{
				// A new taper is built on each read, with steps 0 and 1, both enabled, matching
				// the Off and On labels in that order.
				Taper taper = new Taper( new double[] { 0, 1 } );
				taper.EnabledStates = new bool[] { true, true };
				return taper;
			}
		}

		public override string[] PerformanceStringList
		{
			get { return new[] { "Off", "On" }; }
		}


		public override string UndoText
		{
			get
			{
				return Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.UndoEarToEar);
			}
		}

		public override UndoTextType UndoTextType
		{
			get
			{
				return Hia.Audiology.Instrument.UndoTextType.Multiple;
			}
		}

		public EarToEarAdjustmentProxy( IEnumerable<IGestureAdjustment> gestures )
			: base( null )
		{
			_gestures = gestures;
		}
	}

	public class EarToEarMemoryAdjustmentProxy : EarToEarAdjustmentProxy
	{
		/// <summary>
		/// Fallback E2E adjustment, used when no memory-change gesture carries one; it may be null.
		/// </summary>
		private readonly IAdjustment _gmrActiveE2E;
		private readonly IUserControlManager _userControlManager;

        public override int Position
		{
			get
			{
				var memoryFunction = _gestures.FirstOrDefault( gesture => gesture.PositionAsUserControlFunction.IsMemoryChange());

                // Takes the larger of the gesture's and the fallback's positions, counting a
                // missing one as 0. For example, gesture 0 and fallback 1 give 1, so either source
                // being on reports on.
                if ((Math.Max(memoryFunction == null || memoryFunction.E2EAdjustment == null ? 0 : memoryFunction.E2EAdjustment.Position,
                    _gmrActiveE2E == null ? 0 : _gmrActiveE2E.Position) == 1) ||
                    _userControlManager.SidesLinkedForE2EMemoryControl)
                {
                    return 1;
                }

				return 0;
			}
			// Takes the first gesture set to memory change, as the getter does.
			set
			{
				var memoryFunction = _gestures.FirstOrDefault( gesture => gesture.PositionAsUserControlFunction.IsMemoryChange());
				// Only one target is written: the gesture's E2E adjustment if present, otherwise
				// the fallback. When both exist, the fallback is left unchanged.
				if (memoryFunction != null && memoryFunction.E2EAdjustment != null)
				{
                    memoryFunction.E2EAdjustment.Position = value;
				}
                else if (_gmrActiveE2E != null)
                {
                    _gmrActiveE2E.Position = value;
                }
			}
		}

        public override bool Enabled
        {
            // Enabled when any gesture is a memory change, or when the fallback exists and is
            // enabled.
            get { return _gestures.Any(gesture => gesture.PositionAsUserControlFunction.IsMemoryChange()) || (_gmrActiveE2E != null && _gmrActiveE2E.Enabled); }
        }

		public EarToEarMemoryAdjustmentProxy( IEnumerable<IGestureAdjustment> gestures, IAdjustment gmrActiveE2E, IUserControlManager userControlManager ) : base( gestures )
		{
            _gmrActiveE2E = gmrActiveE2E;
			_userControlManager = userControlManager;
		}
	}
    
    public class EarToEarVolumeControlAdjustmentProxy : EarToEarAdjustmentProxy
    {
	    private readonly IUserControlManager _userControlManager;

	    public override int Position
		{
			get
			{
				var memoryFunction = _gestures.FirstOrDefault( gesture => gesture.PositionAsUserControlFunction.IsVolumeControl());

                // There is no fallback here, so only the first volume-control gesture's E2E
                // position or the manager's link flag can make this read 1.
                if ((memoryFunction == null || memoryFunction.E2EAdjustment == null ? 0 : memoryFunction.E2EAdjustment.Position) == 1 ||
                    _userControlManager.SidesLinkedForE2EVolumeControl)
                {
                    return 1;
                }

				return 0;
			}
			set
			{
				var memoryFunction = _gestures.FirstOrDefault( gesture => gesture.PositionAsUserControlFunction.IsVolumeControl());
                // When no volume-control gesture has an E2E adjustment, the written value is
                // dropped.
                if (memoryFunction != null && memoryFunction.E2EAdjustment != null)
				{
					memoryFunction.E2EAdjustment.Position = value;
				}
			}
		}

        public override bool Enabled
		{
            get { return _gestures.Any(gesture => gesture.PositionAsUserControlFunction.IsVolumeControl()); }
		}

        /// <summary>
        /// The gesture list is whatever the manager's GestureAdjustments returns at construction.
        /// </summary>
        public EarToEarVolumeControlAdjustmentProxy(IUserControlManager userControlManager)
            : base(userControlManager.GestureAdjustments)
        {
	        _userControlManager = userControlManager;
        }
    }
}
