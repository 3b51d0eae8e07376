/*
 * Drives the install progress bar and the Windows taskbar progress from weighted steps. The total
 * weight is two pages' worth plus the summed sizes of every feature in the tree. Step and StepPage
 * advance a committed position, while FakeStep nudges the shown position toward the next queued
 * install size without committing it. ResetFeatureWeights shrinks the total when features are
 * dropped. CurrPos is the value the view shows, and RealCurrPos is the last committed position
 * that Step resumes from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using Inspire.Setup.Model;
using Microsoft.WindowsAPICodePack.Taskbar;
using Inspire.Setup.Translation;
using InspireStringEnums;
using Inspire.InstallProcess;
using System.Globalization;
using log4net;


namespace Inspire.Setup.ViewModel
{
    public class ProgressPageViewModel : INotifyPropertyChanged
    {
        private static string AppId = "InspireSetup-Taskbar";
        private TaskbarManager _windowsTaskbar = null;
        private SetupModel SetupModel { get; set; }
        private const int Pages = 2;
        private const int PageWeight = 500;

        /// <summary>
        /// Total progress range: 2 × 500 = 1000 for the pages plus the feature sizes, so features
        /// totalling 3000 give 4000.
        /// </summary>
        private int Weight { get; set; }
        
        private int CurrPos { get; set; }
        /// <summary>
        /// Last position set by Step or ResetFeatureWeights. FakeStep moves CurrPos past it, but
        /// Step snaps back to it before adding.
        /// </summary>
        private int RealCurrPos { get; set; }
        private List<int> installSizes;
        /// <summary>
        /// Index into installSizes of the size FakeStep is heading toward; each Step advances it.
        /// </summary>
        private int currentitem = 0;

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        private readonly ILog _log = LogManager.GetLogger(typeof(ProgressPageViewModel));
        public ProgressPageViewModel(SetupModel setupModel)
        {
            SetupModel = setupModel;
            Initialize();
        }

        private void Initialize()
        {
            Weight = Pages * PageWeight;
            this.Weight += GetFeatureWeights(SetupModel.FeatureViewModel.FeatureList);
            _log.Info("ProgressPageView initialized, weight: " + Weight);

            // Taskbar progress is used only where the platform supports it, and not when modifying
            // an install or running silently. Otherwise _windowsTaskbar stays null, and each
            // taskbar call below is skipped.
            if (
                TaskbarManager.IsPlatformSupported
                && !ProgramArgumentMode.Instance.UserIsModifyingTheInstall()
                && !ProgramArgumentMode.Instance.IsSilent
                )
            {
                _windowsTaskbar = TaskbarManager.Instance;
                _windowsTaskbar.ApplicationId = ProgressPageViewModel.AppId;
            }

            _log.Info("ProgresssPageView set");

        }

        private int GetFeatureWeights(List<FeatureItemViewModel> list)
        {
            int ilTotalSize = 0;
            foreach (FeatureItemViewModel fvm in list)
            {
                // Sums GetSize over the whole tree and descends into children, so nested features
                // add to the total too.
                ilTotalSize += fvm.GetSize();
                if (fvm.HasChildren())
                {
                    ilTotalSize += GetFeatureWeights(fvm.FeatureList);
                }
            }
            return ilTotalSize;
        }

        /// <summary>
        /// Removes unselected feature weight from installation. This way
        /// if upgrade, only actually installs differences from what upgrade
        /// has visible features on.
        /// </summary>
        /// <param name="lessWeight">Total Size of group of unselected features</param>
        public void ResetFeatureWeights(int lessWeight)
        {
            // The position is cut in proportion to the progress made. With CurrPos 1000 of Weight
            // 4000 (ratio 0.25) and lessWeight 2000, Weight becomes 2000 and CurrPos becomes 1000
            // − 500 = 500.
            var dCurr = Convert.ToDouble(CurrPos);
            var dWeight = Convert.ToDouble(Weight);
            var ratio = dCurr / dWeight;
            Weight = Weight - lessWeight;
            CurrPos = CurrPos - Convert.ToInt32(Convert.ToDouble(lessWeight) * ratio);
            // Commits the adjusted position, so later Steps build on it and any FakeStep lead is
            // discarded.
            RealCurrPos = CurrPos;

            NotifyPropertyChanged("ProgressBarMaximum");
            NotifyPropertyChanged("ProgressBarValue");
            NotifyPropertyChanged("Text");
        }

        public int ProgressBarMaximum
        {
            get
            {
                return Weight;
            }
            set { }
        }

        public int ProgressBarValue
        {
            // this will move across the screen as it gets the current weighted progress factor
            get
            {
                return CurrPos;
            }
            set { }
        }

        public string Text
        {
            get
            {
                // The percent is truncated and clamped to 0..100; for example, 999/4000 gives 24,
                // and a negative position shows 0.
                int percent = (int)((double)CurrPos / (double)Weight * 100);

                if (percent < 0)
                {
                    percent = 0;
                }
                else if (percent > 100)
                {
                    percent = 100;
                }

                return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireInstallerStringKeys.ProgressPageNUpdatedText), percent);
            }
        }

        public void StepPageFailed()
        {
            Step(PageWeight);
            // Step commits the page weight to RealCurrPos, but the visible bar drops to 0 and the
            // taskbar switches to its error state. A following Step resumes from the committed
            // position, not from 0.
            this.CurrPos = 0;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ProgressBarValue"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Text"));
            _windowsTaskbar?.SetProgressState(TaskbarProgressBarState.Error);
        }

        public void StepPage()
        {
            Step(ProgressPageViewModel.PageWeight);
        }

        public void Step(int weight)
        {
            // Install sizes are fetched on the first Step, and fetched again while the list is
            // empty.
            if (installSizes == null || installSizes.Count == 0)
            {
                installSizes = SetupModel.GetInstallSizes;
            }

            // Each step moves FakeStep's target to the next size and stops at the last one.
            if (installSizes.Count > 0 && currentitem < installSizes.Count - 1)
            {
                currentitem++;
            }

            // Discards any FakeStep lead, so the weight is added to the committed position.
            CurrPos = RealCurrPos;
            this.CurrPos += weight;
            if (this.CurrPos > this.Weight)
            {
                this.CurrPos = this.Weight;
            }
            // A position below zero is set to −500 rather than 0. This can only happen with a
            // negative weight, and the taskbar value below still shows 0.
            if (this.CurrPos < 0)
            {
                this.CurrPos = -PageWeight;
            }

            RealCurrPos = CurrPos;

            if (_windowsTaskbar != null)
            {
                _log.Info("Setting WindowsTaskbar");
                // The taskbar gets 0 for any non-positive position.
                int value = CurrPos > 0 ? CurrPos : 0;
                _windowsTaskbar.SetProgressValue(value, this.ProgressBarMaximum);
            }

            NotifyPropertyChanged("ProgressBarValue");
            NotifyPropertyChanged("Text");
            
        }

        public void FakeStep()
        {
            // Unlike Step, only a null list is fetched again here.
            if(installSizes == null)
            {
                installSizes = SetupModel.GetInstallSizes;
            }

            // The value is 1% of the maximum; for example, 40 for a maximum of 4000.
            double fiftyPercentOfTotalWeight = (double)ProgressBarMaximum * 0.01;
            
            // With no items queued there is no size to step towards.
            if(currentitem < installSizes.Count && CurrPos < RealCurrPos + installSizes[currentitem] - fiftyPercentOfTotalWeight)
            {
                // The shown position only advances while it is below the committed position plus
                // the current size, minus that 1%. With committed 1000, size 300 and step 40, the
                // limit is 1260, so the bar moves 1000, 1040, …, 1240, 1280 and then stops.
                CurrPos = CurrPos + Convert.ToInt32(fiftyPercentOfTotalWeight);
                NotifyPropertyChanged("ProgressBarValue");
                NotifyPropertyChanged("Text");
            }
        }
        
    }
}
