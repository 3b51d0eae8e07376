/*
 * Event payloads for the two launch requests. They are marked Serializable so they can be copied
 * by value across the remoting channel.
 */
using Zenrovio.Hia.Cloud.Data;
using System;

namespace Zenrovio.Inspire.Cloud.Remoting
{
    [Serializable]
    public class LaunchRemoteProgrammingRequestEventArgs : EventArgs
    {
        public LaunchRemoteProgrammingRequestEventArgs(PatientRemoteProgrammingRequest request)
        {
            // Neither constructor checks for null, so a handler can receive a null Request or
            // Patient.
            this.Request = request; 
        }

        public PatientRemoteProgrammingRequest Request { get; }
    }

    [Serializable]
    public class LaunchLiveRemoteFittingEventArgs : EventArgs
    {
        public LaunchLiveRemoteFittingEventArgs(ConnectedPatient patient)
        {
            Patient = patient;
        }

        public ConnectedPatient Patient { get; }
    }
}
