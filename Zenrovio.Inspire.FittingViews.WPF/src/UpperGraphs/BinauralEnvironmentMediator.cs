/*
 * Keeps the left and right environment choices of a memory button designer in step. At
 * construction it subscribes to PropertyChanged on every left and right EnvAdjustmentViewModel.
 * Both handlers call HandlePropertyChanged, passing the opposite side's list and the opposite
 * side's handler. When an entry becomes checked, the entry with the same name on the other side is
 * checked. A phone environment whose checked child name contains "Only" is not mirrored; instead
 * the other side's Normal Offset is enabled and its first child selected. Normal Offset itself is
 * not mirrored. Highlight changes show as artificial highlights on enabled entries of the other
 * side.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.UpperGraphs
{
    public class BinauralEnvironmentMediator
    {
        /// <summary>
        /// Read from the designer once, in the constructor, so assigning LeftEnvironments or
        /// RightEnvironments later has no effect here.
        /// </summary>
        IEnumerable<EnvAdjustmentViewModel> _LeftVMs = null;
        IEnumerable<EnvAdjustmentViewModel> _RightVMs = null;

        /// <summary>
        /// Compared by exact string match against the source entry's Name, and only for these names
        /// is the "Only" child rule applied.
        /// </summary>
        IEnumerable<string> _PhoneEnvironmentNames = new List<string>() { "Telephone", "Automatic Telephone", "Telecoil", "Autocoil" };

        public BinauralEnvironmentMediator(MemoryButtonDesignerVM memButtonVM)
        {
            _LeftVMs = memButtonVM.LeftEnvironments;
            _RightVMs = memButtonVM.RightEnvironments;

            foreach (EnvAdjustmentViewModel vm in _LeftVMs)
            {
                vm.PropertyChanged += LeftVM_PropertyChanged;
            }
            foreach (EnvAdjustmentViewModel vm in _RightVMs)
            {
                vm.PropertyChanged += RightVM_PropertyChanged;
            }
        }

        private void HandlePropertyChanged(EnvAdjustmentViewModel sourceVM, string propertyName, IEnumerable<EnvAdjustmentViewModel> targetVMs, PropertyChangedEventHandler targetHandler)
        {
            // Only a change to the checked state counts; unchecking an entry is never mirrored.
            if (propertyName == "IsChecked" && sourceVM.IsChecked)
            {
                bool shouldPropagate = true;

                //Catch Telephone/Telecoil offsets and don't propagate
                if (_PhoneEnvironmentNames.Contains(sourceVM.Name))
                {
                    EnvAdjustmentViewModel vm = sourceVM.Children.Where(o => o.IsChecked == true).FirstOrDefault();
                    if (vm != null)
                    {
                        if (vm.Name.Contains("Only"))
                        {
                            shouldPropagate = false;

                            //Special case: For Voiced Phone environments, we want to turn on Normal Offset on the other side when "* Voiced Only" is selected.
                            //Normally we would stop here to prevent propagation, but in this case we want to set things manually (not use propagation)

                            EnvAdjustmentViewModel normalOffset = targetVMs.Where(o => o.Name.Contains("Normal Offset")).First();
                            if (normalOffset.IsChecked == false)
                            {
                                normalOffset.IsEnabled = true;
                                normalOffset.Children.First().IsChecked = true;
                            }
                        }
                    }
                }
                else if (sourceVM.Name.Contains("Normal Offset"))
                {
                    shouldPropagate = false;
                }

                // The lookup below uses First, so it throws if the other side has no entry with
                // exactly this name. Both sides must therefore carry the same set of names.
                if (shouldPropagate)
                {
                    //Push the change to the other side - Simple name match
                    EnvAdjustmentViewModel targetVM = targetVMs.Where(o => o.Name == sourceVM.Name).First();
                    // The target's handler is detached while it is changed, so the change does not
                    // come back to this method for the source side and bounce between the two
                    // sides.
                    targetVM.PropertyChanged -= targetHandler;
                    // For an entry with children, its first child is checked rather than the entry
                    // itself.
                    if (targetVM.Children != null && targetVM.Children.Count() > 0)
                    {
                        targetVM.Children.First().IsChecked = true;
                    }
                    else
                    {
                        targetVM.IsChecked = true;
                    }
                    targetVM.PropertyChanged += targetHandler;
                }
            }
            
            // This runs whether or not the checked branch ran. Normal Offset entries can have been
            // renamed after a child, so they are paired by the "Normal Offset" substring on both
            // sides. A disabled target is left untouched.
            if (propertyName == "IsHighlighted")
            {
                //Push the highlight to the other side - Normal Offsets match each other regardless of their current name

                EnvAdjustmentViewModel targetVM = targetVMs.Where(o => o.Name == sourceVM.Name || (o.Name.Contains("Normal Offset") && sourceVM.Name.Contains("Normal Offset"))).First();
                if (targetVM.IsEnabled)
                {
                    targetVM.PropertyChanged -= targetHandler;
                    // The value is written to IsHighlightedArtificially, not IsHighlighted. The
                    // target therefore raises a property name this method ignores.
                    targetVM.IsHighlightedArtificially = sourceVM.IsHighlighted;
                    targetVM.PropertyChanged += targetHandler;
                }
            }
        }
        /// <summary>
        /// Left-side changes are applied to the right-side list, with the right handler passed in
        /// so it can be detached during the update; the right handler below does the mirror image.
        /// </summary>
        private void LeftVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            HandlePropertyChanged(sender as EnvAdjustmentViewModel, e.PropertyName, _RightVMs, RightVM_PropertyChanged);
        }
        private void RightVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            HandlePropertyChanged(sender as EnvAdjustmentViewModel, e.PropertyName, _LeftVMs, LeftVM_PropertyChanged);
        }
    }
}
