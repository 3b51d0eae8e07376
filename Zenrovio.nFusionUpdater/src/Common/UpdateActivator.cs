/*
 * Runs one update's file as a separate process, or attaches to a process started earlier, and
 * raises ActivationComplete when that process exits or when no wait is needed. The update and
 * process fields are shared by all methods and are never cleared, so once either is set, further
 * calls to ActivateUpdate or AttachToActivationInProgress throw. On a zero exit code the update's
 * state advances one step and its error is cleared. Otherwise the error becomes ExitCodeError and
 * the state stays as it was.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.Common
{
   /// <summary>
   /// Summary description for UpdateActivator.
   /// </summary>
   public class UpdateActivator
   {
      private Process process;
      private Update update; // temporarily hold the update we're installing

      /// <summary>
      /// Executes the update file.  Events are raised on completion.
      /// </summary>
      /// <param name="updateToInstall">The update to be installed.</param>
      /// <param name="fileName">The local path of the update file.</param>
      public void ActivateUpdate(Update updateToInstall, string fileName)
      {
         if (process != null || update != null)
         {
            throw new InvalidOperationException("This UpdateActivator object is already activating an update.");
         }

         ErrorLog.DebugTrace("Activating update at " + fileName);

         // Assigned before starting, so both the failure path and the completion event carry this
         // update.
         update = updateToInstall;
         try
         {
            // no args needed.
            process = Process.Start(fileName);
         }
         catch (Win32Exception e)
         {
            // A file that cannot be started is reported as ExitCodeError, and completion is raised
            // at once with process still null.
            ErrorLog.LogException(e, "UpdateActivator installing update");
            
            update.InstallationError = InstallationError.ExitCodeError;
            OnActivationComplete();
            return;
         }
         RegisterForProcessNotifications();
         // Stored on the update so AttachToActivationInProgress can later find the running process
         // by this id.
         update.ActivationProcessId = process.Id;
      }

      /// <summary>
      /// Returns true only if a process with the saved id is found. An id of 0 returns false
      /// without raising any event, while a process that no longer exists raises ActivationComplete
      /// and returns false; update stays set in both cases.
      /// </summary>
      public bool AttachToActivationInProgress(Update updateToInstall, string fileName)
      {
         bool retVal = false;

         if (process != null || update != null)
         {
            throw new InvalidOperationException("This UpdateActivator object is already activating an update.");
         }
         update = updateToInstall;

         if (updateToInstall.ActivationProcessId != 0)
         {
            try
            {
               // GetProcessById throws ArgumentException when no process with that id is running.
               process = Process.GetProcessById(updateToInstall.ActivationProcessId);
               retVal = true;

               RegisterForProcessNotifications();
            }
            catch (ArgumentException e)
            {
               ErrorLog.LogException(e, "UpdateActivator getting process by Id");

               // The process must have ended.  Raise the event, which will determine the situation.
               OnActivationComplete();
            }
         }
         return retVal;
      }
      

      private void RegisterForProcessNotifications()
      {
         try
         {
            // An update already Extracted needs no wait, so completion fires immediately instead
            // of subscribing to Exited.
            if (update.State == UpdateState.Extracted)
            {
               OnActivationComplete();
            }
            else
            {
               process.EnableRaisingEvents = true;
               process.Exited += new EventHandler(process_Exited);
            }
         }
         catch (Win32Exception) { }
      }

      /// <summary>
      /// Process raises Exited on a thread-pool thread unless SynchronizingObject is set, so
      /// ActivationComplete handlers may run off the UI thread.
      /// </summary>
      private void process_Exited(object sender, EventArgs e)
      {
         // move the state up...
         if (((Process)sender).ExitCode != 0)
         {
            update.InstallationError = InstallationError.ExitCodeError;
         }
         else
         {
            // A successful run moves Downloaded to Extracted and any other state to Installed; for
            // example, Extracted becomes Installed.
            update.State = update.State == UpdateState.Downloaded
               ? UpdateState.Extracted
               : UpdateState.Installed;
            update.InstallationError = InstallationError.None;
         }
            
         OnActivationComplete();
      }


      public event EventHandler<UpdateActivationEventArgs> ActivationComplete;
      protected void OnActivationComplete()
      {
         // With no subscribers the completion is dropped. Subscribe before calling ActivateUpdate,
         // because a start failure or an Extracted update raises the event before that call
         // returns.
         if (this.ActivationComplete != null)
         {
            ActivationComplete(this, new UpdateActivationEventArgs(update));
         }
      }
   }





   public class UpdateActivationEventArgs : EventArgs
   {
      private Update update;
      public UpdateActivationEventArgs(Update update)
      {
         this.Update = update;
      }

      public Update Update
      {
         get
         {
            return update;
         }
         set
         {
            update = value;
         }
      }
   }
}
