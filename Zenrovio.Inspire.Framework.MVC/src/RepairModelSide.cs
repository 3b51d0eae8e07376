/*
 * Gives a repair the per-side selection model shape shared with product selections. It exposes the
 * selected object as an office-system repair and has no instrument configuration. Its monaural and
 * binaural property hooks do nothing.
 */
using Zenrovio.Framework.Xml;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class RepairModelSide : SelectionModelSideBase

    {
        public RepairModelSide(Side side, RepairSelectionSide repairModel, CreateSelectionObject createRepair) : base(side, repairModel, createRepair)
        {
        }

        #region Properties

        private RepairSelectionSide RepairSelectionSide
        {
            get { return (RepairSelectionSide)_SelectionSide; }
        }

        internal IOfficeSystemRepair Repair
        {
            get { return (IOfficeSystemRepair)Selection; }
        }

	    /// <summary>
	    /// A repair has no instrument, so this returns the type's default value rather than a real
	    /// configuration.
	    /// </summary>
	    public override AudiologyInstrumentConfig AudiologyInstrumentConfig
	    {
		    get { return default(AudiologyInstrumentConfig); }
	    }

		#endregion
		#region Overrides

        protected override void SetMonauralProperties()
		{

		}

		protected override void ClearBinauralProperties()
		{

		}

        #endregion Overrides
    }
}
