/*
 * Declares the bindable settings of an audiogram graph's label layer and passes one mouse action
 * on to listeners. The axis texts, the label flip switch, the ear side and two visibility switches
 * are dependency properties on a GraphItemsPanel subclass, so markup can bind and style them.
 * GradientMouseDownHandler turns a mouse press into the data-free DisplayGradientEvent.
 */
using Zenrovio.AudiogramModule.Data;
using System;
using System.Windows;
using System.Windows.Input;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    public partial class AudiogramGraphLabels : GraphItemsPanel
    {
        /// <summary>
        /// The default text comes from UITranslator once, when this static field is first
        /// initialized. A later change of translation language does not alter the default given to
        /// new instances.
        /// </summary>
        public static readonly DependencyProperty XAxisLabelProperty = 
            DependencyProperty.Register("XAxisLabel", 
            typeof(String),
            typeof(AudiogramGraphLabels),
            new PropertyMetadata(UITranslator.GetString(InspireStringEnums.InspireStringKeys.CouBaseSPLdBSPL)));

        public String XAxisLabel
        {
            get { return (String)GetValue(XAxisLabelProperty); }
            set { SetValue(XAxisLabelProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so YAxisLabel stays null until something sets it.
        /// </summary>
        public static readonly DependencyProperty YAxisLabelProperty =
            DependencyProperty.Register("YAxisLabel", 
            typeof(String),
            typeof(AudiogramGraphLabels));

        public String YAxisLabel
        {
            get { return (String)GetValue(YAxisLabelProperty); }
            set { SetValue(YAxisLabelProperty, value); }
        }

        public static readonly DependencyProperty FlipYLabelProperty =
            DependencyProperty.Register("FlipYLabel", 
            typeof(Boolean),
            typeof(AudiogramGraphLabels),
            new FrameworkPropertyMetadata(true));

        public Boolean FlipYLabel
        {
            get { return (Boolean)GetValue(FlipYLabelProperty); }
            set { SetValue(FlipYLabelProperty, value); }
        }

        /// <summary>
        /// No default is given, so Side starts at the enum's zero value.
        /// </summary>
        public static readonly DependencyProperty SideProperty =
            DependencyProperty.Register("Side", 
            typeof(Side),
            typeof(AudiogramGraphLabels));

        public Side Side
        {
            get { return (Side)GetValue(SideProperty); }
            set { SetValue(SideProperty, value); }
        }
        
        public static readonly DependencyProperty DisplayGradientPanelProperty =
            DependencyProperty.Register("DisplayGradientPanel", 
            typeof(Boolean),
            typeof(AudiogramGraphLabels), 
            new PropertyMetadata(true));

        /// <summary>
        /// Raised only from GradientMouseDownHandler. It carries EventArgs.Empty, so listeners must
        /// read any state they need from the sender.
        /// </summary>
        public event EventHandler DisplayGradientEvent;

        public Boolean DisplayGradientPanel
        {
            get { return (Boolean)GetValue(DisplayGradientPanelProperty); }
            set { SetValue(DisplayGradientPanelProperty, value); }
        }
        
        private void GradientMouseDownHandler(object sender, MouseButtonEventArgs e)
        {
            // Marks the press as handled so later handlers on the routed event's path do not also
            // react to it, then notifies subscribers if there are any.
            e.Handled = true;
            if (DisplayGradientEvent != null)
                DisplayGradientEvent(this, EventArgs.Empty);
        }

        public AudiogramGraphLabels()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty ShowXAxisLabelsProperty = 
            DependencyProperty.Register("ShowXAxisLabels", 
            typeof(Boolean),
            typeof(AudiogramGraphLabels), 
            new PropertyMetadata(true));
        
        public Boolean ShowXAxisLabels
        {
            get { return (Boolean)GetValue(ShowXAxisLabelsProperty); }
            set { SetValue(ShowXAxisLabelsProperty, value); }
        }
    }
}
