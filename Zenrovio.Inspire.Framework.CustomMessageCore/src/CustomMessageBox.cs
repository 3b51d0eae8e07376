using System;
using System.Windows.Forms;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.Framework.CustomMessageCore {
   /// <summary>
   /// This class has the essential functionality of a MessageBox object but allows for customization of 
   /// its appearance and buttons
   /// </summary>
   public class CustomMessageBox {
      /// <summary>
      /// The MessageBox's display form
      /// </summary>
      private CustomMessageBoxForm _customMessageBoxForm;

      /// <summary>
      /// Indicates whether or not user response is based upon a prior response
      /// saved for use in the future
      /// </summary>
      private bool _useSavedResponse = false;

      /// <summary>
      /// Stores an explicitly specified name for this CustomMessageBox
      /// </summary>
      private string _name;

      /// <summary>
      /// Shared by every instance; Show() falls back to it when no owner is given, and it stays
      /// null until MasterOwner is set.
      /// </summary>
      private static IWin32Window _masterOwner;

      public CustomMessageBox(string text) : this(text, string.Empty) {
      }

      public CustomMessageBox(string text, string caption) {
         // The form is created first because every property setter below writes straight into it.
         _customMessageBoxForm = new CustomMessageBoxForm();

         Text = text;
         Caption = caption;
      }

      /// <summary>
      /// clearButtons only matters if buttons were already added; a new instance starts with
      /// whatever buttons the form has on creation.
      /// </summary>
      public CustomMessageBox(string text,
                               string caption,
                               MessageBoxButtons buttons,
                               bool  clearButtons = false) : this(text, caption) {
         AddButtons(buttons, clearButtons);
      }

      public CustomMessageBox(string text,
                               string caption,
                               CustomMessageBoxButton[] buttons) : this(text, caption) {
         AddButtons(buttons);
      }

      public CustomMessageBox(string text,
                              string caption,
                              MessageBoxButtons buttons,
                              CustomMessageBoxIcon icon) : this(text, caption, buttons, false) {
         Icon = icon;
      }

      public CustomMessageBox(string text,
                              string caption,
                              CustomMessageBoxButton[] buttons,
                              CustomMessageBoxIcon icon) : this(text, caption, buttons) {
         Icon = icon;
      }

      /// <summary>
      /// Private and only called from Show when Name is null, so unnamed boxes are good for one
      /// display.
      /// </summary>
      private void Dispose() {
         if (_customMessageBoxForm != null) {
            _customMessageBoxForm.Dispose();
         }
      }

      /// <summary>
      /// Gets or sets this custom message box's unique name. When a name is set, the form is kept
      /// after being shown instead of being disposed.
      /// </summary>
      internal string Name {
         get { return _name; }
         set { _name = value; }
      }

      /// <summary>
      ///  Gets or sets the MessageBox caption
      /// </summary>
      public string Caption {
         set {
            _customMessageBoxForm.Caption = value;
         }
      }

      /// <summary>
      ///  Gets or sets the message to display.
      /// </summary>
      public string Text {
         set {
            _customMessageBoxForm.Message = value;
         }
      }

      /// <summary>
      ///  Gets or sets custom icon to display. If you set this, it overrides the Icon property.
      /// </summary>
      public System.Drawing.Icon CustomIcon {
         set { _customMessageBoxForm.CustomIcon = value; }
      }

      /// <summary>
      ///  Sets the Custom Image property to an image of type Image.
      /// </summary>
      public System.Drawing.Image CustomImage {
         set { _customMessageBoxForm.CustomImage = value; }
      }

      /// <summary>
      ///   Gets or sets the icon to display.
      /// </summary>
      public CustomMessageBoxIcon Icon {
         set {
            // Converts by member name, so each CustomMessageBoxIcon value must have a
            // MessageBoxIcon member of the same name or Enum.Parse throws ArgumentException.
            _customMessageBoxForm.StandardIcon = (MessageBoxIcon)Enum.Parse(typeof(MessageBoxIcon), value.ToString());
         }
      }

      /// <summary>
      ///  Gets or sets the font to display.
      /// </summary>
      public System.Drawing.Font Font {
         set {
            _customMessageBoxForm.Font = value;
         }
      }

      /// <summary>
      ///    Gets or sets a value indicating whether user response stores a new configuration.
      /// </summary>
      public bool AllowSaveResponse {
         get {
            return _customMessageBoxForm.AllowSaveResponse;
         }
         set {
            _customMessageBoxForm.AllowSaveResponse = value;
         }
      }

      /// <summary>
      ///    Gets or sets the text to be displayed with the save response check box.
      /// </summary>
      public string SaveResponseText {
         set { _customMessageBoxForm.SaveResponseText = value; }
      }

      /// <summary>
      ///    Gets or sets a value indicating whether the save response check box is checked (in case it is 
      ///    visible) or whether the user response should be stored.
      /// </summary>
      /// <returns>
      ///    true to the save response check box is checked (in case it is  visible); otherwise,
      ///    false. The default is false.
      /// </returns>
      public bool IsSaveResponseChecked {
         get { return _customMessageBoxForm.SaveResponse; }
         set { _customMessageBoxForm.SaveResponse = value; }
      }

      /// <summary>
      /// Gets or sets whether previously saved user responses (configurations) are restored and returned.
      /// </summary>
      public bool UseSavedResponse {
         get {
            return _useSavedResponse;
         }
         set {
            _useSavedResponse = value;
         }
      }

      /// <summary>
      ///   Gets or sets a value indicating whether a second text box requesting user response is displayed.
      /// </summary>
      public bool RequestDetailedResponse {
         get {
            return _customMessageBoxForm.RequestDetailedResponse;
         }
         set {
            _customMessageBoxForm.RequestDetailedResponse = value;
         }
      }

      /// <summary>
      ///    Gets or sets the text that prompts for a detailed response in case that text box is displayed.
      /// </summary>
      public string DetailedResponsePrompt {
         set {
            _customMessageBoxForm.DetailedResponsePrompt = value;
         }
      }

      /// <summary>
      ///    Gets the user's detail response text.
      /// </summary>
      public string DetailedResponse {
         get {
            return _customMessageBoxForm.DetailedResponse;
         }
      }

      /// <summary>
      ///    Gets or sets the default text for the detailed response text box.
      /// </summary>
      public string DefaultDetailedResponse {
         set {
            _customMessageBoxForm.DefaultDetailedResponse = value;
         }
      }

      /// <summary>
      ///    Gets or sets the maximum allowable length for the detailed response.
      /// </summary>
      public int DetailedResponseMaxLength {
         set {
            _customMessageBoxForm.DetailedResponseMaxLength = value;
         }
      }

      /// <summary>
      ///   Gets or sets a value indicating whether the alert sound is played when the message box if first shown to the user.
      /// </summary>
      public bool PlayAlertSound {
         get {
            return _customMessageBoxForm.PlayAlertSound;
         }
         set {
            _customMessageBoxForm.PlayAlertSound = value;
         }
      }

      /// <summary>
      /// Gets or sets a timeout in milliseconds, after which the dialog will vanish with the result specified by the TimeoutResult property
      /// </summary>
      public int Timeout {
         get {
            return _customMessageBoxForm.Timeout;
         }
         set {
            _customMessageBoxForm.Timeout = value;
         }
      }

      /// <summary>
      /// Gets or sets the result that will be used when the message box closes automatically after the Timeout amount of time has elapsed
      /// </summary>
      public TimeoutResult TimeoutResult {
         get {
            return _customMessageBoxForm.TimeoutResult;
         }
         set {
            _customMessageBoxForm.TimeoutResult = value;
         }
      }

      /// <summary>
      /// Define a global owner to use when one is not specificed in a call to 
      /// Show, so that the call to show only needs to specify buttons and other
      /// options.
      /// </summary>
      public static IWin32Window MasterOwner {
         set {
            _masterOwner = value;
         }
      }

      /// <summary>
      /// Gets or sets a value that indicates whether the display of buttons should be suppressed.
      /// </summary>
      public bool Buttonless {
         set {
            _customMessageBoxForm.Buttonless = value;
         }
      }

      /// <summary>
      /// Gets or sets whether or not to display the window title bar (which includes the close box)
      /// </summary>
      public bool ControlBox {
         set {
            _customMessageBoxForm.ControlBox = value;
         }
      }

      /// <summary>
      /// Displays a modal Custom Message Box with maximum quasi-modality, using the default global master owner (or no owner
      /// if none has been defined).
      /// </summary>
      /// <returns>result code</returns>
      public string Show() {
         if (_masterOwner != null) {
            return Show(_masterOwner);
         } else {
            // The cast picks Show(IWin32Window); a bare null would make the call ambiguous at
            // compile time.
            return Show((IWin32Window)null); // overload resolution...
         }
      }

      /// <summary>
      /// Lets a handler take over displaying the message box form instead of showing it as a dialog.
      /// </summary>
      public static event EventHandler OverrideShowDialog;

      /// <summary>
      /// Displays a modal Custom Message Box with a specific parent window, unless a handler
      /// of OverrideShowDialog takes over displaying it.
      /// </summary>
      /// <param name="owner"></param>
      /// <returns>result code</returns>
      public string Show(IWin32Window owner) {
         // Any subscriber replaces the built-in ShowDialog call, so the handler must display the
         // form and wait for it to finish. The code below reads Result and may dispose the form as
         // soon as the handler returns.
         if(OverrideShowDialog != null) {
            // The static event is raised with this CustomMessageBox as sender, not the form, so
            // handlers get the form through the event args.
            OverrideShowDialog(this, new CustomMessageBoxOverrideShowEventArgs(_customMessageBoxForm,
                                                                               owner));
         } else {
            // With no owner, ShowDialog uses the active window as the parent.
            if (owner == null) {
               _customMessageBoxForm.ShowDialog();
            } else {
               _customMessageBoxForm.ShowDialog(owner);
            }
         }

         // A named box keeps its form so it can be shown again. An unnamed one has its form
         // disposed here, after which only Result can still be read.
         if (Name != null) {
            // get user forms's response
            if (_customMessageBoxForm.AllowSaveResponse && _customMessageBoxForm.SaveResponse) {
               Console.WriteLine("We would save the response here.");
            } else {
               Console.WriteLine("We would reset the response here.");
            }
         } else {
            Dispose();
         }

         // Read after a possible Dispose; this works only if the form's Result getter does not
         // touch disposed controls.
         return _customMessageBoxForm.Result;
      }

      /// <summary>
      /// Displays a Custom Message Box modelessly and refreshes it.
      /// </summary>
      public void ShowModeless() {
         // Show returns at once, so the form is not disposed here and the caller must close it
         // with Close or ForceClose.
         _customMessageBoxForm.Show();
         // Repaints straight away so the box appears even if the calling thread keeps busy and
         // pumps no messages.
         Refresh();
      }

      /// <summary>
      ///  Forces the custom message box to refresh its display.
      /// </summary>
      /// <remarks>It's sometimes necessary to use this method if, after calling ShowModeless,
      ///  the message box isn't displayed fast enough to update.</remarks>
      public void Refresh() {
         _customMessageBoxForm.Refresh();
      }

      /// <summary>
      /// Closes the message box
      /// </summary>
      public void Close() {
         _customMessageBoxForm.Close();
      }

      /// <summary>
      /// Forces the message box to close
      /// </summary>
      public void ForceClose() {
         _customMessageBoxForm.ForceClose();
      }

      /// <summary>
      /// Adds a button to the custom message box
      /// </summary>
      /// <param name="button"></param>
      /// <remarks>Usually called before displaying the message box</remarks>
      public void AddButton(CustomMessageBoxButton button) {
         if (button == null) {
            throw new ArgumentNullException("button", "A null button cannot be added");
         }
         // Buttons appear in the order they are added.
         _customMessageBoxForm.Buttons.Add(button);
         // When several buttons are marked as cancel, the last one added wins, and existing ones
         // are not unmarked.
         if (button.IsCancelButton) {
            _customMessageBoxForm.CustomCancelButton = button;
         }
      }

      /// <summary>
      /// Adds a specifically named button to the Custom Message Box
      /// </summary>
      /// <param name="standardButtonType"></param>
      public void AddButton(CustomMessageBoxStandardButtonType standardButtonType) {
         CustomMessageBoxStandardButton button = new CustomMessageBoxStandardButton(standardButtonType);
         AddButton(button);
      }

      /// <summary>
      /// Adds one or more buttons, all of the named types, to the Custom Message Box
      /// </summary>
      /// <param name="buttons"></param>
      public void AddButtons(MessageBoxButtons buttons) {
         AddButtons(buttons, false);
      }

      /// <summary>
      /// Adds the standard buttons of the given set to the custom message box
      /// </summary>
      /// <param name="buttons"></param>
      /// <param name="removeExistingButtons">if true, all existing buttons are removed first;
      /// if false, the new buttons are added after the existing ones</param>
      public void AddButtons(MessageBoxButtons buttons, bool removeExistingButtons) {
         // Clearing the list does not reset CustomCancelButton, so a cancel button from the
         // earlier set can stay assigned.
         if (removeExistingButtons) {
            _customMessageBoxForm.Buttons.Clear();
         }
         // Any MessageBoxButtons value not listed here adds no buttons and raises no error.
         switch (buttons) {
            case MessageBoxButtons.OK:
               AddButton(CustomMessageBoxStandardButtonType.Ok);
               break;
            case MessageBoxButtons.AbortRetryIgnore:
               AddButton(CustomMessageBoxStandardButtonType.Abort);
               AddButton(CustomMessageBoxStandardButtonType.Retry);
               AddButton(CustomMessageBoxStandardButtonType.Ignore);
               break;
            case MessageBoxButtons.OKCancel:
               AddButton(CustomMessageBoxStandardButtonType.Ok);
               AddButton(CustomMessageBoxStandardButtonType.Cancel);
               break;
            case MessageBoxButtons.RetryCancel:
               AddButton(CustomMessageBoxStandardButtonType.Retry);
               AddButton(CustomMessageBoxStandardButtonType.Cancel);
               break;
            case MessageBoxButtons.YesNo:
               AddButton(CustomMessageBoxStandardButtonType.Yes);
               AddButton(CustomMessageBoxStandardButtonType.No);
               break;
            case MessageBoxButtons.YesNoCancel:
               AddButton(CustomMessageBoxStandardButtonType.Yes);
               AddButton(CustomMessageBoxStandardButtonType.No);
               AddButton(CustomMessageBoxStandardButtonType.Cancel);
               break;
         }
      }

      /// <summary>
      /// Adds custom buttons (CustomMessageBoxButton objects) to the Custom Message Box.
      /// </summary>
      /// <param name="customButtons">Buttons to add</param>
      public void AddButtons(CustomMessageBoxButton[] customButtons) {
         // A null array throws NullReferenceException. A null element stops the loop with
         // ArgumentNullException, and buttons added before it are kept.
         foreach (CustomMessageBoxButton button in customButtons) {
            AddButton(button);
         }
      }

   }


}
