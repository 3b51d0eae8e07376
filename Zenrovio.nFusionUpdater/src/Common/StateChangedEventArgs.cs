/*
 * Event arguments for a change of UpdaterState, carrying the new state, whether to show a
 * notification, and an untyped payload whose meaning depends on the state.
 */
using System;

namespace Zenrovio.nFusionUpdater.Common
{
   [Serializable()]
   public class StateChangedEventArgs : EventArgs
   {
      private UpdaterState newState;
      private bool displayNotification;
      private object stateData;

      /// <summary>
      /// Leaves every field at its default, so a serializer or a caller can build the object first
      /// and set the properties afterward.
      /// </summary>
      public StateChangedEventArgs() {}
      
      public StateChangedEventArgs(UpdaterState newState, bool displayNotification, object stateData)
      {
         NewState = newState;
         DisplayNotification = displayNotification;
         StateData = stateData;
      }

      public UpdaterState NewState
      {
         get
         {
            return newState;
         }
         set
         {
            newState = value;
         }
      }
      

      public bool DisplayNotification
      {
         get
         {
            return displayNotification;
         }
         set
         {
            displayNotification = value;
         }
      }


      public object StateData
      {
         get
         {
            return stateData;
         }
         set
         {
            stateData = value;
         }
      }
   }
}
