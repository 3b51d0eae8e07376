using System;
using System.Linq;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Coordinates the programmers used for communication with the instruments.
    /// </summary>
    public interface ICommunicationsController
    {
        /// <summary>
        /// event to notify world that the session controller navigates to fitting
        /// </summary>
        event Action OnSessionControllerNavigatesToFitting;

        /// <summary>
        /// When a session is connected and the programmer used to connect is a different type, than the one used to 
        /// control the aid, we do the following before reconnecting:
        /// - We check on the order of connection to ensure that after we reconnect to the programmer, we will reconnect to the aid in the correct order (based on the
        /// display order in the programmer status window within the title menu).
        /// - We re-retrieve the session with the communications controller now set up with the required programmer type
        /// - We check to ensure some of the data retrieved from the session and used to build our session instruments in the session controller is up to date,
        /// - and update it as appropriate.
        /// </summary>
        void ReloadRetrievedSessionForSessionConnect();

        /// <summary>
        /// During a valid session whether "connect to existing work" or "live session," it is possible for a hip micro communicator and an nhs3/nhs4 communicator
        /// to be associated with the 2 side's communications agent (even though each side is always linked to only 1 hipro programmer). We need to check this condition
        /// and return true/false appropriately for use in providing appropriate user messages.
        /// </summary>
        bool BoundProgrammerMismatchDuringLiveSession();

        /// <summary>
        /// Update our programmer collection right before we attempt to read a set of instruments to ensure we don't leave the
        /// screen with an empty programmer list
        /// </summary>
        void UpdateManagerCollection();

        /// <summary>
        /// When a session is connected and the programmer used to connect is a different type, than the one used to 
        /// control the aid, we restart the programmer collection and connect only the necessary programmer based on the
        /// instrument at the requested side
        /// </summary>
        void ReconnectSingleProgrammer(string handle);

        /// <summary>
        /// To optimize the amount of time to read an aid at start new and connect to existing, we initialize and start a single
        /// communication programmer for the entire process as opposed to maintaining the entire programmer collection
        /// </summary>
        void StartSingleProgrammer(string handle);

        /// <summary>
        /// After a start new or connect to existing workflow, we need to clean up all no fitting programmers
        /// </summary>
        void CleanupAllNonFittingProgrammers();

        /// <summary>
        /// Inform communications controller of our selected programmer so that within the programmer status window
        /// we'll periodically reevaluate whether or not a "mismatch" message might be needed.
        /// </summary>
        void SaveSelectedProgrammerHandle(string programmerHandle);

        /// <summary>
        /// Ensure that communications controller only manages the programmer handle we have seleccted to use (assumes we have already stopped programmer collection manager).
        /// </summary>
        void StartUsingSelectedProgrammer();

        /// <summary>
        /// PROGRAMMER HANDLE changed.
        /// </summary>
        event EventHandler<String> ProgrammerCollectionChanged;

        /// <summary>
        /// If a session ends (via close work or session timeout), this event needs to be called to
        /// clean up things like communications facade.
        /// </summary>
        event EventHandler FittingEndedEvent;

        /// <summary>
        /// Gets a value indicating whether sharc processing is allowed.
        /// </summary>
        bool AllowSharc { get; }
    }
}
