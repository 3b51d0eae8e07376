/*
 * Makes a preset adjustment read as position -1 unless a companion adjustment sits at position 1,
 * and passes the companion's change attempts on as change attempts of the preset. The view opens a
 * popup when a text block is clicked, and the popup's range control is bound to the view model's
 * time constants adjustment. The popup field is shared between opening and CloseBalloons. It holds
 * only the most recent popup, so CloseBalloons can close only that one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Compression
{
    /// <summary>
    /// Wraps the preset adjustment through the base proxy and gates its visible position on the
    /// second adjustment held in the field below.
    /// </summary>
    public class LowThresholdPresetsAdjustmentProxy : Framework.FittingLogicCore.FittingAdjustments.FittingAdjustmentProxy
    {
        private readonly Zenrovio.Hia.Audiology.Instrument.IAdjustment _LowThresholdPresetsActiveAdjustment;

        public LowThresholdPresetsAdjustmentProxy(Zenrovio.Hia.Audiology.Instrument.IAdjustment lowThresholdPresetsAdjustment, Zenrovio.Hia.Audiology.Instrument.IAdjustment lowThresholdPresetsActiveAdjustment)
            : base(lowThresholdPresetsAdjustment)
        {
            _LowThresholdPresetsActiveAdjustment = lowThresholdPresetsActiveAdjustment;

            // The companion's event holds a reference to this proxy until Dispose removes the
            // handler, so an undisposed proxy stays reachable and keeps reacting.
            _LowThresholdPresetsActiveAdjustment.PositionChangeAttempted += LowThresholdPresetsActiveAdjustment_PositionChangeAttempted;
        }

        private void LowThresholdPresetsActiveAdjustment_PositionChangeAttempted(object sender, Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs e)
        {
            Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs args;

            // A move of the companion to 1 is reported with -1 in the first slot and the proxy's
            // current Position in the other two. Any other target reverses this, with Position
            // first and -1 in the other two. Position is read through the override below, so it is
            // itself -1 whenever the companion is not at 1.
            if (e.NewPosition == 1)
            {
                args = new Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs(-1, this.Position, this.Position);
            }
            else
            {
                args = new Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs(this.Position, -1, -1);
            }

            OnPositionChangeAttempted(args);
        }

        /// <summary>
        /// Manually fires the slider position change event wheter the processor has changed or not
        /// </summary>
        public override int Position
        {
            get
            {
                // Any companion value other than exactly 1 hides the preset. For example, a
                // companion at 0 or 2 gives -1, and a companion at 1 gives the base position.
                if (_LowThresholdPresetsActiveAdjustment.Position != 1)
                { return -1; }
                return base.Position;
            }
            set
            {
                // Choosing the value that is already stored while the companion is at 0 turns the
                // companion to 1 before the write, because the value itself does not change. A
                // companion at any other non-1 value is left alone.
                if (_LowThresholdPresetsActiveAdjustment.Position == 0 && value == base.Position)
                { _LowThresholdPresetsActiveAdjustment.Position = 1; }
                base.Position = value;
            }
        }

        public override void Dispose()
        {
            _LowThresholdPresetsActiveAdjustment.PositionChangeAttempted -= LowThresholdPresetsActiveAdjustment_PositionChangeAttempted;
            // The handler is detached before the base proxy is disposed.
            base.Dispose();
        }
    }

    /// <summary>
    /// Interaction logic for CompressionView.xaml
    /// </summary>
    public partial class CompressionView : UserControl
    {
        /// <summary>
        /// Each click replaces this reference with a new popup, so earlier popups are reachable
        /// here only until the next click.
        /// </summary>
        Popup timeConstantsPopup = null;

        public CompressionView()
        {
            InitializeComponent();
        }

        private void TextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Any open popup is closed first, so repeated clicks never leave two popups open.
            CloseBalloons();
            ShowPopup(sender);
        }

        private void ShowPopup(object sender)
        {
            // If the DataContext is not a CompressionViewModel, the click does nothing.
            CompressionViewModel vm = this.DataContext as CompressionViewModel;
            if (vm != null)
            {
                timeConstantsPopup = new Popup();
                timeConstantsPopup.Width = 272;
                timeConstantsPopup.Height = 148;
                timeConstantsPopup.AllowsTransparency = true;
                timeConstantsPopup.PlacementTarget = (UIElement)sender;
                timeConstantsPopup.Placement = PlacementMode.Center;
                // The popup is centered on the clicked element and then shifted 88 units down.
                timeConstantsPopup.VerticalOffset = 88;

                PopupSingleOptionRange singleOptionRange = new PopupSingleOptionRange();
                singleOptionRange.Width = 272;
                singleOptionRange.Height = 148;
                singleOptionRange.HeaderText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TimeConstants_TimeConstants); //U_TIME_CONS
                singleOptionRange.LeftLabelText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TimeConstants_Fast); //U_FAST
                singleOptionRange.RightLabelText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TimeConstants_Slow); //U_SLOW       
                singleOptionRange.ShowFootnote = true;    // PTS: 21402307 band changes were not common thus it was removed from the UI as no value add
                singleOptionRange.Footnote = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TimeConstants_AdjustingTimeConstantsMay); //U_CHANGING_TIME_CONSTANTS_MAY_RESULT_IN_RECALCUATION_OF_OTHER_ADJUSTMENTS
                // The range control reads and writes the view model's time constants adjustment
                // directly.
                singleOptionRange.Adjustment = vm.TimeConstantsAdjustment;
                timeConstantsPopup.Child = singleOptionRange;

                // With StaysOpen false, WPF closes the popup when the user clicks outside it.
                timeConstantsPopup.StaysOpen = false;
                timeConstantsPopup.IsOpen = true;
            }
        }

        /// <summary>
        /// Does nothing before the first popup has been created.
        /// </summary>
        public void CloseBalloons()
        {
            if (timeConstantsPopup != null)
                timeConstantsPopup.IsOpen = false;
        }
    }
 }
