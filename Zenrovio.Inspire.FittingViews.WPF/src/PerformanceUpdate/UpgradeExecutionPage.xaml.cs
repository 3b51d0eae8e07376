/*
 * Runs one performance update from a page whose data context is the view model given to the
 * constructor. The ViewModel property reads that context back. A text block is built from
 * translated strings with the package name in bold. The update button shows a wait cursor, turns
 * off tier updating and then runs the update, logging any exception.
 */
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Definition;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrovio.Shared.Controls.WPF;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
    public partial class UpgradeExecutionPage : Page
    {
        public UpgradeExecutionPage(PerformanceUpdateViewModel viewModel)
        {
            InitializeComponent();

            // Set data context to viewmodel
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Returns null if the data context is later set to something that is not a
        /// PerformanceUpdateViewModel.
        /// </summary>
        PerformanceUpdateViewModel ViewModel
        {
            get { return this.DataContext as PerformanceUpdateViewModel; }
        }

        /// <summary>
        /// Shows the pack statement with the package name in bold in place of "{0}". The translated
        /// string must contain "{0}", or Splitter[1] does not exist. Only the first placeholder is
        /// filled.
        /// </summary>
        private void TextBlock_Initialized(object sender, EventArgs e)
        {
            string [] Splitter = UITranslator.GetString(InspireStringKeys.PerformanceUpdate_500_Tiers_PackUpgradeStatement).Split(new string[] { "{0}" }, StringSplitOptions.None);
            string packagename;
            packagename = UITranslator.GetString(InspireStringKeys.PerformanceUpdate_500_Tiers_PackageName);
            TextBlock textBlock = sender as TextBlock;
            textBlock.Inlines.Add(@Splitter[0]);
            textBlock.Inlines.Add(new System.Windows.Documents.Bold(new System.Windows.Documents.Run(packagename)));
            // Split cuts at every "{0}", so any text after a second placeholder is not added.
            textBlock.Inlines.Add(Splitter[1]);
        }

        private void Update_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ApplicationCursorManager.SetCursor(CursorType.Wait);
                ((PerformanceUpdateViewModel)DataContext).TierUpdateEnabled = false;
                ViewModel.Update();
            }
            catch(Exception ex)
            {
                // The exception is logged and not rethrown, so the page shows no error to the
                // user.
                BasicLogManager.GetLogger(GetType()).Error("Unable to perform performance update.", ex);
            }
        }
    }
}
