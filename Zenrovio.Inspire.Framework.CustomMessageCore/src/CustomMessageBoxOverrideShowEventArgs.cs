/*
 * Carries the message box form and its owner to an OverrideShowDialog handler, which displays the
 * form in place of ShowDialog; Show reads the form's result as soon as the handler returns.
 */
using System;

namespace Zenrovio.Inspire.Framework.CustomMessageCore {
   public class CustomMessageBoxOverrideShowEventArgs : EventArgs{
      private System.Windows.Forms.Form _form = null;
      private System.Windows.Forms.IWin32Window _owner = null;

      public CustomMessageBoxOverrideShowEventArgs( System.Windows.Forms.Form form, System.Windows.Forms.IWin32Window owner) {
         _form = form;
         _owner = owner;
      }

      public System.Windows.Forms.Form Form {
         get {
            return _form;
         }
      }

      /// <summary>
      /// Null when Show was given no owner and no master owner had been set.
      /// </summary>
      public System.Windows.Forms.IWin32Window Owner {
         get {
            return _owner;
         }
      }
   }
}
