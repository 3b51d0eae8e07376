/*
 * Hosts left, right and binaural up/down parts for a pair of instruments and relays the binaural
 * part's button events to both side parts. The commands, adjustment sequences and the current and
 * supported sides live in dependency properties, which AdjustmentBinding can fill from a view
 * model. Once a template is applied, the binaural part's four events are re-raised on the left and
 * right parts: increment activate and deactivate, and decrement activate and deactivate. As a
 * result, one binaural press drives both sides together.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Zenrovio.Hia.Audiology;
using System.Windows.Input;
using System.Windows.Interop;

namespace Zenrovio.Inspire.Controls.General.WPF
{ 
    /// <summary>
    /// The UpDown Binaural control provides functionality for accessing parameters of a binaural pair of instruments
    /// </summary>
    [TemplatePart(Name = "PART_BinauralUpDownControl", Type = typeof(UpDownSingleSideContextControl))]
    public class UpDownBinauralControl : Control
    {
        /// <summary>
        /// With local tab navigation, Tab stops inside this control follow their own TabIndex
        /// values within this subtree before focus moves on to elements outside it.
        /// </summary>
        public UpDownBinauralControl()
        {
            SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Local);
        }

        /// <summary>
        /// Pointing the default style key at this type makes WPF use the control's theme style and
        /// template. That template has to supply the named parts read further down.
        /// </summary>
        static UpDownBinauralControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UpDownBinauralControl), new FrameworkPropertyMetadata(typeof(UpDownBinauralControl)));
        }

        #region Properties

        /// <summary>
        /// The change callbacks of all six command properties have empty bodies, and the default is
        /// null. A new command therefore takes effect only through elements that read these
        /// properties; nothing in this class reacts to the change.
        /// </summary>
        public static readonly DependencyProperty BinauralIncrementCommandProperty =
            DependencyProperty.Register(
            "BinauralIncrementCommand",
            typeof(PreviewableCommand),
            typeof(UpDownBinauralControl),
            new UIPropertyMetadata(new PropertyChangedCallback(BinauralIncrementCommandPropertyChanged)));

        public PreviewableCommand BinauralIncrementCommand
        {
            get { return (PreviewableCommand)GetValue(BinauralIncrementCommandProperty); }
            set { SetValue(BinauralIncrementCommandProperty, value); }
        }

        private static void BinauralIncrementCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public static readonly DependencyProperty BinauralDecrementCommandProperty =
            DependencyProperty.Register(
            "BinauralDecrementCommand",
            typeof(PreviewableCommand),
            typeof(UpDownBinauralControl),
            new UIPropertyMetadata(new PropertyChangedCallback(BinauralDecrementCommandPropertyChanged)));

        public PreviewableCommand BinauralDecrementCommand
        {
            get { return (PreviewableCommand)GetValue(BinauralDecrementCommandProperty); }
            set { SetValue(BinauralDecrementCommandProperty, value); }
        }

        private static void BinauralDecrementCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public static readonly DependencyProperty RightIncrementCommandProperty =
            DependencyProperty.Register(
            "RightIncrementCommand",
            typeof(PreviewableCommand),
            typeof(UpDownBinauralControl),
            new UIPropertyMetadata(new PropertyChangedCallback(RightIncrementCommandPropertyChanged)));

        public PreviewableCommand RightIncrementCommand
        {
            get { return (PreviewableCommand)GetValue(RightIncrementCommandProperty); }
            set { SetValue(RightIncrementCommandProperty, value); }
        }

        private static void RightIncrementCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public static readonly DependencyProperty RightDecrementCommandProperty =
            DependencyProperty.Register(
            "RightDecrementCommand",
            typeof(PreviewableCommand),
            typeof(UpDownBinauralControl),
            new UIPropertyMetadata(new PropertyChangedCallback(RightDecrementCommandPropertyChanged)));

        public PreviewableCommand RightDecrementCommand
        {
            get { return (PreviewableCommand)GetValue(RightDecrementCommandProperty); }
            set { SetValue(RightDecrementCommandProperty, value); }
        }

        private static void RightDecrementCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public static readonly DependencyProperty LeftIncrementCommandProperty =
            DependencyProperty.Register(
            "LeftIncrementCommand",
            typeof(PreviewableCommand),
            typeof(UpDownBinauralControl),
            new UIPropertyMetadata(new PropertyChangedCallback(LeftIncrementCommandPropertyChanged)));

        public PreviewableCommand LeftIncrementCommand
        {
            get { return (PreviewableCommand)GetValue(LeftIncrementCommandProperty); }
            set { SetValue(LeftIncrementCommandProperty, value); }
        }

        private static void LeftIncrementCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public static readonly DependencyProperty LeftDecrementCommandProperty =
            DependencyProperty.Register(
            "LeftDecrementCommand",
            typeof(PreviewableCommand),
            typeof(UpDownBinauralControl),
            new UIPropertyMetadata(new PropertyChangedCallback(LeftDecrementCommandPropertyChanged)));

        public PreviewableCommand LeftDecrementCommand
        {
            get { return (PreviewableCommand)GetValue(LeftDecrementCommandProperty); }
            set { SetValue(LeftDecrementCommandProperty, value); }
        }

        private static void LeftDecrementCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// The current side that is being managed
        /// </summary>
        public static readonly DependencyProperty CurrentSideProperty = DependencyProperty.Register(
            "CurrentSide",
            typeof(Zenrovio.Hia.Audiology.Side),
            typeof(UpDownBinauralControl),
            new FrameworkPropertyMetadata(Zenrovio.Hia.Audiology.Side.Binaural, new PropertyChangedCallback(OnCurrentSideChanged)));

        /// <summary>
        /// Sets and retrieves the current side which is being managed and under modification
        /// </summary>
        [System.ComponentModel.Category("UpDownBinauralControl")]
        public Zenrovio.Hia.Audiology.Side CurrentSide
        {
            get { return (Zenrovio.Hia.Audiology.Side)GetValue(CurrentSideProperty); }
            set { SetValue(CurrentSideProperty, value); }
        }

        /// <summary>
        /// This callback forwards to a protected virtual hook whose base body is empty. CurrentSide
        /// defaults to Binaural and SupportedSide to None. This class's own code stores both values
        /// but never lays anything out from them.
        /// </summary>
        private static void OnCurrentSideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UpDownBinauralControl)d).OnCurrentSideChanged(e);
        }

        /// <summary>
        /// Override for CurrentSide Property Changed
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCurrentSideChanged(DependencyPropertyChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// The side that is supported
        /// </summary>
        public static readonly DependencyProperty SupportedSideProperty = DependencyProperty.Register(
            "SupportedSide",
            typeof(Zenrovio.Hia.Audiology.Side),
            typeof(UpDownBinauralControl),
            new FrameworkPropertyMetadata(Zenrovio.Hia.Audiology.Side.None, new PropertyChangedCallback(OnSupportedSideChanged)));

        /// <summary>
        /// Retrieves and sets the side which is supported
        /// </summary>
        public Zenrovio.Hia.Audiology.Side SupportedSide
        {
            get { return (Zenrovio.Hia.Audiology.Side)GetValue(SupportedSideProperty); }
            set { SetValue(SupportedSideProperty, value); }
        }

        /// <summary>
        /// The SupportedSide hook is likewise empty in this class, so a subclass override is the
        /// only place where code here reacts to it.
        /// </summary>
        private static void OnSupportedSideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UpDownBinauralControl)d).OnSupportedSideChanged(e);
        }

        /// <summary>
        /// Override for SupportedSide Property Changed
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSupportedSideChanged(DependencyPropertyChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Global AdjustmentSequence Property 
        /// </summary>
        public static readonly DependencyProperty LeftAdjustmentSequenceProperty = DependencyProperty.Register(
            "LeftAdjustmentSequence",
            typeof(IAdjustmentSequence),
            typeof(UpDownBinauralControl),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Each of the three sequence properties defaults to null and has no change callback.
        /// AdjustmentBinding sets all three from the matching side of the view model.
        /// </summary>
        public static readonly DependencyProperty RightAdjustmentSequenceProperty = DependencyProperty.Register(
            "RightAdjustmentSequence",
            typeof(IAdjustmentSequence),
            typeof(UpDownBinauralControl),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty BinauralAdjustmentSequenceProperty = DependencyProperty.Register(
            "BinauralAdjustmentSequence",
            typeof(IAdjustmentSequence),
            typeof(UpDownBinauralControl),
            new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Global adjustment sequence for controlling the up/down buttons' up/down mapping
        /// </summary>
        public IAdjustmentSequence LeftAdjustmentSequence
        {
            get { return (IAdjustmentSequence)GetValue(LeftAdjustmentSequenceProperty); }
            set { SetValue(LeftAdjustmentSequenceProperty, value); }
        }
        public IAdjustmentSequence RightAdjustmentSequence
        {
            get { return (IAdjustmentSequence)GetValue(RightAdjustmentSequenceProperty); }
            set { SetValue(RightAdjustmentSequenceProperty, value); }
        }
        public IAdjustmentSequence BinauralAdjustmentSequence
        {
            get { return (IAdjustmentSequence)GetValue(BinauralAdjustmentSequenceProperty); }
            set { SetValue(BinauralAdjustmentSequenceProperty, value); }
        }
        #endregion Properties

        /// <summary>
        /// This runs each time a template is applied, so a new template's binaural part gets its
        /// own handlers. Handlers attached to a replaced template's part are not removed here.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            BindToBinauralButtonEvents();
        }

        /// <summary>
        /// Precondition: the template must contain PART_BinauralUpDownControl of type
        /// UpDownSingleSideContextControl. Otherwise the lookup returns null and these
        /// subscriptions cannot be made. Each of the four events the part raises runs exactly one
        /// handler below.
        /// </summary>
        private void BindToBinauralButtonEvents()
        {
            BinauralUpDown.IncrementActivate += new RoutedEventHandler(BinauralUpDown_IncrementActivate);
            BinauralUpDown.IncrementDeactivate += new RoutedEventHandler(BinauralUpDown_IncrementDeactivate);
            BinauralUpDown.DecrementActivate += new RoutedEventHandler(BinauralUpDown_DecrementActivate);
            BinauralUpDown.DecrementDeactivate += new RoutedEventHandler(BinauralUpDown_DecrementDeactivate);
        }

        /// <summary>
        /// Deactivate events are relayed the same way as activate events, so both sides end a
        /// binaural press together. The left part is raised before the right. All four relays need
        /// both PART_LeftUpDown and PART_RightUpDown to be present in the template.
        /// </summary>
        void BinauralUpDown_DecrementDeactivate(object sender, RoutedEventArgs e)
        {
            LeftUpDown.RaiseDecrementDeactivateEvent();
            RightUpDown.RaiseDecrementDeactivateEvent();
        }

        void BinauralUpDown_DecrementActivate(object sender, RoutedEventArgs e)
        {
            LeftUpDown.RaiseDecrementActivateEvent();
            RightUpDown.RaiseDecrementActivateEvent();
        }

        void BinauralUpDown_IncrementDeactivate(object sender, RoutedEventArgs e)
        {
            LeftUpDown.RaiseIncrementDeactivateEvent();
            RightUpDown.RaiseIncrementDeactivateEvent();
        }

        /// <summary>
        /// For example, one binaural increment press raises IncrementActivate on the binaural part.
        /// This handler then raises it once on the left part and once on the right, so each side
        /// sees exactly one activation per binaural activation.
        /// </summary>
        void BinauralUpDown_IncrementActivate(object sender, RoutedEventArgs e)
        {
            LeftUpDown.RaiseIncrementActivateEvent();
            RightUpDown.RaiseIncrementActivateEvent();
        }

        /// <summary>
        /// The template parts are fetched anew on every access instead of being cached, so after a
        /// template change these properties return the current template's parts. The as cast yields
        /// null when a part is missing or is of another type.
        /// </summary>
        private Zenrovio.Inspire.Controls.General.WPF.UpDownControl LeftUpDown
        {
            get { return this.GetTemplateChild("PART_LeftUpDown") as UpDownControl; }
        }

        private Zenrovio.Inspire.Controls.General.WPF.UpDownControl RightUpDown
        {
            get { return this.GetTemplateChild("PART_RightUpDown") as UpDownControl; }
        }

        /// <summary>
        /// This part is cast to UpDownSingleSideContextControl, the only part the TemplatePart
        /// attribute declares. The left and right parts are read as plain UpDownControl instances.
        /// </summary>
        private Zenrovio.Inspire.Controls.General.WPF.UpDownSingleSideContextControl BinauralUpDown
        {
            get { return this.GetTemplateChild("PART_BinauralUpDownControl") as UpDownSingleSideContextControl; }
        }

        /// <summary>
        /// Reacts only to a change to false, raising the increment-disabled event on both side
        /// parts, left first. A change to true raises nothing. NewValue must be a bool, or the
        /// unboxing cast throws.
        /// </summary>
        private void BinauralIncrementIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
            {
                LeftUpDown.RaiseIncrementDisabledEvent();
                RightUpDown.RaiseIncrementDisabledEvent();
            }
        }

        /// <summary>
        /// Decrement counterpart of the handler above, with the same rule that only a change to
        /// false raises the event on both sides.
        /// </summary>
        private void BinauralDecrementIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
            {
                LeftUpDown.RaiseDecrementDisabledEvent();
                RightUpDown.RaiseDecrementDisabledEvent();
            }
        }
    }
}
