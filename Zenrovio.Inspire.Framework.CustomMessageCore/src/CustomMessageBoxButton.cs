namespace Zenrovio.Inspire.Framework.CustomMessageCore {

   /// <summary>
   /// A base class definition for custom buttons to be added to a custom message box
   /// </summary>
   public class CustomMessageBoxButton {

      /// <summary>
      /// uses for storing properties
      /// </summary>
      protected bool _isCancelButton;
      /// <summary>
      /// Fields are protected so derived button types can seed them in their own constructors.
      /// </summary>
      protected bool _isDefaultButton;
      /// <summary>
      /// Empty by default so Text, Value and HelpText are never null for the parameterless
      /// constructor; the two-argument constructor can still store null.
      /// </summary>
      protected string _text = string.Empty;
      protected string _value = string.Empty;
      protected string _helpText = string.Empty;

      public CustomMessageBoxButton() {
      }

      /// <summary>
      /// Create a button with a potentially different result value when clicked
      /// </summary>
      /// <param name="text"></param>
      /// <param name="value"></param>
      public CustomMessageBoxButton(string text, string value) {
         // Text is what the user sees, and Value is the result string the box returns when this
         // button is clicked, so the two can differ (for example Text "Save all", Value "save").
         _text = text;
         _value = value;
      }

      /// <summary>
      /// Gets or sets the button text
      /// </summary>
      public virtual string Text {
         get {
            return _text;
         }
         set {
            _text = value;
         }
      }

      /// <summary>
      /// Gets or sets the button result
      /// </summary>
      public virtual string Value {
         get {
            return _value;
         }
         set {
            _value = value;
         }
      }


      /// <summary>
      /// Gets or sets the button's tool tip
      /// </summary>
      public virtual string HelpText {
         get {
            return _helpText;
         }
         set {
            _helpText = value;
         }
      }

      /// <summary>
      /// Gets or sets whether this button is the cancel button
      /// </summary>
      public virtual bool IsCancelButton {
         // Checked only when the button is added through CustomMessageBox.AddButton, so setting it
         // afterwards does not make the button the form's cancel button.
         get {
            return _isCancelButton;
         }
         set {
            _isCancelButton = value;
         }
      }

      /// <summary>
      /// Gets or sets whether this button is the default button
      /// </summary>
      public virtual bool IsDefaultButton {
         get {
            return _isDefaultButton;
         }
         set {
            _isDefaultButton = value;
         }
      }
   }
}
