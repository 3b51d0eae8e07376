/*
 * Keeps at most one environment adjustment view model checked within a group. The constructor
 * hooks every item's PropertyChanged. When an item becomes checked, the mediator unchecks all
 * others and raises MediatedObjectSelected. When an item is unchecked, its children are unchecked.
 * The sequence is stored and enumerated again on every change, so a deferred query would be
 * re-evaluated each time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.UpperGraphs
{
    public class SingleSelectionMediator
    {
        /// <summary>
        /// Handlers are attached here and never detached, so the mediator lives as long as the
        /// items that reference it.
        /// </summary>
        public SingleSelectionMediator( IEnumerable<EnvAdjustmentViewModel> vms )
        {
            _VMs = vms;
            foreach ( var vm in _VMs )
            {
                vm.PropertyChanged += vm_PropertyChanged;
            }
        }

        void vm_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            // Only IsChecked changes matter; every other property notification is ignored.
            if ( e.PropertyName == "IsChecked" )
            {
                EnvAdjustmentViewModel vm = sender as EnvAdjustmentViewModel;
                if ( vm.IsChecked )
                {
                    // Unchecking each other item raises its own IsChecked notification. That
                    // re-enters this handler on the else branch and clears that item's children.
                    foreach ( EnvAdjustmentViewModel item in _VMs )
                    {
                        if ( !item.Equals( vm ) )
                        {
                            item.IsChecked = false;
                            // A Normal Offset item that has children has its name reset to exactly
                            // "Normal Offset" and is disabled when another item takes the
                            // selection.
                            if(item.Name.Contains("Normal Offset"))
                            {
                                if(item.Children != null )
                                {
                                    item.Name = "Normal Offset";
                                    item.IsEnabled = false;
                                }
                            }
                        }
                    }

                    // The event is raised only on selection, after all other items are cleared, so
                    // subscribers see the final state.
                    if ( MediatedObjectSelected != null )
                        MediatedObjectSelected( this, new MediatedObjectSelectedEventArgs( vm as EnvAdjustmentViewModel ) );
                }
                else
                {
                    // Unchecking a parent cascades to its children; items without children are
                    // left as they are.
                    if ( vm.Children != null )
                    {
                        foreach ( EnvAdjustmentViewModel child in vm.Children )
                            child.IsChecked = false;
                    }
                }
            }
        }

        public event EventHandler<MediatedObjectSelectedEventArgs> MediatedObjectSelected;

        IEnumerable<EnvAdjustmentViewModel> _VMs;

        public class MediatedObjectSelectedEventArgs : EventArgs
        {
            public MediatedObjectSelectedEventArgs( EnvAdjustmentViewModel selectedVM )
            {
                this.SelectedVM = selectedVM;
            }

            public EnvAdjustmentViewModel SelectedVM { get; private set; }
        }
    }
}
