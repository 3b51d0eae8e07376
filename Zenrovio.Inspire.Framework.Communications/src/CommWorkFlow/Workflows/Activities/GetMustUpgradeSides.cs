/*
 * Asks the host, through the firmware-upgrade notifier extension, to show or refresh the
 * firmware-upgrade-required prompt for the fitting side. It then idles the workflow on a named
 * bookmark until the host resumes it. On the display path, the resume value carries the dialog
 * result, the chosen side and a side-removed flag. The chosen side becomes the activity result,
 * and the dialog result decides whether the workflow continues or is cancelled with a target view.
 * On the update path the bookmark has no callback, so resuming it only lets the workflow continue.
 */
#region

using System;
using System.Activities;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

#endregion

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
   public sealed class GetMustUpgradeSides : NativeActivity<Side>
   {
      public InArgument<Side> FittingSide { get; set; }
      public InArgument<string> BookmarkName { get; set; }
      public InArgument<GenericPair<IStartFittingAid>> StartFittingAids { get; set; }
      public InArgument<bool> AddingNewInstrument { get; set; }
      public InArgument<bool> Updating { get; set; }
      public InOutArgument<NavigateViewType> ViewType { get; set; }
      public OutArgument<bool> SideRemoved { get; set; }

      protected override void Execute(NativeActivityContext context)
      {
         var extension = context.GetExtension<IDisplayFirmwareUpgradeRequiredNotifier>();
         if (extension == null)
         {
            // Without the notifier no prompt is shown and nothing would resume the bookmark, so
            // the activity faults straight away.
            throw new WorkflowExtensionNotExistsException("IDisplayFirmwareUpgradeRequiredNotifier",
                                                           "StartFittingWorkflow");
         }

         if (Updating.Get(context))
         {
            extension.UpdateFirmwareUpgradeRequired(BookmarkName.Get(context), FittingSide.Get(context),
                                                    StartFittingAids.Get(context), AddingNewInstrument.Get(context));

            // With no callback, Result, SideRemoved and ViewType are not written on this path when
            // the bookmark is resumed.
            context.CreateBookmark(BookmarkName.Get(context));
         }
         else
         {
            extension.DisplayFirmwareUpgradeRequired(BookmarkName.Get(context), FittingSide.Get(context),
                                                     StartFittingAids.Get(context), AddingNewInstrument.Get(context));

            context.CreateBookmark(BookmarkName.Get(context), Resumed);
         }
      }

      private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
      {
         // The resume value must be a Tuple<DialogResult, Side, bool>; any other type throws
         // InvalidCastException.
         var bodyOutputs = (Tuple<DialogResult, Side, bool>)value;
         var dialogResult = bodyOutputs.Item1;
         var newSide = bodyOutputs.Item2;
         var sideRemoved = bodyOutputs.Item3;

         // Result and SideRemoved are written before the switch, so they hold the dialog's values
         // even when the workflow is then cancelled.
         Result.Set(context, newSide);
         SideRemoved.Set(context, sideRemoved);

         switch (dialogResult)
         {
            // No cancels only when the chosen side is Binaural: ViewType becomes Selection when
            // adding a new instrument and Fitting otherwise. For a single side, No breaks out and
            // the fitting continues.
            case DialogResult.No:
            {
               if (newSide == Side.Binaural)
               {
                  ViewType.Set(context,
                               AddingNewInstrument.Get(context) ? NavigateViewType.Selection : NavigateViewType.Fitting);
                  throw new WorkflowCancelException();
               }
               break;
            }
            case DialogResult.Ignore:
            {
               //  no upgrade
               break;
            }
            // Any other result, such as Yes, sends the user to the firmware upgrade view and
            // cancels the workflow.
            default:
            {
               ViewType.Set(context, NavigateViewType.FirmwareUpgrade);
               throw new WorkflowCancelException();
            }
         }
      }

      private void ResumedAfterBLEMessage(NativeActivityContext context, Bookmark bookmark, object value)
      {
         ViewType.Set(context, NavigateViewType.Cancel);
         throw new WorkflowCancelException();
      }

      /// <summary>
      /// Must be true because Execute creates a bookmark, which idles the workflow.
      /// </summary>
      protected override bool CanInduceIdle
      {
         get { return true; }
      }
   }
}
