namespace Zenrovio.Inspire.Controls.General.WPF
{
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Linq;
   using System.Linq.Expressions;
   using System.Runtime.CompilerServices;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Input;
   using Zenrovio.Hia.Audiology;

   /// <summary>
   /// A binaural combo box.
   /// </summary>
   public partial class BinauralComboBox : UserControl, INotifyPropertyChanged
   {
      /// <summary>
      /// The current side property.
      /// </summary>
      public static readonly DependencyProperty CurrentSideProperty = DependencyProperty.Register(
              nameof(CurrentSide),
              typeof(Side),
              typeof(BinauralComboBox),
              new UIPropertyMetadata(Side.Right, CurrentSidePropertyChanged));

      /// <summary>
      /// Defaults to Right; any value other than Right forces Standard mode in Mode, so a single
      /// shared list is shown whatever the selections are.
      /// </summary>
      public static readonly DependencyProperty CrosTransmitterSideProperty = DependencyProperty.Register(
              nameof(CrosTransmitterSide),
              typeof(Side),
              typeof(BinauralComboBox),
              new UIPropertyMetadata(Side.Right, CrosTransmitterSidePropertyChanged));

      /// <summary>
      /// Determines whether keyboard input is allowed or not.
      /// </summary>
      public static readonly DependencyProperty AllowKeyboardInputProperty = DependencyProperty.Register(
              nameof(AllowKeyboardInput),
              typeof(bool),
              typeof(BinauralComboBox),
              new UIPropertyMetadata(true));

      /// <summary>
      /// The right items source property.
      /// </summary>
      public static readonly DependencyProperty RightItemsSourceProperty = DependencyProperty.Register(
              nameof(RightItemsSource),
              typeof(IEnumerable<object>),
              typeof(BinauralComboBox),
              new UIPropertyMetadata(null, RightItemsSourcePropertyChanged));

      /// <summary>
      /// The left items source property.
      /// </summary>
      public static readonly DependencyProperty LeftItemsSourceProperty = DependencyProperty.Register(
              nameof(LeftItemsSource),
              typeof(IEnumerable<object>),
              typeof(BinauralComboBox),
              new UIPropertyMetadata(null, LeftItemsSourcePropertyChanged));

      /// <summary>
      /// The right selected item property.
      /// </summary>
      public static readonly DependencyProperty RightSelectedItemProperty = DependencyProperty.Register(
              nameof(RightSelectedItem),
              typeof(object),
              typeof(BinauralComboBox),
              new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, RightSelectedItemPropertyChanged));

