/*
 * Builds a synchronous remote programming action from a fixed type and payload string, and turns
 * them into a change for the session captured at construction.
 */
using Zenrovio.Hia.Cloud.Data;


namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class SimpleSynchronousRemoteProgrammingAction : ISynchronousRemoteProgrammingAction
    {
        readonly string _sessionId;
        readonly string _patientId;
        readonly string _type;
        readonly string _payload;

        public SimpleSynchronousRemoteProgrammingAction(string type, string payload, SynchronousRemoteProgrammingSessionContext context) 
        {
            _type = type;
            _payload = payload;
            // The session and patient IDs are read once here, so later changes use these values. A
            // null context throws at this point.
            _sessionId = context.SessionID;
            _patientId = context.PatientID;
        }

        /// <summary>
        /// Used for actions such as startFitting that need no payload; the payload becomes an empty
        /// string, not null.
        /// </summary>
        public SimpleSynchronousRemoteProgrammingAction(string type, SynchronousRemoteProgrammingSessionContext context) : this(type, "", context) {}

        public ISynchronousRemoteProgrammingChange ToRemoteProgrammingChange()
        {
            // Creates a new change on each call and never returns null, so the queue's changeset
            // building never stops on this action.
            return new SynchronousRemoteProgrammingChange(_type, _payload, _sessionId, _patientId);
        }
    }
}
