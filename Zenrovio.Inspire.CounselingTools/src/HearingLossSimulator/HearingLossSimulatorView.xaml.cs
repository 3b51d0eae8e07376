namespace Zenrovio.Inspire.CounselingTools.HearingLossSimulator
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Zenrovio.DataTracking;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.FittingViews.WPF.Graphing;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.MVC;

    /// <summary>
    /// Interaction logic for HearingLossSimulatorView.xaml
    /// </summary>
    public partial class HearingLossSimulatorView : UserControl, IDisposable
    {
        #region Private Members

        /// <summary>
        /// Set only after InitializeComponent, so selection events raised while the XAML loads are
        /// not tracked.
        /// </summary>
        private bool _initialized = false;
        private ICounselingToolsModel _model;
        private HearingLossSimulatorViewModel _viewmodel;
        #endregion Private Members

        #region Constructor

        public HearingLossSimulatorView() : this(null, null, false)
        {
        }

        /// <summary>
        /// With no view model passed, one is created from the controller. Both may be null, as in
        /// the parameterless constructor.
        /// </summary>
        public HearingLossSimulatorView(ICounselingToolsController controller, HearingLossSimulatorViewModel viewModel, bool isPrintCopy)
        {
            this._model = controller != null ? controller.AbstractModel : null;
            ICounselingToolsModel amodel = null;
            
            if (controller != null)
            {
                amodel = controller.AbstractModel;
            }

            if (viewModel != null)
            {
                this._viewmodel = viewModel;
            }
            else
            {
                this._viewmodel = new HearingLossSimulatorViewModel(controller, amodel, isPrintCopy);

            }

            // DataContext is set before InitializeComponent so bindings resolve against the view
            // model on first load.
            this.DataContext = this._viewmodel;

            InitializeComponent();
            this._initialized = true;
            // Update the size of the drawing usercontrol to follow the size of the graph control
      
            hlsGraph.LayoutUpdated += new EventHandler(_rightGraphControl_LayoutUpdated);  
        }

        #endregion Constructor

        /// <summary>
        /// Allows the drawing area to share the Height and Width of the graph
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _rightGraphControl_LayoutUpdated(object sender, EventArgs e)
        {
            // Keeps the drawing overlay the same pixel size as the plotted graph area on every
            // layout pass, so ink lines up with the graph.
            this._drawingUserControl.Height = this.hlsGraph.GraphHeightPix;
            this._drawingUserControl.Width = this.hlsGraph.GraphWidthPix;
            this._drawingUserControl.VerticalAlignment = VerticalAlignment.Top;
            this._drawingUserControl.UpdateLayout();
        }

        /// <summary>
        /// Lets the view model hook up to this view once the XAML is initialized.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            this._viewmodel.HearingLossSimulatorViewInitialized(this);
        }

        /// <summary>
        /// Renders the graph area into a Pbgra32 bitmap at 96 DPI for reports. It lays the graph
        /// out at a square size inside the target, then restores automatic sizing.
        /// </summary>
        public RenderTargetBitmap RenderBitmapForReport(Side side, int widthInPixels, int heightInPixels)
        {
            // Pumps the dispatcher down to Background priority so pending layout and render work
            // finishes before the capture.
            this.ForceRender();

            (this.DataContext as HearingLossSimulatorViewModel).CurrentSide = side;

            RenderTargetBitmap PO = new RenderTargetBitmap(widthInPixels, heightInPixels, 96.0, 96.0, PixelFormats.Pbgra32);

            // Find the best size

            // Allow a small border.
            double adjWidth = (double)widthInPixels - 2;
            double adjHeight = (double)heightInPixels - 2;

            // Keep the aspect ratio
            double DPP_Audio_Aspect_Ratio = 1.0;
            // With a ratio of 1 the graph is made square on the smaller side less 2px. Example:
            // 400x300 gives 298 by 298.
            double tgtAspectRatio = (double)widthInPixels / (double)heightInPixels;

            if (tgtAspectRatio < DPP_Audio_Aspect_Ratio)
                adjHeight = adjWidth / DPP_Audio_Aspect_Ratio;
            else if (tgtAspectRatio > DPP_Audio_Aspect_Ratio)
                adjWidth = adjHeight * DPP_Audio_Aspect_Ratio;

            graphView.Width = adjWidth;
            graphView.Height = adjHeight;

            // Both margins are negative (adjusted minus full size). Arranging at minus half of
            // each moves the graph right and down, centring it. Example: 400x300 gives margins
            // -102 and -2, offset (51, 1).
            double margX = (adjWidth - widthInPixels);
            double margY = (adjHeight - heightInPixels);

            graphView.Measure(new Size(adjWidth, adjHeight));
            graphView.Arrange(new Rect(-margX / 2, -margY / 2, adjWidth, adjHeight));
            PO.Render(graphView);

            // NaN restores automatic sizing, so the on-screen view resizes normally after the
            // capture.
            graphView.Width = Double.NaN;
            graphView.Height = Double.NaN;

            return PO;
        }

        private void ForceRender()
        {
            // A synchronous Invoke at Background priority returns only after higher-priority
            // render and layout work has run.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(this.DoNothing));
        }

        public Side CurrentSide
        {
            get { return _viewmodel.CurrentSide; }
            set { _viewmodel.CurrentSide = value; }
        }

        public AudiogramPointType CurrentAudiogramPointType
        {
            get { return _viewmodel.CurrentAudiogramPointType; }
        }

        public FittingAudiogramCurveType CurrentFittingAudiogramCurveType
        {
            get { return _viewmodel.CurrentFittingAudiogramCurveType; }
        }

        private void DoNothing()
        {
            /* This code does nothing - and that's the point! :-)
            We need to do nothing in order to force the re-render.
        */
        }
        #region IDisposable Members

        /// <summary>
        /// Clears bindings before disposing the view model so the UI stops reading from a disposed
        /// object.
        /// </summary>
        public void Dispose()
        {
            this.DataContext = null;
            this._viewmodel.Dispose();
        }
        #endregion IDisposable Members
        #region UI Events

        /// <summary>
        /// Handles the "Click" event on the PatientAudiogramIndicator button
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the event args</param>
        private void PatientAudiogram_Click(object sender, RoutedEventArgs e)
        {
            TrackData.HLSActionTaken("Patient Audiogram Clicked");
        }


        /// <summary>
        /// Handles the "Click" event on the NormalAudiogramIndicator button
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the event args</param>
        private void NormalAudiogram_Click(object sender, RoutedEventArgs e)
        {
            TrackData.HLSActionTaken("Normal Audiogram Clicked");
        }


        /// <summary>
        /// Handles the "Click" event on the PresetAudiogramIndicator button
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the event args</param>
        private void PresetAudiogram_Click(object sender, RoutedEventArgs e)
        {
            TrackData.HLSActionTaken("Preset Audiogram Clicked");
        }


        /// <summary>
        /// Handles the "Click" event on the DisplayCommonSounds button
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the event args</param>
        private void DisplayCommonSounds_Click(object sender, RoutedEventArgs e)
        {
            // Hiding common sounds or the speech spectrum unchecks every sound icon to stop
            // playback.
            if (((ToggleButton)sender).IsChecked == false)
            {
                this.Stop_Click(this, null);
            }
            TrackData.HLSActionTaken("Display Common Sounds Clicked");
        }


        /// <summary>
        /// Handles the "Click" event on the DisplaySpeechSounds button
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the event args</param>
        private void DisplaySpeechSounds_Click(object sender, RoutedEventArgs e)
        {
            TrackData.HLSActionTaken("Display Speech Sounds Clicked");
        }


        /// <summary>
        /// Handles the "Click" event on the DisplaySpeechSpectrum button
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the event args</param>
        private void DisplaySpeechSpectrum_Click(object sender, RoutedEventArgs e)
        {
            if (((ToggleButton)sender).IsChecked == false)
            {
                this.Stop_Click(this, null);
            }
            TrackData.HLSActionTaken("Display Speech Spectrum Clicked");
        }


        /// <summary>
        /// Handles the "Click" event on the DisplayArticulationIndexIndicator button
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the event args</param>
        private void DisplayArticulationIndexIndicator_Click(object sender, RoutedEventArgs e)
        {
            TrackData.HLSActionTaken("Display Articulation Index Clicked");
        }


        /// <summary>
        /// Handles the "Click" event on the DisplaySeverityOfLossIndicator button
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the event args</param>
        private void DisplaySeverityOfLossIndicator_Click(object sender, RoutedEventArgs e)
        {
            TrackData.HLSActionTaken("Display Severity of Loss Clicked");
        }


        /// <summary>
        /// Handles the "Click" event on the Mute button
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the event args</param>
        private void Mute_Click(object sender, RoutedEventArgs e)
        {
            TrackData.HLSActionTaken("Mute Clicked");
        }


        /// <summary>
        /// Handles the "Click" event on the DrawingToolFreehand button
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the event args</param>
        private void DrawingToolFreehand_Click(object sender, RoutedEventArgs e)
        {
            TrackData.HLSActionTaken("Drawing Tools Clicked (Freehand)");
        }


        /// <summary>
        /// Handles the "Click" event on the DrawingToolEllipse button
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the event args</param>
        private void DrawingToolEllipse_Click(object sender, RoutedEventArgs e)
        {
            TrackData.HLSActionTaken("Drawing Tools Clicked (Ellipse)");
        }


        /// <summary>
        /// Handles the "Click" event on the DrawingToolRectangle button
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the event args</param>
        private void DrawingToolRectangle_Click(object sender, RoutedEventArgs e)
        {
            TrackData.HLSActionTaken("Drawing Tools Clicked (Rectangle)");
        }


        /// <summary>
        /// Handles the "Click" event on the DrawingToolLine button
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the event args</param>
        private void DrawingToolLine_Click(object sender, RoutedEventArgs e)
        {
            TrackData.HLSActionTaken("Drawing Tools Clicked (Line)");
        }


        /// <summary>
        /// Handles the "Click" event on the DrawingToolArrow button
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the event args</param>
        private void DrawingToolArrow_Click(object sender, RoutedEventArgs e)
        {
            TrackData.HLSActionTaken("Drawing Tools Clicked (Arrow)");
        }


        /// <summary>
        /// Handles the "SelectionChanged" event on the DrawingToolColor combo box
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the event args</param>
        private void DrawingToolColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips tracking for selection changes raised during construction.
            if (this._initialized)
            {
                TrackData.HLSActionTaken("Drawing Tools Clicked (Color)");
            }
        }


        /// <summary>
        /// Handles the "Click" event on the DrawingToolShowHide button
        /// </summary>
        /// <param name="sender">the button</param>
        /// <param name="e">the event args</param>
        private void DrawingToolShowHide_Click(object sender, RoutedEventArgs e)
        {
            TrackData.HLSActionTaken("Drawing Tools Clicked (Show/Hide)");
        }
        #endregion UI Events

        #region Sound Event Handlers

        /// <summary>
        /// Each icon's Checked and Unchecked both call PlaySound with the sound name; the view
        /// model decides what a repeated call does.
        /// </summary>
        private void cellPhoneSoundIcon_CheckedUnchecked(object sender, RoutedEventArgs e)
        {
            (this.DataContext as HearingLossSimulatorViewModel).PlaySound("CellPhone");
        }

        private void childSoundIcon_CheckedUnchecked(object sender, RoutedEventArgs e)
        {
            (this.DataContext as HearingLossSimulatorViewModel).PlaySound("Child");
        }

        private void faucetSoundIcon_CheckedUnchecked(object sender, RoutedEventArgs e)
        {
            (this.DataContext as HearingLossSimulatorViewModel).PlaySound("Water");
        }
        
        private void lawnmowerSoundIcon_CheckedUnchecked(object sender, RoutedEventArgs e)
        {
            (this.DataContext as HearingLossSimulatorViewModel).PlaySound("Lawnmower");
        }
        
        private void manSoundIcon_CheckedUnchecked(object sender, RoutedEventArgs e)
        {
            (this.DataContext as HearingLossSimulatorViewModel).PlaySound("AdultMale");
        }

        private void taxiSoundIcon_CheckedUnchecked(object sender, RoutedEventArgs e)
        {
            (this.DataContext as HearingLossSimulatorViewModel).PlaySound("TaxiCab");
        }

        private void treeSoundIcon_CheckedUnchecked(object sender, RoutedEventArgs e)
        {
            (this.DataContext as HearingLossSimulatorViewModel).PlaySound("Tree");
        }

        private void womanSoundIcon_CheckedUnchecked(object sender, RoutedEventArgs e)
        {
            (this.DataContext as HearingLossSimulatorViewModel).PlaySound("AdultFemale");
        }

        /// <summary>
        /// Unchecking each icon raises its Unchecked handler, which calls PlaySound again for that
        /// sound.
        /// </summary>
        private void Stop_Click(object sender, RoutedEventArgs e)
        {
            this.cellPhoneSoundIcon.IsChecked = false;
            this.childSoundIcon.IsChecked = false;
            this.faucetSoundIcon.IsChecked = false;
            this.lawnmowerSoundIcon.IsChecked = false;
            this.manSoundIcon.IsChecked = false;
            this.taxiSoundIcon.IsChecked = false;
            this.treeSoundIcon.IsChecked = false;
            this.womanSoundIcon.IsChecked = false;
        }
        #endregion Sound Event Handlers

    }
}
