/*
 * Supplies the advanced variant of the expert assistant view by plugging an advanced decorator
 * into the shared director base. The base builds the check box and content panel, calls
 * CreateDecorator once, and decorates the result on each Show.
 */
using System.Windows.Forms;

using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Fitting.ExpertAssistant;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Fitting.ProductSelection.Options;

using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Directors
{
	/// <summary>
	/// This director creates the advanced decorator.
	/// </summary>
	public class FittingExpertAssistantAdvancedFormDirector : FittingExpertAssistantFormDirector
	{
		#region Constructors

		/// <summary>
		/// Nothing is built here. The controls and the decorator are created on the first Show.
		/// </summary>
		public FittingExpertAssistantAdvancedFormDirector(InspireFittingController controller)
			: base(controller)
		{
		}


        #endregion Constructors

    #region Methods

        /// <summary>
        /// Called once, during initialization. The returned decorator is decorated straight away
        /// and disposed with the director.
        /// </summary>
        protected override FittingExpertAssistantDecoratorBase CreateDecorator(TableLayoutPanel containerPanel)
        {
            // Uses the same shared manager as the standard director.
            return new FittingExpertAssistantAdvancedDecorator(GlobalFittingData.Instance.ExpertAssistantMgr,
                                                               containerPanel,
                                                               Controller);
        }

        #endregion Methods
    }
}
