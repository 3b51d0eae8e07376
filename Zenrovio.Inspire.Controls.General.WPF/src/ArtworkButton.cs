using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Custom Buttom to use with graphical images
    /// </summary>
    public class ArtworkButton : RepeatButton
    {
        /// <summary>
        /// DependencyProperty for the Normal State Brush
        /// </summary>
        public static readonly DependencyProperty NormalBrushProperty =
             DependencyProperty.Register("NormalBrush", typeof(Brush), typeof(ArtworkButton),
             new FrameworkPropertyMetadata((Brush)null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// DependencyProperty for the Normal Over State Brush
        /// </summary>
        public static readonly DependencyProperty OverBrushProperty =
            DependencyProperty.Register("OverBrush", typeof(Brush), typeof(ArtworkButton),
             new FrameworkPropertyMetadata((Brush)null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// DependencyProperty for the Focused State Brush
        /// </summary>
        public static readonly DependencyProperty FocusBrushProperty =
             DependencyProperty.Register("FocusBrush", typeof(Brush), typeof(ArtworkButton),
             new FrameworkPropertyMetadata((Brush)null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// DependencyProperty for the Focused Over State Brush
        /// </summary>
        public static readonly DependencyProperty OverFocusBrushProperty =
             DependencyProperty.Register("OverFocusBrush", typeof(Brush), typeof(ArtworkButton),
             new FrameworkPropertyMetadata((Brush)null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// DependencyProperty for the Down State Brush
        /// </summary>
        public static readonly DependencyProperty DownBrushProperty =
             DependencyProperty.Register("DownBrush", typeof(Brush), typeof(ArtworkButton),
             new FrameworkPropertyMetadata((Brush)null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// DependencyProperty for the Down Over State Brush
        /// </summary>
        public static readonly DependencyProperty DownOverBrushProperty =
             DependencyProperty.Register("DownOverBrush", typeof(Brush), typeof(ArtworkButton),
             new FrameworkPropertyMetadata((Brush)null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// DependencyProperty for the Down Focused State Brush
        /// </summary>
        public static readonly DependencyProperty DownFocusBrushProperty =
             DependencyProperty.Register("DownFocusBrush", typeof(Brush), typeof(ArtworkButton),
             new FrameworkPropertyMetadata((Brush)null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// DependencyProperty for the Down Focused Over State Brush
        /// </summary>
        public static readonly DependencyProperty DownOverFocusBrushProperty =
             DependencyProperty.Register("DownOverFocusBrush", typeof(Brush), typeof(ArtworkButton),
             new FrameworkPropertyMetadata((Brush)null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// DependencyProperty for the Disable Brush
        /// </summary>
        public static readonly DependencyProperty DisabledBrushProperty =
             DependencyProperty.Register("DisabledBrush", typeof(Brush), typeof(ArtworkButton),
             new FrameworkPropertyMetadata((Brush)null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Get property Normal State Brush
        /// </summary>
        [Category("Brushes")]
        public Brush NormalBrush
        {
            // Brushes are read through the dependency property system, so a binding, style setter
            // or template trigger can supply them. A brush that was never set comes back as null,
            // because every registration above uses a null default.
            get { return (Brush)GetValue(NormalBrushProperty); }
            set { SetValue(NormalBrushProperty, value); }
        }

        /// <summary>
        /// Get property Normal Over State Brush
        /// </summary>
        [Category("Brushes")]
        public Brush OverBrush
        {
            // Setting any of these brushes invalidates rendering because of AffectsRender in the
            // metadata. Nothing in this class picks a brush for a state, so a template that binds
            // the matching property has to do that.
            get { return (Brush)GetValue(OverBrushProperty); }
            set { SetValue(OverBrushProperty, value); }
        }

        /// <summary>
        /// Get property Focused State Brush
        /// </summary>
        [Category("Brushes")]
        public Brush FocusBrush
        {
            // The focus brushes are separate from the over brushes, so focused artwork can differ
            // from hover artwork. Keyboard focus and mouse-over can both hold at once, which is
            // why combined properties such as OverFocusBrush exist.
            get { return (Brush)GetValue(FocusBrushProperty); }
            set { SetValue(FocusBrushProperty, value); }
        }

        /// <summary>
        /// Get property Focused Over State Brush
        /// </summary>
        [Category("Brushes")]
        public Brush OverFocusBrush
        {
            // OverFocusBrush covers the case where the button has focus and the pointer is over it
            // at the same time.
            get { return (Brush)GetValue(OverFocusBrushProperty); }
            set { SetValue(OverFocusBrushProperty, value); }
        }

        /// <summary>
        /// Get property Down State Brush
        /// </summary>
        [Category("Brushes")]
        public Brush DownBrush
        {
            // The down brushes belong to the pressed state. Because the base class is
            // RepeatButton, holding the button keeps it pressed while Click is raised again and
            // again.
            get { return (Brush)GetValue(DownBrushProperty); }
            set { SetValue(DownBrushProperty, value); }
        }

        /// <summary>
        /// Get property Down Over State Brush
        /// </summary>
        [Category("Brushes")]
        public Brush DownOverBrush
        {
            // DownOverBrush is for the pressed state while the pointer is still over the button.
            get { return (Brush)GetValue(DownOverBrushProperty); }
            set { SetValue(DownOverBrushProperty, value); }
        }

        /// <summary>
        /// Get property Down Focused State Brush
        /// </summary>
        [Category("Brushes")]
        public Brush DownFocusBrush
        {
            // DownFocusBrush is for the pressed state while the button has focus.
            get { return (Brush)GetValue(DownFocusBrushProperty); }
            set { SetValue(DownFocusBrushProperty, value); }
        }

        /// <summary>
        /// Get property Down Focused Over State Brush
        /// </summary>
        [Category("Brushes")]
        public Brush DownOverFocusBrush
        {
            // DownOverFocusBrush covers the pressed state when focus and pointer-over both hold.
            // It is the most specific combination of the down brushes.
            get { return (Brush)GetValue(DownOverFocusBrushProperty); }
            set { SetValue(DownOverFocusBrushProperty, value); }
        }

        /// <summary>
        /// Get property Disabled State Brush
        /// </summary>
        [Category("Brushes")]
        public Brush DisabledBrush
        {
            // DisabledBrush is its own property, so disabled artwork does not depend on the other
            // brushes being left unset.
            get { return (Brush)GetValue(DisabledBrushProperty); }
            set { SetValue(DisabledBrushProperty, value); }
        }
    }
}
