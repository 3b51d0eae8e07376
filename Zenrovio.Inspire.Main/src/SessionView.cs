/*
 * Shows the session stage's user feedback as modal message boxes, building every message and title
 * from translated string keys. The alert methods only inform the user.
 * PromptToAddCurrentSelectionToOrder is the one method that returns a user decision, and it
 * signals a cancelled answer by throwing CancelException rather than through its return value.
 */
using InspireStringEnums;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.CustomMessageCore;

namespace Zenrovio.Inspire.Main
{
   public class SessionView : AbstractView<SessionModel, SessionControllerBase, SessionViewType>, ISessionView
   {
      /// <summary>
      /// The view is always built as the Standard session view type, which is also the only type
      /// IsViewType accepts.
      /// </summary>
      public SessionView(SessionControllerBase controller) : base(controller, SessionViewType.Standard)
      {
      }

      public void AlertToErrorWithInitialItem()
      {
         SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.ErrorWithInitalSessionItem), UITranslator.GetString(InspireStringKeys.ErrorTitle));
      }

      /// <summary>
      /// At most one box is shown: both sides invalid takes precedence over a single-side message,
      /// and when both sides are valid nothing is shown.
      /// </summary>
      public void AlertToInvalidSelections(bool leftValid, bool rightValid)
      {
          if (!leftValid && !rightValid)
          {
              SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.NoValidSelections), UITranslator.GetString(InspireStringKeys.PleaseReviewTitle), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
          }
          else if (!leftValid)
          {
              SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.NoValidLeftSelection), UITranslator.GetString(InspireStringKeys.PleaseReviewTitle), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
          }
          else if (!rightValid)
          {
              SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.NoValidRightSelection), UITranslator.GetString(InspireStringKeys.PleaseReviewTitle), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
          }
      }

      /// <summary>
      /// Same precedence as AlertToInvalidSelections, but these messages tell the user the fitting
      /// will still go ahead.
      /// </summary>
      public void AlertToInvalidSelectionsButWillProceed(bool leftValid, bool rightValid)
      {
          if (!leftValid && !rightValid)
          {
              SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.NoValidSelectionsButWillStillFit), UITranslator.GetString(InspireStringKeys.PleaseReviewTitle), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
          }
          else if (!leftValid)
          {
              SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.NoValidLeftSelectionButWillStillFit), UITranslator.GetString(InspireStringKeys.PleaseReviewTitle), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
          }
          else if (!rightValid)
          {
              SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.NoValidRightSelectionButWillStillFit), UITranslator.GetString(InspireStringKeys.PleaseReviewTitle), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
          }
      }

      public bool PromptToAddCurrentSelectionToOrder()
      {
         var answer = new Dialogs.AddToOrderDialog().ShowDialog();
         // Pending Windows Forms messages are processed after the modal dialog closes and before
         // its answer is acted on.
         System.Windows.Forms.Application.DoEvents();

         switch (answer)
         {
            case System.Windows.Forms.DialogResult.Yes: return true;
            case System.Windows.Forms.DialogResult.No: return false;
            // Any result other than Yes or No, for example Cancel, throws CancelException instead
            // of returning, so callers must catch it to abort the flow.
            default: throw new CancelException();
         }
      }

      public void AlertToCannotStartFittingWithoutSelection()
      {
         // The two translated strings are joined with CRLF so they appear as two lines in a single
         // box.
         SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.CannotStartFittingWithoutProduct) + "\r\n" + UITranslator.GetString(InspireStringKeys.FittingRequiresAProduct), UITranslator.GetString(InspireStringKeys.ErrorTitle));
      }

      public override bool IsViewType(object type)
      {
         return type is SessionViewType && ((SessionViewType)type == SessionViewType.Standard);
      }
   }
}
