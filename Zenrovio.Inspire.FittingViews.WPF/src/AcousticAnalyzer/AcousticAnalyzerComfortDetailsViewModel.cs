/*
 * Each import gets its own instance, and the constructor hands the context, real-time manager and
 * synonym provider straight to the base class, which does all the work; only the title and go live
 * visibility are overridden.
 */
#region Directives

using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Hia.Audiology;
using System.ComponentModel.Composition;
using System.Text;

#endregion

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
	/// <summary>
	/// Unlike the sound manager details, this comfort view shows the analyzer title and always
	/// shows go live.
	/// </summary>
	[Export]
	[PartCreationPolicy( CreationPolicy.NonShared )]
	public class AcousticAnalyzerComfortDetailsViewModel : AcousticAnalyzerDetailsViewModelBase
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// 
		[ImportingConstructor]
		public AcousticAnalyzerComfortDetailsViewModel( IFittingViewModelContext context, RealTimeManager rtm, IWinningTranslatedSynonymProvider wtsp )
			: base( context, rtm, wtsp )
		{ }

		#endregion

		#region Public Properties

		public override string DetailTitle
		{
			// The title is looked up through UITranslator on every read, not cached, so it follows
			// the current translation.
			get { return UITranslator.GetString( InspireStringEnums.InspireStringKeys.AcousticAnalyzerTitle ); }
		}

		public override bool IsGoLiveVisible
		{
			// The getter returns a constant, so this value never changes for the life of the
			// instance.
			get { return true; }
		}

		#endregion

	}
}