      /// <summary>
      /// The left selected item property.
      /// </summary>
      public static readonly DependencyProperty LeftSelectedItemProperty = DependencyProperty.Register(
              nameof(LeftSelectedItem),
              typeof(object),
              typeof(BinauralComboBox),
              new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, LeftSelectedItemPropertyChanged));

      /// <summary>
      /// The is left enabled property.
      /// </summary>
      public static readonly DependencyProperty IsLeftEnabledProperty = DependencyProperty.Register(
              nameof(IsLeftEnabled),
              typeof(bool),
              typeof(BinauralComboBox),
              new UIPropertyMetadata(true, IsLeftEnabledPropertyChanged));

      /// <summary>
      /// The is right enabled property.
      /// </summary>
      public static readonly DependencyProperty IsRightEnabledProperty = DependencyProperty.Register(
              nameof(IsRightEnabled),
              typeof(bool),
              typeof(BinauralComboBox),
              new UIPropertyMetadata(true, IsRightEnabledPropertyChanged));

      /// <summary>
      /// The standard tool tip property.
      /// </summary>
      public static readonly DependencyProperty StandardToolTipProperty = DependencyProperty.Register(
              nameof(StandardToolTip),
              typeof(string),
              typeof(BinauralComboBox),
              new UIPropertyMetadata(string.Empty, StandardToolTipPropertyChanged));

      /// <summary>
      /// The mixed left tool tip property.
      /// </summary>
      public static readonly DependencyProperty MixedLeftToolTipProperty = DependencyProperty.Register(
              nameof(MixedLeftToolTip),
              typeof(string),
              typeof(BinauralComboBox),
              new UIPropertyMetadata(string.Empty, MixedLeftToolTipPropertyChanged));

      /// <summary>
      /// The mixed right tool tip property.
      /// </summary>
      public static readonly DependencyProperty MixedRightToolTipProperty = DependencyProperty.Register(
              nameof(MixedRightToolTip),
              typeof(string),
              typeof(BinauralComboBox),
              new UIPropertyMetadata(string.Empty, MixedRightToolTipPropertyChanged));

      /// <summary>
      /// The fallback text property.
      /// </summary>
      public static readonly DependencyProperty FallbackTextProperty = DependencyProperty.Register(
          nameof(FallbackText),
          typeof(string),
          typeof(BinauralComboBox),
          new UIPropertyMetadata(string.Empty));

      /// <summary>
      /// The Automation Id Base propert.
      /// </summary>
      public static readonly DependencyProperty AutomationIdBaseProperty = DependencyProperty.Register(
          nameof(AutomationIdBase),
          typeof(string),
          typeof(BinauralComboBox),
          new UIPropertyMetadata(string.Empty, AutomationIdBaseChanged));

      /// <summary>
      /// Property for the format of the data being passed in (generic objects, IOptions, etc).
      /// </summary>
      public static readonly DependencyProperty DataFormatProperty = DependencyProperty.Register(
          nameof(DataFormat),
          typeof(BinauralComboBoxDataType),
          typeof(BinauralComboBox),
          new UIPropertyMetadata(BinauralComboBoxDataType.IOptionAdjustmentChoice, DataFormatPropertyChanged));

      /// <summary>
      /// Chosen by SetupDataInterpreterStrategy from DataFormat; every comparison and display
      /// string goes through it, so the items and selections must match the type that DataFormat
      /// names.
      /// </summary>
      private IBinauralComboBoxDataInterpreter dataInterpreter;

      /// <summary>
      /// Initializes a new instance of the BinauralComboBox class.
      /// </summary>
      public BinauralComboBox()
      {
         // The XAML has to be loaded before anything else so the named combo boxes and their
         // bindings exist when later property callbacks fire.
         this.InitializeComponent();

         // Must run in the constructor because DataFormat's callback only fires on a change, and
         // LeftDisplayString, RightDisplayString and Mode would hit a null interpreter if the
         // default format were left without one.
         this.SetupDataInterpreterStrategy();
      }

      /// <summary>
      /// Event that is raised when a change has occurred.
      /// </summary>
      public event PropertyChangedEventHandler PropertyChanged;

      /// <summary>
      /// Gets or sets the current selected side.
      /// </summary>
      public Side CurrentSide
      {
         get
         {
            return (Side)this.GetValue(CurrentSideProperty);
         }

         set
         {
            this.SetValue(CurrentSideProperty, value);
         }
      }

      /// <summary>
      /// Handles the case where the <see cref="CurrentSideProperty"/> has changed.
      /// </summary>
      /// <param name="sender"> Sender of the event. </param>
      /// <param name="e"> Event arguments. </param>
      public static void CurrentSidePropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         ((BinauralComboBox)sender).OnCurrentSideChanged(e);
      }

      /// <summary>
      /// Gets or sets the CrosTransmitterSide which allows us to use the same
      /// Binaural ComboBox control to set the CrosTransmitter Side.
      /// </summary>
      public Side CrosTransmitterSide
      {
         get
         {
            return (Side)this.GetValue(CrosTransmitterSideProperty);
         }

         set
         {
            this.SetValue(CrosTransmitterSideProperty, value);
         }
      }

      /// <summary>
      /// Handles the case where the <see cref="CrosTransmitterSideProperty"/> has changed.
      /// </summary>
      /// <param name="sender"> Sender of the event. </param>
      /// <param name="e"> Event arguments. </param>
      public static void CrosTransmitterSidePropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         ((BinauralComboBox)sender).OnCrosTransmitterSideChanged(e);
      }

      /// <summary>
      /// Gets or sets the allow keyboard input.
      /// </summary>
      public bool AllowKeyboardInput
      {
         get
         {
            return (bool)this.GetValue(AllowKeyboardInputProperty);
         }

         set
         {
            this.SetValue(AllowKeyboardInputProperty, value);
         }
      }

      /// <summary>
      /// Gets or sets the right items source.
      /// </summary>
      public IEnumerable<object> RightItemsSource
      {
         get
         {
            return (IEnumerable<object>)this.GetValue(RightItemsSourceProperty);
         }

         set
         {
            this.SetValue(RightItemsSourceProperty, value);
         }
      }

      /// <summary>
      /// Handles the case where the <see cref="RightItemsSourceProperty"/> has changed.
      /// </summary>
      /// <param name="sender"> Sender of the event. </param>
      /// <param name="e"> Event arguments. </param>
      public static void RightItemsSourcePropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         ((BinauralComboBox)sender).OnRightItemsSourceChanged(e);
      }

      /// <summary>
      /// Gets or sets the left items source.
      /// </summary>
      public IEnumerable<object> LeftItemsSource
      {
         get
         {
            return (IEnumerable<object>)this.GetValue(LeftItemsSourceProperty);
         }

         set
         {
            this.SetValue(LeftItemsSourceProperty, value);
         }
      }

      /// <summary>
      /// Handles the case where the <see cref="LeftItemsSourceProperty"/> has changed.
      /// </summary>
      /// <param name="sender"> Sender of the event. </param>
      /// <param name="e"> Event arguments. </param>
      public static void LeftItemsSourcePropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         ((BinauralComboBox)sender).OnLeftItemsSourceChanged(e);
      }

      /// <summary>
      /// Gets or sets the right selected item.
      /// </summary>
      public object RightSelectedItem
      {
         get
         {
            return this.GetValue(RightSelectedItemProperty);
         }

         set
         {
            this.SetValue(RightSelectedItemProperty, value);
         }
      }

      /// <summary>
      /// Handles the case where the <see cref="RightSelectedItemProperty"/> has changed.
      /// </summary>
      /// <param name="sender"> Sender of the event. </param>
      /// <param name="e"> Event arguments. </param>
      public static void RightSelectedItemPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         ((BinauralComboBox)sender).OnRightSelectedItemChanged(e);
      }

      /// <summary>
      /// Gets or sets the left selected item.
      /// </summary>
      public object LeftSelectedItem
      {
         get
         {
            return this.GetValue(LeftSelectedItemProperty);
         }

         set
         {
            this.SetValue(LeftSelectedItemProperty, value);
         }
      }

      /// <summary>
      /// Handles the case where the <see cref="LeftSelectedItemProperty"/> has changed.
      /// </summary>
      /// <param name="sender"> Sender of the event. </param>
      /// <param name="e"> Event arguments. </param>
      public static void LeftSelectedItemPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         ((BinauralComboBox)sender).OnLeftSelectedItemChanged(e);
      }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is left enabled.
      /// </summary>
      public bool IsLeftEnabled
      {
         get
         {
            return (bool)this.GetValue(IsLeftEnabledProperty);
         }

         set
         {
            this.SetValue(IsLeftEnabledProperty, value);
         }
      }

      /// <summary>
      /// Handles the case where the <see cref="IsLeftEnabledProperty"/> has changed.
      /// </summary>
      /// <param name="sender"> Sender of the event. </param>
      /// <param name="e"> Event arguments. </param>
      public static void IsLeftEnabledPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         ((BinauralComboBox)sender).OnIsLeftEnabledChanged(e);
      }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is right enabled.
      /// </summary>
      public bool IsRightEnabled
      {
         get
         {
            return (bool)this.GetValue(IsRightEnabledProperty);
         }

         set
         {
            this.SetValue(IsRightEnabledProperty, value);
         }
      }

      /// <summary>
      /// Handles the case where the <see cref="IsRightEnabledProperty"/> has changed.
      /// </summary>
      /// <param name="sender"> Sender of the event. </param>
      /// <param name="e"> Event arguments. </param>
      public static void IsRightEnabledPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         ((BinauralComboBox)sender).OnIsRightEnabledChanged(e);
      }

      /// <summary>
      /// Gets or sets the standard tool tip.
      /// </summary>
      public string StandardToolTip
      {
         get
         {
            return (string)this.GetValue(StandardToolTipProperty);
         }

         set
         {
            this.SetValue(StandardToolTipProperty, value);
         }
      }

      /// <summary>
      /// Handles the case where the <see cref="StandardToolTipProperty"/> has changed.
      /// </summary>
      /// <param name="sender"> Sender of the event. </param>
      /// <param name="e"> Event arguments. </param>
      public static void StandardToolTipPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         ((BinauralComboBox)sender).OnStandardToolTipChanged(e);
      }

      /// <summary>
      /// Gets or sets the mixed left tool tip.
      /// </summary>
      public string MixedLeftToolTip
      {
         get
         {
            return (string)this.GetValue(MixedLeftToolTipProperty);
         }

         set
         {
            this.SetValue(MixedLeftToolTipProperty, value);
         }
      }

      /// <summary>
      /// Handles the case where the <see cref="MixedLeftToolTipProperty"/> has changed.
      /// </summary>
      /// <param name="sender"> Sender of the event. </param>
      /// <param name="e"> Event arguments. </param>
      public static void MixedLeftToolTipPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         ((BinauralComboBox)sender).OnMixedLeftToolTipChanged(e);
      }

      /// <summary>
      /// Gets or sets the mixed right tool tip.
      /// </summary>
      public string MixedRightToolTip
      {
         get
         {
            return (string)this.GetValue(MixedRightToolTipProperty);
         }

         set
         {
            this.SetValue(MixedRightToolTipProperty, value);
         }
      }

      /// <summary>
      /// Handles the case where the <see cref="MixedRightToolTipProperty"/> has changed.
      /// </summary>
      /// <param name="sender"> Sender of the event. </param>
      /// <param name="e"> Event arguments. </param>
      public static void MixedRightToolTipPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         ((BinauralComboBox)sender).OnMixedRightToolTipChanged(e);
      }

      /// <summary>
      /// Gets or sets the fallback text property.
      /// </summary>
      /// <value>
      /// The fallback text.
      /// </value>
      public string FallbackText
      {
         get
         {
            return (string)this.GetValue(FallbackTextProperty);
         }

         set
         {
            this.SetValue(FallbackTextProperty, value);
         }
      }

      /// <summary>
      /// Gets or sets the automation id base.
      /// </summary>
      /// <value>
      /// The automation id base.
      /// </value>
      public string AutomationIdBase
      {
         get
         {
            return (string)this.GetValue(AutomationIdBaseProperty);
         }

         set
         {
            this.SetValue(AutomationIdBaseProperty, value);
         }
      }

      /// <summary>
      /// Handles the case where the <see cref="AutomationIdBaseProperty"/> has changed.
      /// </summary>
      /// <param name="sender"> Sender of the event. </param>
      /// <param name="e"> Event arguments. </param>
      public static void AutomationIdBaseChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         ((BinauralComboBox)sender).OnAutomationIdBaseChanged(e);
      }

      /// <summary>
      /// Gets or sets the data format property for the binaural control.
      /// </summary>
      public BinauralComboBoxDataType DataFormat
      {
         get
         {
            return (BinauralComboBoxDataType)this.GetValue(DataFormatProperty);
         }

         set
         {
            this.SetValue(DataFormatProperty, value);
         }
      }

      /// <summary>
      /// Handles the case where the <see cref="DataFormatProperty"/> has changed.
      /// </summary>
      /// <param name="sender"> Sender of the event. </param>
      /// <param name="e"> Event arguments. </param>
      public static void DataFormatPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         ((BinauralComboBox)sender).SetupDataInterpreterStrategy();
      }

      /// <summary>
      /// Gets the left displayed string.
      /// </summary>
      public string LeftDisplayString
      {
         get
         {
            return this.dataInterpreter.GetDisplayString(this.LeftSelectedItem);
         }
      }

      /// <summary>
      /// Gets the right displayed string.
      /// </summary>
      public string RightDisplayString
      {
         get
         {
            return this.dataInterpreter.GetDisplayString(this.RightSelectedItem);
         }
      }

      /// <summary>
      /// Gets the current mode of the display based on the
      /// current selection and taper values.
      /// </summary>
      public BinauralComboBoxMode Mode
      {
         get
         {
            // Standard when the fitting is one-sided, when both selections and both item lists
            // match, or when CrosTransmitterSide is not Right. Otherwise the two sides are shown
            // separately in Mixed mode.
            if (this.CurrentSide.IsSingleSide() || (!this.SelectionsAreDifferent() && !this.TapersAreDifferent()) || this.CrosTransmitterSide != Side.Right)
            {
               return BinauralComboBoxMode.Standard;
            }

            return BinauralComboBoxMode.Mixed;
         }
      }

      /// <summary>
      /// Refreshes the display strings.
      /// </summary>
      public void RefreshDisplayStrings()
      {
         // Both strings are always raised together because either selection or list change can
         // affect what is shown on both sides.
         this.RaisePropertyChanged(() => this.LeftDisplayString);
         this.RaisePropertyChanged(() => this.RightDisplayString);
      }

      /// <summary>
      /// Refreshes the mode of the control display.
      /// </summary>
      public void RefreshMode()
      {
         // The item sources are raised again so bindings re-read them after the mode changes,
         // since Standard and Mixed show different lists.
         this.RaisePropertyChanged(() => this.LeftItemsSource);
         this.RaisePropertyChanged(() => this.RightItemsSource);
         this.RaisePropertyChanged(() => this.Mode);
      }

      private void OnCurrentSideChanged(DependencyPropertyChangedEventArgs e)
      {
         this.RefreshMode();
      }

      private void OnCrosTransmitterSideChanged(DependencyPropertyChangedEventArgs e)
      {
         this.RefreshMode();
      }

      private void OnRightItemsSourceChanged(DependencyPropertyChangedEventArgs e)
      {
         // Raising the selection after a list swap makes bound combo boxes re-match the selected
         // item against the new items.
         this.RaisePropertyChanged(nameof(this.RightSelectedItem));
         this.RefreshMode();
         this.RefreshDisplayStrings();
      }

      private void OnLeftItemsSourceChanged(DependencyPropertyChangedEventArgs e)
      {
         // Same as for the right side: re-match the selection against the new left list.
         this.RaisePropertyChanged(nameof(this.LeftSelectedItem));
         this.RefreshMode();
         this.RefreshDisplayStrings();
      }

      private void OnRightSelectedItemChanged(DependencyPropertyChangedEventArgs e)
      {
         // Display strings are refreshed before the mode so that the strings are already current
         // when the views switch between Standard and Mixed.
         this.RefreshDisplayStrings();
         this.RefreshMode();
      }

      private void OnLeftSelectedItemChanged(DependencyPropertyChangedEventArgs e)
      {
         this.RefreshDisplayStrings();
         this.RefreshMode();
      }

      private void OnIsLeftEnabledChanged(DependencyPropertyChangedEventArgs e)
      {
         // Enabled state takes part in SelectionsAreDifferent, so toggling it can switch the mode.
         this.RefreshMode();
      }

      private void OnIsRightEnabledChanged(DependencyPropertyChangedEventArgs e)
      {
         this.RefreshMode();
      }

      private void OnStandardToolTipChanged(DependencyPropertyChangedEventArgs e)
      {
         this.RaisePropertyChanged(() => this.StandardToolTip);
      }

      private void OnMixedLeftToolTipChanged(DependencyPropertyChangedEventArgs e)
      {
         this.RaisePropertyChanged(() => this.MixedLeftToolTip);
      }

      private void OnMixedRightToolTipChanged(DependencyPropertyChangedEventArgs e)
      {
         this.RaisePropertyChanged(() => this.MixedRightToolTip);
      }

      private void OnAutomationIdBaseChanged(DependencyPropertyChangedEventArgs e)
      {
         this.RaisePropertyChanged(() => this.AutomationIdBase);
      }

      private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         ComboBox comboBox = sender as ComboBox;

         if (comboBox != null)
         {
            // Only applies to IOptionAdjustmentChoice items; string items pass the cast as null
            // and are skipped. Setting IsSelected pushes the pick back onto the choice object
            // itself.
            IOptionAdjustmentChoice selectedChoice = comboBox.SelectedItem as IOptionAdjustmentChoice;

            if (selectedChoice != null && !selectedChoice.IsSelected)
            {
               selectedChoice.IsSelected = true;
            }
         }
      }

      private bool SelectionsAreDifferent()
      {
         // Two empty selections count as equal, which keeps Standard mode when nothing is chosen
         // yet.
         if (this.LeftSelectedItem == null && this.RightSelectedItem == null)
         {
            return false;
         }

         // Exactly one empty side counts as a difference; this also keeps null away from the
         // interpreter casts below.
         if (this.LeftSelectedItem == null || this.RightSelectedItem == null)
         {
            return true;
         }

         // Equal values with different enabled states still count as different, so each side gets
         // its own list.
         return this.dataInterpreter.SelectionsAreDifferent(this.LeftSelectedItem, this.RightSelectedItem) || this.IsLeftEnabled != this.IsRightEnabled;
      }

      private bool TapersAreDifferent()
      {
         // A missing list or a count mismatch counts as different before the interpreter runs; the
         // interpreter loops only over the left count, so equal counts are required first. Both
         // lists are enumerated once more by Count here.
         if (this.LeftItemsSource == null || this.RightItemsSource == null || this.LeftItemsSource.Count() != this.RightItemsSource.Count())
         {
            return true;
         }

         return this.dataInterpreter.TapersAreDifferent(this.LeftItemsSource, this.RightItemsSource);
      }

      private void SetupDataInterpreterStrategy()
      {
         switch (this.DataFormat)
         {
            case BinauralComboBoxDataType.IOptionAdjustmentChoice:
               this.dataInterpreter = new IOptionAdjustmentChoiceInterpreterStrategy();
               break;

            case BinauralComboBoxDataType.String:
               this.dataInterpreter = new StringInterpreterStrategy();
               break;

            default:
               // Any DataFormat without a strategy throws here. When this runs from the
               // constructor, it aborts creating the control.
               throw new System.NotImplementedException("This DataFormat does not have a data interpreter strategy associated with it.");
         }
      }

      /// <summary>
      /// Defines the method to respond to the PreviewKeyDown event.
      /// </summary>
      /// <param name="e"> Event arguments. </param>
      protected override void OnPreviewKeyDown(KeyEventArgs e)
      {
         if (this.AllowKeyboardInput)
         {
            base.OnPreviewKeyDown(e);
         }
         else
         {
            // Marking the preview handled stops the keys reaching the inner combo boxes, so a
            // selection cannot change from the keyboard.
            e.Handled = true;
         }
      }

      /// <summary>
      /// Defines the method to respond to the PreviewKeyUp event.
      /// </summary>
      /// <param name="e"> Event arguments. </param>
      protected override void OnPreviewKeyUp(KeyEventArgs e)
      {
         if (this.AllowKeyboardInput)
         {
            base.OnPreviewKeyUp(e);
         }
         else
         {
            e.Handled = true;
         }
      }

      /// <summary>
      /// Defines the method to respond to the PreviewMouseWheel event.
      /// </summary>
      /// <param name="e"> Event arguments. </param>
      protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
      {
         if (this.AllowKeyboardInput)
         {
            base.OnPreviewMouseWheel(e);
         }
         else
         {
            // The mouse wheel is blocked under the same keyboard flag, because the wheel also
            // changes a combo box selection.
            e.Handled = true;
         }
      }

      /// <summary>
      /// Sets the property.
      /// </summary>
      /// <typeparam name="T"> The value being passed in. </typeparam>
      /// <param name="storage"> The location where the new property will be saved. </param>
      /// <param name="value"> The new property. </param>
      /// <param name="propertyExpression"> Lambda expression to grab the property name. </param>
      /// <returns> Whether or not the property was set. </returns>
      protected bool SetProperty<T>(ref T storage, T value, Expression<System.Func<T>> propertyExpression)
      {
         return this.SetProperty(ref storage, value, this.ExtractPropertyName(propertyExpression));
      }

      /// <summary>
      /// Sets the property.
      /// </summary>
      /// <typeparam name="T"> The value being passed in. </typeparam>
      /// <param name="storage"> The location where the new property will be saved. </param>
      /// <param name="value"> The new property. </param>
      /// <param name="propertyName"> Name of the property. </param>
      /// <returns> Whether or not the property was set. </returns>
      protected bool SetProperty<T>(ref T storage, T value, string propertyName)
      {
         var hasPropertyChanged = false;
         // Object.Equals is used, so for reference types with no override only the same instance
         // counts as unchanged; no event fires then and false is returned.
         if (!Equals(storage, value))
         {
            storage = value;
            this.OnPropertyChanged(propertyName);
            hasPropertyChanged = true;
         }

         return hasPropertyChanged;
      }

      /// <summary>
      /// Called when a property is changed to execute the observers of the change.
      /// </summary>
      /// <param name="propertyName"> Name of the property that has been changed. </param>
      protected virtual void OnPropertyChanged(string propertyName)
      {
         // The handler is copied first, so an unsubscribe between the check and the call cannot
         // leave it null.
         PropertyChangedEventHandler eventHandler = this.PropertyChanged;
         if (eventHandler != null)
         {
            eventHandler(this, new PropertyChangedEventArgs(propertyName));
         }
      }

      /// <summary>
      /// Raises a property changed event for each named property throughout the ViewModel.
      /// </summary>
      /// <param name="propertyNames"> The property name. </param>
      protected void RaisePropertyChanged(params string[] propertyNames)
      {
         foreach (var name in propertyNames)
         {
            this.OnPropertyChanged(name);
         }
      }

      /// <summary>
      /// Determines which property is being changed and then references an overloaded method to call for firing off the property change event.
      /// </summary>
      /// <typeparam name="T"> The value being passed in. </typeparam>
      /// <param name="propertyExpresssion"> Lambda expression for the property being changed. </param>
      protected void RaisePropertyChanged<T>(Expression<System.Func<T>> propertyExpresssion)
      {
         var propertyName = this.ExtractPropertyName(propertyExpresssion);
         this.RaisePropertyChanged(propertyName);
      }

      /// <summary>
      /// Grab the name of the property that is generating this event.
      /// </summary>
      /// <typeparam name="T"> The value being passed in. </typeparam>
      /// <param name="propertyExpresssion"> Lambda expression for the property being changed. </param>
      /// <returns> The name of the property. </returns>
      /// <exception cref="System.ArgumentNullException"> Property Expression is null. </exception>
      /// <exception cref="System.ArgumentException"> Property Expression does not return MemberExpression. </exception>
      /// <exception cref="System.ArgumentException"> MemberExpression does not access a property. </exception>
      /// <exception cref="System.ArgumentException">The referenced property does not have a Get method. </exception>
      /// <exception cref="System.ArgumentException">The referenced property is a static property. </exception>
      protected string ExtractPropertyName<T>(Expression<System.Func<T>> propertyExpresssion)
      {
         if (propertyExpresssion == null)
         {
            throw new System.ArgumentNullException("propertyExpression");
         }

         // Only a plain member access such as () => this.Mode is accepted; a conversion or method
         // call in the lambda throws.
         var memberExpression = propertyExpresssion.Body as MemberExpression;
         if (memberExpression == null)
         {
            throw new System.ArgumentException("The expression is not a member access expression.", "propertyExpression");
         }

         var property = memberExpression.Member as System.Reflection.PropertyInfo;
         if (property == null)
         {
            throw new System.ArgumentException("The member access expression does not access a property.", "propertyExpression");
         }

         var getMethod = property.GetGetMethod(true);
         if (getMethod == null)
         {
            // this shouldn't happen - the expression would reference the property once it's
            // define the property so there would have to have been a get block.
            throw new System.ArgumentException("The referenced property does not have a get method.", "propertyExpression");
         }

         if (getMethod.IsStatic)
         {
            throw new System.ArgumentException("The referenced property is a static property.", "propertyExpression");
         }

         // Only the name is taken, for example "Mode" from () => this.Mode; the expression is
         // never compiled or run.
         return memberExpression.Member.Name;
      }
   }
}
