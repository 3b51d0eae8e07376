using System;

namespace Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces
{
    /// <summary>
    /// Used for all communication with the data server.
    /// </summary>
    public interface ICommunicationsStatistics
    {
        /// <summary>
        /// Creates all the information that is necessary to track application usage
        /// </summary>
        /// <param name="applicationUserEventID">the ID of the Application Event</param>
        /// <param name="applicationUserEventTypeID"></param>
        /// <param name="environmentInfoID">environment information from when this application event took place</param>
        /// <param name="sessionID">the session that this event occurred in</param>
        /// <param name="aidMDAInformationID">information about the HI's that the user used during this session</param>
        /// <param name="aidInformationID">information about the software version running on the HI's during this Session</param>
        /// <param name="startTime">the time that the application event occurred</param>
        /// <returns>the ID of the component communication session that was created for this session</returns>
        Guid CreateApplicationUserEvent(Guid applicationUserEventID, Guid applicationUserEventTypeID, 
                                        Guid environmentInfoID, 
                                    Guid sessionID, Guid aidMDAInformationID, Guid aidInformationID, DateTime startTime);

        /// <summary>
        /// This method will send the Aid Information to the server for tracking purposes
        /// </summary>
        /// <param name="side">the side that the aid is on</param>
        /// <param name="productLineID"></param>
        /// <param name="peakOutput"></param>
        /// <param name="peakGain"></param>
        /// <param name="style"></param>
        /// <param name="serialNumber"></param>
        /// <param name="productFamilyID"></param>
        /// <param name="designGroupID"></param>
        /// <param name="circuitFeaturePackageID"></param>
        /// <returns>The Aid Information</returns>
        Guid CreateAidMDAInformation(string side, int productLineID, int peakOutput, int peakGain, string style,
            string serialNumber, int productFamilyID, int designGroupID, int circuitFeaturePackageID);

        /// <summary>
        /// This method will send the programmer information to the server for tracking purposes
        /// </summary>
        /// <param name="firmwareVersion"></param>
        /// <param name="serialNumber"></param>
        /// <param name="programmerType"></param>
        /// <param name="applicationUserEventID"></param>
        /// <param name="hardwareVersion"></param>
        /// <returns></returns>
        Guid CreateHardwareProgrammer(Guid applicationUserEventID, ProgrammerType programmerType, string firmwareVersion, string hardwareVersion, string serialNumber);

        /// <summary>
        /// A transaction occurs for every piece of communication with the hardware.  The amount of time
        /// between this is tracked.  Frequency refers to the value of evry transaction performed.
        /// </summary>
        /// <param name="applicationUserEventId"></param>
        /// <param name="sequence"></param>
        /// <param name="taskName"></param>
        /// <param name="timeStarted"></param>
        /// <param name="timeEnded"></param>
        /// <param name="bitRate"></param>
        /// <param name="bytesSent"></param>
        /// <param name="bytesReceived"></param>
        /// <param name="success"></param>
        /// <param name="exceptionText"></param>
        /// <returns></returns>
        Guid CreateTransaction(Guid applicationUserEventId, int sequence, string taskName, ulong timeStarted, ulong timeEnded,
                                int bitRate, int bytesSent, int bytesReceived, bool success, string exceptionText);

        /// <summary>
        /// the environment information includes all statistics about the environment of the hearing
        /// system during the session that we have collected.  This includes orientation of heads, distance between 
        /// wireless programmer and the hearing instruments.  In addition, additional environment information will
        /// be added in the future.  We always want to track environment information along with the 
        /// usage patterns of our customers.  This way, we will able to replay their session so we can see what actually
        /// caused any issues that they may have had.
        /// </summary>
        /// <param name="headOrientation">the orientation of the hearing instruments</param>
        /// <param name="programmerOrientation">The orientation of the programmer</param>
        /// <param name="distanceBetweenRadios">the distance between the wireless programmer and the hearing instruments</param>
        /// <returns></returns>
        Guid CreateEnvironmentInformation(string headOrientation, string programmerOrientation, double distanceBetweenRadios);

        /// <summary>
        /// Create Aid Information
        /// </summary>
        /// <param name="firmwareVersion"></param>
        /// <returns></returns>
        Guid CreateAidInformation(string firmwareVersion);
        
        /// <summary>
        /// This should be set before the InitTask in a MDA has been scheduled.
        /// </summary>
        bool IsAboutToScheduleFinalTask { get; set; }

        /// <summary>
        /// Retrieves the method for providing the callback that will be used when a component communication
        /// session has completed its upload begin
        /// </summary>
        /// <returns></returns>
        AsyncCallback GetAsyncCallback();

        /// <summary>
        /// A session can have multiple communication "transactions" that occur with the hearing instruments.  Each
        /// of these transactions is sequentially numbered
        /// </summary>
        /// <returns></returns>
        int GetNextTransactionSequence();

        /// <summary>
        /// Returns the ID of the application user event type that is associated with the event
        /// </summary>
        /// <param name="eventType">The name of the ApplicationUserEventType</param>
        /// <returns></returns>
        Guid GetApplicationUserEventType(string eventType);
 
        /// <summary>
        /// This ID is used to designate the environment information that was gathered after this session has
        /// finished.
        /// </summary>
        Guid EnvironmentInfoKey { get; set; }
      
        /// <summary>
        /// This ID is used to designate the information about the semantic event that this communication session is associated with
        /// </summary>
        Guid ApplicationUserEventKey { get; set; }

        /// <summary>
        /// A descriptive String that is used to identify the reason that this session was either created or destroyed.
        /// Typical values for this string are: CF_DISCONNECT_HI, USB_DISCONNECT_HI, TINNITUS_START,
        /// TINNITUS_FINISH, FITTING START, FITTING FINISH, GENERIC_START, GENERIC_FINISH, HARDWARE_TEST_START,
        /// HARDWARE_TEST_FINISH
        /// </summary>
        string EventType { get; set; }

        /// <summary>
        /// This should be set before a MDA has been scheduled.
        /// </summary>
        bool IsAboutToScheduleInitialTask { get; set; }

        /// <summary>
        /// A key that can be used to uniquely identify the communication session the task should be created on
        /// </summary>
        Guid SessionKey { get; set; }

        /// <summary>
        /// This method is used to close an open communications session.  This should be updated with the true
        /// transfer size of the session.  This method will calculate all the statistics that are gathered on the 
        /// server-side communications statistics object
        /// </summary>
        /// <param name="completed">Uesed to specify the completedness value of the user event and session</param>
        void CompleteCommunicationSession(Guid sessionID, bool completed);
    }
}
