using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.GlobalViews.WPF;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Decides which verify-loudness curves are shown by combining user-preference and gain/output
    /// votes.
    /// </summary>
    public class VerifyLoudnessCurvesVisibilityManager : CurvesVisibilityManager
    {
        private readonly VerifyLoudnessResponseCurveDecorator _Decorator;	        //Decorator holding curves
        private readonly GraphDisplayModeMediator _GraphDisplayModeMediator;        //Graph mediator
        private readonly FittingInstrument _FittingInstrument;                      //Keeping track of fitting instrument

        //! Default Constructor
        public VerifyLoudnessCurvesVisibilityManager() { }

        /// <summary>
        /// Constructor for VerifyLoudnessCurvesVisibilityManager.
        /// </summary>
        /// <param name="decorator">Response curve decorator hold VerifyLoudness curves.</param>
        /// <param name="graphDisplayModeMediator">Graphs display mode mediator.</param>
        /// <param name="fi">Fitting instrument.</param>
        public VerifyLoudnessCurvesVisibilityManager(VerifyLoudnessResponseCurveDecorator decorator,
                                          GraphDisplayModeMediator graphDisplayModeMediator, FittingInstrument fi)
        {
            _Decorator = decorator;
            _GraphDisplayModeMediator = graphDisplayModeMediator;
            _FittingInstrument = fi;

            // Rules must be in place before RunAllHandlers, or the first pass would apply no
            // votes.
            RefreshRules();
            RunAllHandlers();
        }

        //! Gets the current rules and populates internal handlers.
        public void RefreshRules()
        {
            // Old handlers are removed first so repeated refreshes never stack duplicate votes.
            RemoveAllHandlers();
            //Visibility of curves logic based on user preferences
            AddHandler(new CurveVisibilityUserPreferencesHandler(_FittingInstrument), VisibilityHandlerType.SimpleVote);
            //Visibility of curves logic based on gain/output mode  
            AddHandler(new CurveVisibilityGainOutputHandler(_GraphDisplayModeMediator), VisibilityHandlerType.SimpleVote);
        }

        #region Properties
        protected override bool MaxOutputCurveVisible
        {
            set 
            {
               // The decorator may not hold a max output curve, in which case the vote is ignored.
               if(_Decorator.MaxOutputCurve != null)
               {
                   _Decorator.MaxOutputCurve.Visible = value;
               }
            }

        }
        public override void Dispose()
        {

            base.Dispose();
        }
        #endregion
    }//CLASS
}//NAMESPACE
