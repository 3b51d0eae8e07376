using System;

using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.CounselingTools;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Directors.Wpf;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UnhandledExceptions;
using Zenrovio.Inspire.CounselingTools.HearingLossSimulator;

namespace Zenrovio.Inspire.Main
{
   /// <summary>
   /// Creates either Director or Dialog Views according to the viewType.
   /// </summary>
   public class InspireViewFactory : IViewFactory
   {
      public ICommunicationsView CreateCommunicationsView(CommunicationsController communicationsController)
      {
         return new CommunicationsView(communicationsController);
      }

      public IWelcomeView CreateWelcomeView(WelcomeController welcomeController)
      {
         return new WelcomeView(welcomeController);
      }

      public ISessionView CreateSessionView(SessionControllerBase sessionController)
      {
         return new SessionView(sessionController);
      }

      /// <summary>
      /// Create a SelectionView view.
      /// </summary>
      /// <param name="selectionController">The selectionController that the view will use.</param>
      /// <param name="productServicesController">The productServicesController that the view will use.</param>
      /// <param name="viewType">The view type.</param>
      /// <returns>The view that we created.</returns>
      public ISelectionView CreateSelectionView(SelectionController selectionController, ProductServicesController productServicesController, SelectionViewType viewType)
      {
         // Only the two simulation view types are supported; any other value is a programming
         // error.
         switch (viewType)
         {
            case SelectionViewType.SimulateProductsView:
               return new SimulateProductsDirector(selectionController, productServicesController);
            case SelectionViewType.SimulateProductDetailsView:
               return new SimulateProductDetailsDirector(selectionController, productServicesController);
            default:
               // Thrown instead of returning null so a bad view type fails where it is requested.
               throw new Exception("Invalid SelectionViewType");
         }
      }

      public IFittingView CreateFittingView(FittingController fittingController, FittingViewType viewType)
      {
         // Report is checked first so it always gets a graph view, even if its value sits above
         // DialogPlaceHolder.
         if (viewType == FittingViewType.FittingReport)
         {
            return CreateFittingReportView(fittingController);
         }
         else if (IsDialog(viewType))
         {
            return new FittingDialogView((InspireFittingController)fittingController, viewType);
         }
         else
         {
            return new FittingDirectorView((InspireFittingController)fittingController, viewType);
         }
      }

      private static IFittingView CreateFittingReportView(FittingController fittingController)
      {
         // Products with the new hearing aid usage format get the WPF report graph; all others
         // fall back to the older graph view.
         if (fittingController.Model.SupportsFeature(FittingFeatures.NewFormatHearingAidUsage))
         {
            return new FittingReportWpfGraphView((InspireFittingController)fittingController);
         }

         return new FittingReportGraphView((InspireFittingController)fittingController);
      }

      // The view types that FittingDialogView builds a dialog for (Zenrovio.Inspire.Framework.MVC's own after DialogPlaceHolder and the names appended
      // past them); any other type, a Zenrovio.Inspire.Framework.MVC dialog that Zenrovio.Inspire.Main has no dialog for included, is FittingDirectorView's (its screen, else quick fit).
      private static readonly FittingViewType[] DialogViewTypes =
      {
         FittingViewType.AFI_Corruption, FittingViewType.FeatureSensitivity, FittingViewType.FeedbackCancellation,
         FittingViewType.RealEarMeasurement, FittingViewType.XPhysiologicMeasures, FittingViewType.SpeechMapping,
         FittingViewType.ReceiverUpdate, FittingViewType.InitialExperienceManager, FittingViewType.SelfDiagnosis,
         FittingViewType.UserControlSettings, FittingViewType.PerformanceUpdate, FittingViewType.SetToShipSettings,
         FittingViewType.SoundEnhancementDetails, FittingViewType.AcousticAnalyzerMusicDetails,
         FittingViewType.AcousticAnalyzerComfortDetails, FittingViewType.AcousticAnalyzerDirectionalityDetails,
         FittingViewType.AutoRealEarMeasurement, FittingViewType.DSLIOOptions, FittingViewType.AcousticOptions, FittingViewType.DAISettings,
         FittingViewType.DeviceAccessSettings, FittingViewType.ExperienceManager, FittingViewType.ReceiverChange,
         FittingViewType.ReceiverChangeDLTD, FittingViewType.AdvancedRealEarStandAlonePanel, FittingViewType.SwapFit,
         FittingViewType.HearingAidLockCode, FittingViewType.AcousticOptionsHighPower, FittingViewType.WirelessSettingConflictResolution,
         FittingViewType.IndicatorConflictResolution, FittingViewType.FittingFormulaConflictResolution,
         FittingViewType.FittingSummaryComments, FittingViewType.BluetoothCompanionImplantSettings, FittingViewType.BluetoothPhoneAdapter,
         FittingViewType.IroBluetoothPairing, FittingViewType.ConnexxtorPairing, FittingViewType.ReceiverChangeHighPower,
         FittingViewType.TinnitusFittingWizard, FittingViewType.MidNeckLoopSettings, FittingViewType.MidFrequencyManagementSettings,
         FittingViewType.AutoFit, FittingViewType.AutoHW, FittingViewType.AutoChild, FittingViewType.AutoInfant, FittingViewType.UpdatePerf,
         FittingViewType.UpdatePerfChild, FittingViewType.NoiseMgr, FittingViewType.FitSoundSpace
      };

      /// <summary>
      /// Checks If FittingViewType Is A Dialog Or A Director.
      /// </summary>
      /// <param name="viewType">The Fitting View Type.</param>
      /// <returns>True If The Fitting View Type Is A Dialog, False If It Is A Director.</returns>
      private bool IsDialog(FittingViewType viewType)
      {
         // Relies on enum order: every dialog type must be declared after DialogPlaceHolder, and
         // DialogPlaceHolder itself counts as a director.
         return (int)viewType > (int)FittingViewType.DialogPlaceHolder && Array.IndexOf(DialogViewTypes, viewType) >= 0;
      }

      public ICounselingToolsView CreateCounselingToolsView(CounselingToolsController controller, CounselingToolsViewType viewType)
      {
         switch (viewType)
         {
            case CounselingToolsViewType.HearingLossSimulator:
               return new HearingLossSimulatorView(controller, viewType);
            // Callers must handle null for any counseling tools type other than the simulator.
            default: return null;
         }
      }

      #region IViewFactory Members

      public IProductServicesView CreateProductServicesView(ProductServicesController controller, ProductServicesViewType viewType)
      {
         return new ProductServicesView(controller, viewType);
      }

      public ITeleHearView CreateTeleHearView(TeleHearController teleHearController)
      {
         return new TeleHearDirectorView(teleHearController);
      }

      public IInspireOnlineView CreateInspireOnlineView(InspireOnlineController inspireOnlineController)
      {
         return new InspireOnlineView(inspireOnlineController);
      }

      public ILatestNewsView CreateLatestNewsView(LatestNewsController latestNewsController)
      {
         return new LatestNewsView(latestNewsController);
      }

      #endregion
   }
}
