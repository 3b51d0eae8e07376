/*
 * Code-behind for a popup user control whose only logic is passing clicks on its close button to
 * subscribers of CloseButtonClicked, so the host decides how the popup closes.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.Features
{
    /// <summary>
    /// Interaction logic for GainAdaptionPopup.xaml
    /// </summary>
    
    public partial class GainAdaptionPopup : UserControl
    {
        public GainAdaptionPopup()
        {
            this.InitializeComponent();
        }

        public event EventHandler CloseButtonClicked;

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            // With no subscribers the event is null, so a click then does nothing.
            if (this.CloseButtonClicked != null)
            {
                this.CloseButtonClicked(this, EventArgs.Empty);
            }
        }
    }
}
