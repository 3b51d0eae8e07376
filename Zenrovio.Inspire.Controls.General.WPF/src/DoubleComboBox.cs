namespace Zenrovio.Inspire.Controls.General.WPF
{
    using Zenrovio.Hia.Audiology;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Shows one item list for the current side. Left or Right shows that ear's list as is;
    /// Surround (both ears) or None merges the two lists into BinauralSelectionWrapper items, with
    /// a MixedBinauralSelectionWrapper entry when the two ears hold different selections.
    /// </summary>
    public class DoubleComboBox : ComboBox
    {
        /// <summary> Identifies the CurrentSide dependency property. </summary>
        public static readonly DependencyProperty CurrentSideProperty =
            DependencyProperty.Register("CurrentSide", typeof(Side), typeof(DoubleComboBox),
                                        new UIPropertyMetadata(Side.None, new PropertyChangedCallback(CurrentSidePropertyChanged)));

        /// <summary> Identifies the RightItemsSource dependency property. </summary>
        public static readonly DependencyProperty RightItemsSourceProperty =
            DependencyProperty.Register("RightItemsSource", typeof(IEnumerable), typeof(DoubleComboBox),
                                        new UIPropertyMetadata(new object[0], new PropertyChangedCallback(RightItemsSourcePropertyChanged)));

        /// <summary> Identifies the LeftItemsSource dependency property. </summary>
        public static readonly DependencyProperty LeftItemsSourceProperty =
            DependencyProperty.Register("LeftItemsSource", typeof(IEnumerable), typeof(DoubleComboBox),
                                        new UIPropertyMetadata(new object[0], new PropertyChangedCallback(LeftItemsSourcePropertyChanged)));

        /// <summary> Identifies the RightSelectedItem dependency property. </summary>
        public static readonly DependencyProperty RightSelectedItemProperty =
            DependencyProperty.Register("RightSelectedItem", typeof(object), typeof(DoubleComboBox),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      new PropertyChangedCallback(RightSelectedItemPropertyChanged)));

        /// <summary> Identifies the LeftSelectedItem dependency property. </summary>
        public static readonly DependencyProperty LeftSelectedItemProperty =
            DependencyProperty.Register("LeftSelectedItem", typeof(object), typeof(DoubleComboBox),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      new PropertyChangedCallback(LeftSelectedItemPropertyChanged)));

        /// <summary> Identifies the MonauralItemTemplate dependency property. </summary>
        public static readonly DependencyProperty MonauralItemTemplateProperty =
            DependencyProperty.Register("MonauralItemTemplate", typeof(DataTemplate), typeof(DoubleComboBox),
                                        new UIPropertyMetadata(new PropertyChangedCallback(MonauralItemTemplateChanged)));

        /// <summary> Identifies the MonauralItemIconTemplate dependency property. </summary>
        public static readonly DependencyProperty MonauralItemIconTemplateProperty =
            DependencyProperty.Register("MonauralItemIconTemplate", typeof(DataTemplate), typeof(DoubleComboBox),
                                        new UIPropertyMetadata(new PropertyChangedCallback(MonauralItemIconTemplateChanged)));

        /// <summary> Identifies the BinauralItemTemplate dependency property. </summary>
        public static readonly DependencyProperty BinauralItemTemplateProperty =
            DependencyProperty.Register("BinauralItemTemplate", typeof(DataTemplate), typeof(DoubleComboBox),
                                        new UIPropertyMetadata(new PropertyChangedCallback(BinauralItemTemplateChanged)));

        /// <summary> Identifies the MixedBinauralSelectionItemTemplate dependency property. </summary>
        public static readonly DependencyProperty MixedBinauralSelectionItemTemplateProperty =
            DependencyProperty.Register("MixedBinauralSelectionItemTemplate", typeof(DataTemplate), typeof(DoubleComboBox),
                                        new UIPropertyMetadata(new PropertyChangedCallback(MixedBinauralSelectionItemTemplateChanged)));

        /// <summary> Identifies the IsSeparatorAddedWhenSidesDiffer dependency property. </summary>
        public static readonly DependencyProperty IsSeparatorAddedWhenSidesDifferProperty =
            DependencyProperty.Register("IsSeparatorAddedWhenSidesDiffer", typeof(bool), typeof(DoubleComboBox),
                                        new UIPropertyMetadata(false, new PropertyChangedCallback(IsSeparatorAddedWhenSidesDifferPropertyChanged)));

        /// <summary> Identifies the Refresh dependency property. </summary>
        public static readonly DependencyProperty RefreshProperty =
            DependencyProperty.Register("Refresh", typeof(bool), typeof(DoubleComboBox),
                                        new UIPropertyMetadata(false, new PropertyChangedCallback(RefreshPropertyChanged)));

        /// <summary> Identifies the IsBinauralSelectionHandledByClient dependency property. </summary>
        public static readonly DependencyProperty IsBinauralSelectionHandledByClientProperty =
            DependencyProperty.Register("IsBinauralSelectionHandledByClient", typeof(bool), typeof(DoubleComboBox),
                                        new UIPropertyMetadata(false, new PropertyChangedCallback(IsBinauralSelectionHandledByClientPropertyChanged)));

        /// <summary> Identifies the ShowSideIconForMonaural dependency property. </summary>
        public static readonly DependencyProperty ShowSideIconForMonauralProperty =
            DependencyProperty.Register("ShowSideIconForMonaural", typeof(bool), typeof(DoubleComboBox),
                                        new UIPropertyMetadata(true, new PropertyChangedCallback(ShowSideIconForMonauralPropertyChanged)));

        /// <summary> Identifies the ShowSideIconForBinaural dependency property. </summary>
        public static readonly DependencyProperty ShowSideIconForBinauralProperty =
            DependencyProperty.Register("ShowSideIconForBinaural", typeof(bool), typeof(DoubleComboBox),
                                        new UIPropertyMetadata(true, new PropertyChangedCallback(ShowSideIconForBinauralPropertyChanged)));

        /// <summary> Identifies the ShowSideIconForMixedBinaural dependency property. </summary>
        public static readonly DependencyProperty ShowSideIconForMixedBinauralProperty =
            DependencyProperty.Register("ShowSideIconForMixedBinaural", typeof(bool), typeof(DoubleComboBox),
                                        new UIPropertyMetadata(true, new PropertyChangedCallback(ShowSideIconForMixedBinauralPropertyChanged)));

        /// <summary>
        /// Indicates that a new selection is being made and that the SelectionChange logic should ignore it.
        /// </summary>
        private bool _IgnoreSelectionChange;

        /// <summary>
        /// Indicates that a new selection is being made and that the SelectionChange logic should ignore it and
        /// that the CurrentSelectedItem logic should ignore any side or item changes.
        /// </summary>
        private bool _IgnorePerSelectedSideItemChanges;

        /// <summary>
        /// Indicates that we are in the middle of a management operation and we need to suspend Mixed Binaural
        /// selections from being added.
        /// </summary>
        private bool _SuppressMixedBinauralItem;

        /// <summary>
        /// This saves the current Mixed Binaural Selection item for when the drop-down list is closed.
        /// </summary>
        private MixedBinauralSelectionWrapper _CurrentMixedBinauralSelectionWrapper;

        /// <summary>
        /// The delegate used to defer the binding refresh to the dispatcher.
        /// </summary>
        private delegate void Function();

        /// <summary>
        /// The current side for which this control is configured to.  It will use this value to determine
        /// what item collection to load as well as control the Monaural/Binaural console output.
        /// </summary>
        public Side CurrentSide
        {
            get { return (Side) GetValue(CurrentSideProperty); }
            set { SetValue(CurrentSideProperty, value); }
        }

        /// <summary> Called when the dependency property value changes to notify the custom implementation </summary>
        /// <param name="sender">The DependencyObject who's property's value has changed.</param>
        /// <param name="e">The changed arguments</param>
        public static void CurrentSidePropertyChanged(
                                                      object sender,
                                                      DependencyPropertyChangedEventArgs e)
        {
            ((DoubleComboBox) sender).OnCurrentSideChanged(e);
        }

        /// <summary>
        /// Whenever the Current Side property is changed, we need to make sure that the SelectedItem is
        /// also updated to the proper value.
        /// </summary>
        /// <param name="e">Event arguments that house the change reason and the previous value and the
        /// new value</param>
        private void OnCurrentSideChanged(DependencyPropertyChangedEventArgs e)
        {
            // A side change can switch between the single-ear list and the merged list, so the
            // items must be rebuilt before the selection is looked up in them.
            RefreshDoubleComboBox();
        }

        /// <summary>
        /// The Right ear items to be shown in the box.  When the client is requesting to manage the Binaural selections, this
        /// list should only contain the items that are specific to Right Ear Monaural.
        /// </summary>
        public IEnumerable RightItemsSource
        {
            get { return (IEnumerable) GetValue(RightItemsSourceProperty); }
            set { SetValue(RightItemsSourceProperty, value); }
        }

        /// <summary> Called when the dependency property value changes to notify the custom implementation </summary>
        /// <param name="sender">The DependencyObject who's property's value has changed.</param>
        /// <param name="e">The changed arguments</param>
        public static void RightItemsSourcePropertyChanged(
                                                           object sender,
                                                           DependencyPropertyChangedEventArgs e)
        {
            ((DoubleComboBox) sender).OnRightItemsSourceChanged(e);
        }

        /// <summary>
        /// Whenever the Right Items Source is changed, we need to make sure that the ItemsSource is updated to
        /// the correct value and the SelectedItem is updated.
        /// </summary>
        /// <param name="e">Event arguments that house the change reason and the previous value and the
        /// new value</param>
        private void OnRightItemsSourceChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only the items are rebuilt here. SelectedItem is not recomputed, so the displayed
            // selection can lag until the next full refresh.
            RefreshItemsSource();
        }

        /// <summary>
        /// The Left ear items to be shown in the box.  When the client is requesting to manage the Binaural selections, this
        /// list should only contain the items that are specific to Left Ear Monaural.
        /// </summary>
        public IEnumerable LeftItemsSource
        {
            get { return (IEnumerable) GetValue(LeftItemsSourceProperty); }
            set { SetValue(LeftItemsSourceProperty, value); }
        }

        /// <summary> Called when the dependency property value changes to notify the custom implementation </summary>
        /// <param name="sender">The DependencyObject who's property's value has changed.</param>
        /// <param name="e">The changed arguments</param>
        public static void LeftItemsSourcePropertyChanged(
                                                          object sender,
                                                          DependencyPropertyChangedEventArgs e)
        {
            ((DoubleComboBox) sender).OnLeftItemsSourceChanged(e);
        }

        /// <summary>
        /// Whenever the Left Items Source is changed, we need to make sure that the ItemsSource is updated to
        /// the correct value and the SelectedItem is updated.
        /// </summary>
        /// <param name="e">Event arguments that house the change reason and the previous value and the
        /// new value</param>
        private void OnLeftItemsSourceChanged(DependencyPropertyChangedEventArgs e)
        {
            RefreshItemsSource();
        }

        /// <summary>
        /// The object in the Right list that should be selected.
        /// </summary>
        /// <remarks>
        /// The object must be hashable with a .Equals call.  Note that when a new object is selected from the list
        /// this property's value will be updated.
        /// </remarks>
        public object RightSelectedItem
        {
            get { return GetValue(RightSelectedItemProperty); }
            set { SetValue(RightSelectedItemProperty, value); }
        }

        /// <summary> Called when the dependency property value changes to notify the custom implementation </summary>
        /// <param name="sender">The DependencyObject who's property's value has changed.</param>
        /// <param name="e">The changed arguments</param>
        public static void RightSelectedItemPropertyChanged(
                                                            object sender,
                                                            DependencyPropertyChangedEventArgs e)
        {
            ((DoubleComboBox) sender).OnRightSelectedItemChanged(e);
        }

        /// <summary>
        /// Whenever the Right Selected Item is changed, we need to make sure that the SelectedItem is updated to
        /// the correct value and the ItemsSources are updated.
        /// </summary>
        /// <param name="e">Event arguments that house the change reason and the previous value and the
        /// new value</param>
        private void OnRightSelectedItemChanged(DependencyPropertyChangedEventArgs e)
        {
            // Set while OnSelectionChanged writes the per-ear values itself. Without this check
            // each write would trigger a nested refresh partway through the Surround case and
            // replace the item list being handled.
            if (_IgnorePerSelectedSideItemChanges)
            {
                return;
            }

            // Both steps are needed because the mixed entry and the wrapper SelectedSide flags
            // depend on the selected items, not just on the item lists.
            RefreshDoubleComboBox();
        }

        /// <summary>
        /// The object in the Left list that should be selected.
        /// </summary>
        /// <remarks>
        /// The object must be hashable with a .Equals call.  Note that when a new object is selected from the list
        /// this property's value will be updated.
        /// </remarks>
        public object LeftSelectedItem
        {
            get { return GetValue(LeftSelectedItemProperty); }
            set { SetValue(LeftSelectedItemProperty, value); }
        }

        /// <summary> Called when the dependency property value changes to notify the custom implementation </summary>
        /// <param name="sender">The DependencyObject who's property's value has changed.</param>
        /// <param name="e">The changed arguments</param>
        public static void LeftSelectedItemPropertyChanged(
                                                           object sender,
                                                           DependencyPropertyChangedEventArgs e)
        {
            ((DoubleComboBox) sender).OnLeftSelectedItemChanged(e);
        }

        /// <summary>
        /// Whenever the Left Selected Item is changed, we need to make sure that the SelectedItem is updated to
        /// the correct value and the ItemsSources are updated.
        /// </summary>
        /// <param name="e">Event arguments that house the change reason and the previous value and the
        /// new value</param>
        private void OnLeftSelectedItemChanged(DependencyPropertyChangedEventArgs e)
        {
            // Same guard as on the right side, so a two-ear write from OnSelectionChanged
            // refreshes only once, in its finally block.
            if (_IgnorePerSelectedSideItemChanges)
            {
                return;
            }

            RefreshDoubleComboBox();
        }

        /// <summary>
        /// The data template to use when displaying Monaural items.
        /// </summary>
        public DataTemplate MonauralItemTemplate
        {
            get { return (DataTemplate) GetValue(MonauralItemTemplateProperty); }
            set { SetValue(MonauralItemTemplateProperty, value); }
        }

        /// <summary> Called when the dependency property value changes to notify the custom implementation </summary>
        /// <param name="sender">The DependencyObject who's property's value has changed.</param>
        /// <param name="e">The changed arguments</param>
        private static void MonauralItemTemplateChanged(
                                                        object sender,
                                                        DependencyPropertyChangedEventArgs e)
        {
            ((DoubleComboBox) sender).RefreshItemTemplateSelector();
        }

        /// <summary>
        /// The data template to use when displaying Monaural items with the side icon.
        /// </summary>
        public DataTemplate MonauralItemIconTemplate
        {
            get { return (DataTemplate) GetValue(MonauralItemIconTemplateProperty); }
            set { SetValue(MonauralItemIconTemplateProperty, value); }
        }

        /// <summary> Called when the dependency property value changes to notify the custom implementation </summary>
        /// <param name="sender">The DependencyObject who's property's value has changed.</param>
        /// <param name="e">The changed arguments</param>
        private static void MonauralItemIconTemplateChanged(
                                                            object sender,
                                                            DependencyPropertyChangedEventArgs e)
        {
            ((DoubleComboBox) sender).RefreshItemTemplateSelector();
        }
        /// <summary>
        /// The data template to use when displaying Binaural items.
        /// </summary>
        public DataTemplate BinauralItemTemplate
        {
            get { return (DataTemplate) GetValue(BinauralItemTemplateProperty); }
            set { SetValue(BinauralItemTemplateProperty, value); }
        }

        /// <summary> Called when the dependency property value changes to notify the custom implementation </summary>
        /// <param name="sender">The DependencyObject who's property's value has changed.</param>
        /// <param name="e">The changed arguments</param>
        private static void BinauralItemTemplateChanged(
                                                        object sender,
                                                        DependencyPropertyChangedEventArgs e)
        {
            ((DoubleComboBox) sender).RefreshItemTemplateSelector();
        }

        /// <summary>
        /// The data template to use when displaying Mixed Binaural Selection item.
        /// </summary>
        public DataTemplate MixedBinauralSelectionItemTemplate
        {
            get { return (DataTemplate) GetValue(MixedBinauralSelectionItemTemplateProperty); }
            set { SetValue(MixedBinauralSelectionItemTemplateProperty, value); }
        }

        /// <summary> Called when the dependency property value changes to notify the custom implementation </summary>
        /// <param name="sender">The DependencyObject who's property's value has changed.</param>
        /// <param name="e">The changed arguments</param>
        private static void MixedBinauralSelectionItemTemplateChanged(
                                                                      object sender,
                                                                      DependencyPropertyChangedEventArgs e)
        {
            ((DoubleComboBox) sender).RefreshItemTemplateSelector();
        }

        /// <summary>
        /// Indicates if a Separator should be added to the list when the LeftSelectedItem is selected and
        /// the list consists of values common to both Left and Right.  This is useful if a separator is required
        /// when the common items are shown.  This value is false by default.
        /// </summary>
        public bool IsSeparatorAddedWhenSidesDiffer
        {
            get { return (bool) GetValue(IsSeparatorAddedWhenSidesDifferProperty); }
            set { SetValue(IsSeparatorAddedWhenSidesDifferProperty, value); }
        }

        /// <summary> Called when the dependency property value changes to notify the custom implementation </summary>
        /// <param name="sender">The DependencyObject who's property's value has changed.</param>
        /// <param name="e">The changed arguments</param>
        public static void IsSeparatorAddedWhenSidesDifferPropertyChanged(
                                                                          object sender,
                                                                          DependencyPropertyChangedEventArgs e)
        {
            ((DoubleComboBox) sender).OnIsSeparatorAddedWhenSidesDifferChanged(e);
        }

        /// <summary>
        /// Whenever the IsSeparatorAddedWhenSidesDiffer property is changed, we need to make sure that the ItemsSource is
        /// re-created.
        /// </summary>
        /// <param name="e">Event arguments that house the change reason and the previous value and the
        /// new value</param>
        private void OnIsSeparatorAddedWhenSidesDifferChanged(DependencyPropertyChangedEventArgs e)
        {
            RefreshDoubleComboBox();
        }

        /// <summary>
        /// When changed to True, it will force the selected item and dropdown item list to refresh using the
        /// current client data.
        /// </summary>
        public bool Refresh
        {
            get { return (bool) GetValue(RefreshProperty); }
            set { SetValue(RefreshProperty, value); }
        }

        /// <summary> Called when the dependency property value changes to notify the custom implementation </summary>
        /// <param name="sender">The DependencyObject who's property's value has changed.</param>
        /// <param name="e">The changed arguments</param>
        public static void RefreshPropertyChanged(
                                                 object sender,
                                                 DependencyPropertyChangedEventArgs e)
        {
            ((DoubleComboBox) sender).RefreshDoubleComboBox();
        }

        /// <summary>
        /// Indicates that the client is responsible for making sure the binaural selection is applied correctly.  This
        /// requires that the proper binauralItemsSource is set and properly binded to and the client will handle the
        /// proper application of the selection.
        /// </summary>
        /// <remarks>
        /// When Client is Binaural and this field is not set, the client needs to make sure that the RightSelectedItem
        /// and LeftSelectedItem properties are correctly refreshed to include association or disassociation.
        /// </remarks>
        public bool IsBinauralSelectionHandledByClient
        {
            get { return (bool) GetValue(IsBinauralSelectionHandledByClientProperty); }
            set { SetValue(IsBinauralSelectionHandledByClientProperty, value); }
        }

        /// <summary> Called when the dependency property value changes to notify the custom implementation </summary>
        /// <param name="sender">The DependencyObject who's property's value has changed.</param>
        /// <param name="e">The changed arguments</param>
        public static void IsBinauralSelectionHandledByClientPropertyChanged(
                                                                             object sender,
                                                                             DependencyPropertyChangedEventArgs e)
        {
            ((DoubleComboBox) sender).RefreshItemTemplateSelector();
        }

        /// <summary>
        /// Indicates if the Side Icon should be added to the Monaural mode.
        /// </summary>
        public bool ShowSideIconForMonaural
        {
            get { return (bool) GetValue(ShowSideIconForMonauralProperty); }
            set { SetValue(ShowSideIconForMonauralProperty, value); }
        }

        /// <summary> Called when the dependency property value changes to notify the custom implementation </summary>
        /// <param name="sender">The DependencyObject who's property's value has changed.</param>
        /// <param name="e">The changed arguments</param>
        public static void ShowSideIconForMonauralPropertyChanged(
                                                                         object sender,
                                                                         DependencyPropertyChangedEventArgs e)
        {
            ((DoubleComboBox) sender).OnShowSideIconForMonauralChanged(e);
        }

        /// <summary>
        /// Whenever the ShowSideIconForMonaural property is changed, we need to make sure that the ItemsSource is
        /// re-created.
        /// </summary>
        /// <param name="e">Event arguments that house the change reason and the previous value and the
        /// new value</param>
        private void OnShowSideIconForMonauralChanged(DependencyPropertyChangedEventArgs e)
        {
            RefreshDoubleComboBox();
        }

        /// <summary>
        /// Indicates if the Side Icon should be added to the Binaural mode.
        /// </summary>
        public bool ShowSideIconForBinaural
        {
            get { return (bool) GetValue(ShowSideIconForBinauralProperty); }
            set { SetValue(ShowSideIconForBinauralProperty, value); }
        }

        /// <summary> Called when the dependency property value changes to notify the custom implementation </summary>
        /// <param name="sender">The DependencyObject who's property's value has changed.</param>
        /// <param name="e">The changed arguments</param>
        public static void ShowSideIconForBinauralPropertyChanged(
                                                                       object sender,
                                                                       DependencyPropertyChangedEventArgs e)
        {
            ((DoubleComboBox) sender).OnShowSideIconForBinauralChanged(e);
        }

        /// <summary>
        /// Whenever the ShowSideIconForBinaural property is changed, we need to make sure that the ItemsSource is
        /// re-created.
        /// </summary>
        /// <param name="e">Event arguments that house the change reason and the previous value and the
        /// new value</param>
        private void OnShowSideIconForBinauralChanged(DependencyPropertyChangedEventArgs e)
        {
            RefreshDoubleComboBox();
        }

        /// <summary>
        /// Indicates if the Side Icon should be added to the Mixed Binaural item.
        /// </summary>
        public bool ShowSideIconForMixedBinaural
        {
            get { return (bool) GetValue(ShowSideIconForMixedBinauralProperty); }
            set { SetValue(ShowSideIconForMixedBinauralProperty, value); }
        }

        /// <summary> Called when the dependency property value changes to notify the custom implementation </summary>
        /// <param name="sender">The DependencyObject who's property's value has changed.</param>
        /// <param name="e">The changed arguments</param>
        public static void ShowSideIconForMixedBinauralPropertyChanged(
                                                                       object sender,
                                                                       DependencyPropertyChangedEventArgs e)
        {
            ((DoubleComboBox) sender).OnShowSideIconForMixedBinauralChanged(e);
        }

        /// <summary>
        /// Whenever the ShowSideIconForMixedBinaural property is changed, we need to make sure that the ItemsSource is
        /// re-created.
        /// </summary>
        /// <param name="e">Event arguments that house the change reason and the previous value and the
        /// new value </param>
        private void OnShowSideIconForMixedBinauralChanged(DependencyPropertyChangedEventArgs e)
        {
            RefreshDoubleComboBox();
        }

        /// <summary>
        /// This method will refresh the binding for the Selected Items and Items Source.
        /// </summary>
        public void RefreshDoubleComboBox()
        {
            // The order matters: GetCurrentSelectedItem searches the current ItemsSource and reads
            // _CurrentMixedBinauralSelectionWrapper, and both are set by RefreshItemsSource.
            RefreshItemsSource();
            RefreshComboBoxSelectedItem();
        }

        /// <summary>
        /// Since there are multiple item templates that we need to support, we need to use the selector instead
        /// of the direct template.
        /// </summary>
        private void RefreshItemTemplateSelector()
        {
            // A new selector instance is created so the ComboBox picks up the changed template
            // properties; the selector reads them from this control each time it is asked.
            ItemTemplateSelector = new DoubleComboBoxDataTemplateSelector(this);
        }

        /// <summary>
        /// This method will refresh the SelectedItem to the correct value based on the CurrentSide and
        /// the Left and Right selected values.
        /// </summary>
        private void RefreshComboBoxSelectedItem()
        {
            try
            {
                // Assigning SelectedItem raises SelectionChanged. The flag stops that echo from
                // being written back into LeftSelectedItem or RightSelectedItem.
                _IgnoreSelectionChange = true;
                SelectedItem = GetCurrentSelectedItem();
            }
            finally
            {
                _IgnoreSelectionChange = false;
            }
        }

        /// <summary>
        /// This method will refresh the ItemsSource so that is correctly represents the Items required as
        /// directed by the CurrentSide property.
        /// </summary>
        private void RefreshItemsSource()
        {
            try
            {
                // Replacing ItemsSource can clear or move the selection and raise
                // SelectionChanged. Without the flag, that transient null would be pushed back
                // into the per-ear bound values.
                _IgnoreSelectionChange = true;
                ItemsSource = GetCurrentItemsSource();
            }
            finally
            {
                _IgnoreSelectionChange = false;
            }
        }

        /// <summary>
        /// Prevents the selected item from being cycled using the scroll wheel.
        /// </summary>
        /// <param name="e">the mouse wheel event arguments</param>
        protected override void OnPreviewMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            // Marking the event handled before calling the base method stops the wheel from
            // changing the selection. The wheel event is not passed on from this control.
            e.Handled = true;
            base.OnPreviewMouseWheel(e);
        }

        /// <summary>
        /// Overrides the method to determine the enabled output side and to set the corpsonding side item.
        /// </summary>
        /// <param name="e">the selection changed event arguments</param>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // The base call must come first so the SelectionChanged event is always raised, even
            // when the change was caused by this control's own refresh.
            base.OnSelectionChanged(e);

            if (_IgnoreSelectionChange)
            {
                return;
            }

            // get current selected side(s) the combobox is currently representing
            var selectedSide = CurrentEnabledSides;

            // Binaural
            if (selectedSide == Side.Binaural)
            {
                // Only BinauralSelectionWrapper items carry a side selection
                if (SelectedItem is BinauralSelectionWrapper)
                {
                    try
                    {
                        // Both per-ear writes below happen under this flag so their change
                        // callbacks do nothing; the single refresh in finally rebuilds the list
                        // once.
                        _IgnorePerSelectedSideItemChanges = true;

                        // AdjustableOption selections are assigned in the binauralWrapper
                        var binauralWrapper = (BinauralSelectionWrapper)SelectedItem;

                        // SupportedSide, not SelectedSide, decides which ears take the value. An
                        // item present only in the right list can never be applied to the left
                        // ear.
                        selectedSide = binauralWrapper.SupportedSide;

                        switch (selectedSide)
                        {
                            case Side.Right:
                                RightSelectedItem = binauralWrapper.Value;
                                break;
                            case Side.Left:
                                LeftSelectedItem = binauralWrapper.Value;
                                break;
                            case Side.Binaural:
                                RightSelectedItem = binauralWrapper.Value;
                                // When the client handles binaural selection, only the right value
                                // is written. The client then has to set the left side, as the
                                // remarks on IsBinauralSelectionHandledByClient describe.
                                if (!IsBinauralSelectionHandledByClient)
                                {
                                    LeftSelectedItem = binauralWrapper.Value;
                                }
                                break;
                        }
                    }
                    finally
                    {
                        // Clear the flag before refreshing; otherwise the refresh's own property
                        // changes would be ignored as well.
                        _IgnorePerSelectedSideItemChanges = false;

                        // need to update the item sources in case we need to re-create mixed item now
                        RefreshDoubleComboBox();
                    }
                }
            }
            else if (selectedSide == Side.Left)
            {
                // In single-ear mode the item is the raw value. A null selection caused by a list
                // swap is filtered out by _IgnoreSelectionChange.
                LeftSelectedItem = SelectedItem;
            }
            else if (selectedSide == Side.Right)
            {
                RightSelectedItem = SelectedItem;
            }

            // When the IsBinauralSelectionHandledByClient is set, that means the client will handle the association logic for
            // left/right item selection when changed.  They need to listen for the corresponding "PropertyChanged" event for
            // the binded values and make sure that the binauralLeftItemsSource and binauralRightItemsSource are correctly
            // represent the proper lists based on the left/right selections.  The DoubeComboBox logic will refresh the
            // binauralDisplayItemsSource proerly after the client is finished updating our binded properties.
            if (IsBinauralSelectionHandledByClient)
            {
                // Deferred so the client's property-changed handlers finish updating the bound
                // sources before the bindings are read back. GetBindingExpression returns null if
                // the property is not bound, so with this flag set these properties must be bound.
                Dispatcher.BeginInvoke(
                                       new Function(
                                                    () =>
                                                    {
                                                        // Only the ear for CurrentSide is re-read. With
                                                        // Surround this is the right ear, because every
                                                        // value other than Left falls through to the else
                                                        // branch.
                                                        if (CurrentSide == Side.Left)
                                                        {
                                                            GetBindingExpression(LeftItemsSourceProperty)
                                                                .UpdateTarget();
                                                            GetBindingExpression(LeftSelectedItemProperty)
                                                                .UpdateTarget();
                                                        }
                                                        else
                                                        {
                                                            GetBindingExpression(RightItemsSourceProperty)
                                                                .UpdateTarget();
                                                            GetBindingExpression(RightSelectedItemProperty)
                                                                .UpdateTarget();
                                                        }
                                                    }));
            }
        }

        /// <summary> Called when the Popup is opened; suppresses the Mixed Binaural Selection item while the list is shown. </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnDropDownOpened(EventArgs e)
        {
            base.OnDropDownOpened(e);

            // Keeps the mixed entry out of the open list so it cannot be picked. While this flag
            // is set, _CurrentMixedBinauralSelectionWrapper keeps its last value, so the closed
            // box can still show it.
            _SuppressMixedBinauralItem = true;
            RefreshItemsSource();
        }

        /// <summary> Called when the Popup is brought back to a closed state.</summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);

            _SuppressMixedBinauralItem = false;
            // A full refresh after closing re-adds the mixed entry, if the ears still differ, and
            // reselects it or the new choice.
            RefreshDoubleComboBox();
        }

        /// <summary>
        /// Finds the current enabled sides to be set for the combobox.
        /// </summary>
        private Side CurrentEnabledSides
        {
            get
            {
                var currentSide = CurrentSide;

                // remove sides if side selected item is null or side selected item is not enabled
                if (CurrentSide == Side.Binaural)
                {
                    // A null or disabled choice removes that ear. Example: Surround with left null
                    // becomes Right, and with both ears removed the result is None.
                    if (LeftSelectedItem == null || LeftSelectedItem is IOptionAdjustmentChoice && !((IOptionAdjustmentChoice)LeftSelectedItem).IsEnabled)
                    {
                        currentSide = currentSide.RemoveSide(Side.Left);
                    }

                    if (RightSelectedItem == null || RightSelectedItem is IOptionAdjustmentChoice && !((IOptionAdjustmentChoice)RightSelectedItem).IsEnabled)
                    {
                        currentSide = currentSide.RemoveSide(Side.Right);
                    }
                }

                return currentSide;
            }
        }

        /// <summary>
        /// Based on the CurrentSide property and the RightSelectedItem and LeftSelectedItem, this method
        /// determines the correct selected item to show in the ComboBox.
        /// </summary>
        /// <returns></returns>
        private object GetCurrentSelectedItem()
        {
            var currentSelectedValue = CurrentEnabledSides;

            switch (currentSelectedValue)
            {
                case Side.Left:
                    return LeftSelectedItem;
                case Side.Right:
                    return RightSelectedItem;
                case Side.None:
                case Side.Binaural:
                    // None here can mean CurrentSide was None, which shows nothing, or that both
                    // ears were removed from Surround, which still shows the merged list.
                    if (CurrentSide == Side.None)
                    {
                        return null;
                    }
                    else
                    {
                        // While the ears differ, the mixed entry is the displayed selection, even
                        // while the drop-down is open and the entry is not in the list.
                        if (_CurrentMixedBinauralSelectionWrapper != null)
                        {
                            // The Mixed Binaural Selection item must be associated to the current drop down list item when the
                            // item is showing.
                            return _CurrentMixedBinauralSelectionWrapper;
                        }

                        // if the Left and Right are not dissociated, it means they are bound to the same item in the
                        // list of items.  This will go through the correct one and set it to the SelectedItem.
                        foreach (var i in ItemsSource)
                        {
                            var wrapper = i as BinauralSelectionWrapper;
                            // The match uses the left value only. When the ears differ this point
                            // is reached only if the mixed entry is absent, so the ears are
                            // normally equal here.
                            if (wrapper != null && wrapper.Value != null && (wrapper.Value.Equals(LeftSelectedItem)))
                            {
                                return wrapper;
                            }
                        }

                        return null;
                    }
            }

            return null;
        }

        /// <summary>
        /// Based on the CurrentSide and the RightControls and LeftControls, this method will generate the
        /// correct ItemsSource to show in the ComboBox.
        /// </summary>
        /// <returns>an IEnumerable housing the items for the ComboBox</returns>
        private IEnumerable GetCurrentItemsSource()
        {
            var currentDisplaySide = CurrentEnabledSides;

            switch (currentDisplaySide)
            {
                case Side.Left:
                    if (LeftItemsSource != null)
                    {
                        // swaps out the '-' with a separator control
                        var leftItems = new List<object>();
                        foreach (var i in LeftItemsSource)
                        {
                            if (i != null)
                            {
                                // A "-" string in the source marks where a Separator goes. Null
                                // items are dropped.
                                if (i.Equals("-"))
                                {
                                    leftItems.Add(new Separator());
                                }
                                else
                                {
                                    leftItems.Add(i);
                                }
                            }
                        }

                        return leftItems;
                    }

                    return new object[] { };

                case Side.Right:
                    if (RightItemsSource != null)
                    {
                        // swaps out the '-' with a separator control
                        var rightItems = new List<object>();
                        foreach (var i in RightItemsSource)
                        {
                            if (i != null)
                            {
                                if (i.Equals("-"))
                                {
                                    rightItems.Add(new Separator());
                                }
                                else
                                {
                                    rightItems.Add(i);
                                }
                            }
                        }

                        return rightItems;
                    }

                    return new object[] { };
                case Side.None:
                case Side.Binaural:
                    return CreateBinauralItemsSource();
            }

            return new object[] { };
        }

        /// <summary>
        /// This method will go through the list of available items in the Right and Left lists and determine if
        /// the selection should be Binaural or Monaural.
        /// </summary>
        /// <returns></returns>
        private IEnumerable CreateBinauralItemsSource()
        {
            // The merged view needs both lists. Returning null leaves the ComboBox empty.
            if (RightItemsSource == null || LeftItemsSource == null)
            {
                return null;
            }

            var mergedItems = new ArrayList();
            // A copy is made so that removing right-list matches from it leaves the bound
            // LeftItemsSource untouched. Whatever remains after the loop exists only on the left.
            List<object> currentLeftList = new List<object>(LeftItemsSource.Cast<object>());

            foreach (var i in RightItemsSource)
            {
                // If the objects are the same it means that we are associated.  Let's take a look at what the configuration
                // is and adjust the binauralWrapperList.
                bool isLeftItem = Equals(i, LeftSelectedItem);
                bool isRightItem = Equals(i, RightSelectedItem);
                var currentWrapperSide = Side.None;

                if (isLeftItem && isRightItem)
                {
                    currentWrapperSide = Side.Binaural;
                }
                else if (isRightItem)
                {
                    currentWrapperSide = Side.Right;
                }
                else if (isLeftItem)
                {
                    currentWrapperSide = Side.Left;
                }

                var supportedWrapperSide = Side.Right;

                // Remove deletes only the first equal item. If the right list holds a value twice
                // and the left list once, the second right copy becomes right-only.
                if (currentLeftList.Remove(i))
                {
                    supportedWrapperSide = Side.Binaural;
                }

                // swap out the '-' with a separator control
                if (i != null && i.Equals("-"))
                {
                    mergedItems.Add(new Separator());
                }
                else
                {
                    mergedItems.Add(new BinauralSelectionWrapper(
                                                          i,
                                                          supportedWrapperSide,
                                                          currentWrapperSide,
                                                          ShowSideIconForBinaural));
                }
            }

            // Example: right [A,B], left [A,C] gives A(Surround), B(Right), an optional separator,
            // then C(Left).
            if (currentLeftList.Count > 0 && IsSeparatorAddedWhenSidesDiffer)
            {
                mergedItems.Add(new Separator());
            }

            foreach (var i in currentLeftList)
            {
                var currentWrapperSide = Equals(i, LeftSelectedItem) ? Side.Left : Side.None;

                // swap out the '-' with a separator control
                if (i != null && i.Equals("-"))
                {
                    mergedItems.Add(new Separator());
                }
                else
                {
                    mergedItems.Add(new BinauralSelectionWrapper(
                                                          i,
                                                          Side.Left,
                                                          currentWrapperSide,
                                                          ShowSideIconForBinaural));
                }
            }

            // if unassociated and the CurrentSelectedItem should add it to the list
            if (Equals(RightSelectedItem, LeftSelectedItem))
            {
                _CurrentMixedBinauralSelectionWrapper = null;
            }
            else if(!_SuppressMixedBinauralItem)
            {
                _CurrentMixedBinauralSelectionWrapper = new MixedBinauralSelectionWrapper(RightSelectedItem, LeftSelectedItem, ShowSideIconForMixedBinaural);
                mergedItems.Add(_CurrentMixedBinauralSelectionWrapper);
            }

            return mergedItems;
        }

        /// <summary>
        /// The wrapper class for the items when in Binaural mode.
        /// </summary>
        public class BinauralSelectionWrapper
        {
            /// <summary>
            /// Constructor that creates this instance and sets the values.
            /// </summary>
            /// <param name="value">The value associated to this item in the list.</param>
            /// <param name="supportedSide">The side or sides that are supported for this item.</param>
            /// <param name="selectedSide">The side or sides that are currently selected.</param>
            /// <param name="showIcon">the flag for showing the side icon</param>
            public BinauralSelectionWrapper(object value, Side supportedSide, Side selectedSide, bool showIcon)
            {
                Value = value;
                SupportedSide = supportedSide;
                SelectedSide = selectedSide;
                ShowSideIcon = showIcon;
            }

            /// <summary>
            /// The value associated to this item in the list.
            /// </summary>
            public object Value { get; private set; }

            /// <summary>
            /// The side or sides that are supported for this item.
            /// </summary>
            public Side SupportedSide { get; private set; }

            /// <summary>
            /// The side or sides that are currently selected.
            /// </summary>
            public Side SelectedSide { get; private set; }

            /// <summary>
            /// The flag for showing the side icon.
            /// </summary>
            public bool ShowSideIcon { get; private set; }

            /// <summary>
            /// overrides the toString method
            /// </summary>
            /// <returns>A string representing the value</returns>
            public override string ToString()
            {
                return Value == null ? string.Empty : Value.ToString();
            }

            /// <summary>
            /// Determines if this item is supposed to be enabled
            /// </summary>
            public bool IsEnabled
            {
                get
                {
                    // Reflection lets any value type opt in with a readable IsEnabled property; a
                    // missing or unreadable property counts as enabled. Value must not be null
                    // here.
                    var isEnabledProperty = Value.GetType().GetProperty("IsEnabled");
                    return isEnabledProperty == null || !isEnabledProperty.CanRead ||
                           Convert.ToBoolean(isEnabledProperty.GetValue(Value, null), CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// The wrapper class for the item that is to be shown in the ComboBox when the
        /// left and right ears are dissociated.
        /// </summary>
        public class MixedBinauralSelectionWrapper
        {
            /// <summary>
            /// Constructor that creates this instance and sets the values.
            /// </summary>
            /// <param name="rightValue">The right value associated to this item in the list.</param>
            /// <param name="leftValue">The left value associated to this item in the list.</param>
            /// <param name="showIcon">the flag for showing the side icon</param>
            public MixedBinauralSelectionWrapper(object rightValue, object leftValue, bool showIcon)
            {
                RightValue = rightValue;
                LeftValue = leftValue;
                ShowSideIcon = showIcon;
                // Always None, so no single ear is marked as selected on the combined entry.
                SelectedSide = Side.None;
            }

            /// <summary>
            /// The right value associated to this item in the list.
            /// </summary>
            public object RightValue { get; private set; }

            /// <summary>
            /// The left value associated to this item in the list.
            /// </summary>
            public object LeftValue { get; private set; }

            /// <summary>
            /// The flag for showing the side icon.
            /// </summary>
            public bool ShowSideIcon { get; private set; }

            /// <summary>
            /// The side or sides that are currently selected.
            /// </summary>
            public Side SelectedSide { get; private set; }

            /// <summary>
            /// Creates a string representing the item type
            /// </summary>
            /// <returns>A string representing the item type, i.e. "current ear value (R) / opposite ear value (L)"</returns>
            public override string ToString()
            {
                // Current culture is used because the text is shown to the user.
                return string.Format(CultureInfo.CurrentCulture, "{0} (R) / {1} (L)", RightValue, LeftValue);
            }
        }

        /// <summary>
        /// Allows we to change which data template to use depending on whether or not we are
        /// in Binaural or Monaural mode.
        /// </summary>
        private class DoubleComboBoxDataTemplateSelector : DataTemplateSelector
        {
            /// <summary>
            /// The DoubleComboBox instance that houses the ToggleSidesComboBox specific logic
            /// </summary>
            private readonly DoubleComboBox _DoubleComboBox;

            /// <summary>
            /// Constructor that assigns the DoubleComboBox.
            /// </summary>
            /// <param name="doubleComboBox">The DoubleComboBox instance that houses the ToggleSidesComboBox specific logic</param>
            public DoubleComboBoxDataTemplateSelector(DoubleComboBox doubleComboBox)
            {
                _DoubleComboBox = doubleComboBox;
            }

            /// <summary>
            /// When called, determines the correct data template to use based on the item's type and the mode of operation.
            /// </summary>
            /// <param name="item">The item for which we could need to change the data template to.</param>
            /// <param name="container">The container of the item.</param>
            /// <returns>The DataTemplate that should be used when displaying this item.</returns>
            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                // The mixed check comes first; the wrapper types are unrelated, so the order only
                // keeps the cases apart.
                if (item is MixedBinauralSelectionWrapper)
                {
                    return _DoubleComboBox.MixedBinauralSelectionItemTemplate;
                }

                if (item is BinauralSelectionWrapper)
                {
                    return _DoubleComboBox.BinauralItemTemplate;
                }

                if (item is Separator)
                {
                    // Null means no template; the Separator renders itself.
                    return null;
                }

                // in the event that we are monaural, we need to show the right or left item template.
                return _DoubleComboBox.ShowSideIconForMonaural ? _DoubleComboBox.MonauralItemIconTemplate : _DoubleComboBox.MonauralItemTemplate;
            }
        }
    }
}
