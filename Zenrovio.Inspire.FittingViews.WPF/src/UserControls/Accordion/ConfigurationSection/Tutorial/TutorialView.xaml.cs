/*
 * Hosts the tutorial as a closeable dialog whose close action lives on its TutorialViewModel.
 * ICloseableDialog callers therefore reach the view model through this control.
 */
using System;
using System.Windows.Controls;
using Zenrovio.Inspire.Framework.CustomMessageCore;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Tutorial
{
    /// <summary>
    /// Interaction logic for TutorialView.xaml
    /// </summary>
    public partial class TutorialView : UserControl, ICloseableDialog
    {
        public TutorialView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both accessors cast DataContext, so it must already be a TutorialViewModel when either
        /// one is used.
        /// </summary>
        public Action PerformClose
        {
            get
            {
                return ((TutorialViewModel)DataContext).PerformClose;
            }
            set
            {
                ((TutorialViewModel)DataContext).PerformClose = value;
            }
        }
    }
}
