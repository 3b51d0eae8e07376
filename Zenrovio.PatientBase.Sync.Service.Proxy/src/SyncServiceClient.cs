/*
 * Wraps each sync operation in a one-shot proxy call. Every public method builds a new
 * SyncServiceProxy from the stored endpoint name, forwards its arguments unchanged, closes the
 * proxy on success and returns the proxy's result as is. No proxy is kept between calls, so the
 * methods share only the endpoint name and this class enforces no order among them. Failures pass
 * through one repeated catch chain that aborts the proxy and rethrows a plain Exception with a
 * readable message and the original exception as InnerException. As a result, callers see one
 * exception type for timeouts, service faults and transport errors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Zenrovio.PatientBase.Sync.Contract;

namespace Zenrovio.PatientBase.Sync.Service.Proxy
{
    /// <summary>
    /// Holds no connection and no mutable state. One instance can serve many calls, and concurrent
    /// calls never share a proxy object.
    /// </summary>
    public class SyncServiceClient : IPatientBaseSync, ISync
    {
        /// <summary>
        /// Endpoint name handed to every SyncServiceProxy and fixed after construction. The default
        /// is an empty string, which is passed to the proxy as is.
        /// </summary>
        private readonly string _endpointName = String.Empty;

        /// <summary>
        /// Leaves the endpoint name empty. This is the form SyncServiceHelper uses.
        /// </summary>
        public SyncServiceClient()
        {
            _endpointName = String.Empty;
        }

        /// <summary>
        /// Stores the name without checking it, so a null or empty value reaches every proxy this
        /// instance creates.
        /// </summary>
        public SyncServiceClient(string endpointName)
        {
            _endpointName = endpointName;
        }

        #region ISync Members

        /// <summary>
        /// Pattern shared by every method below: create the proxy outside the try, call and Close
        /// inside it, and on any caught exception Abort and rethrow a new Exception. Keep the whole
        /// chain when adding an operation so callers keep getting the same wrapped form.
        /// </summary>
        public void SyncNow()
        {
            // Because construction sits outside the try, an exception from the proxy constructor
            // escapes unwrapped and no Abort is attempted.
            var proxy = new SyncServiceProxy(_endpointName);
            // Close is inside the try, so a failure while closing is caught by the same handlers
            // and ends in Abort instead of escaping as the raw exception.
            try
            {
                proxy.SyncNow();
                proxy.Close();
            }
            catch (TimeoutException exception)
            {
                // TimeoutException is not in the ServiceModel exception hierarchy, so it needs its
                // own catch. The new message is fixed text, so the timeout detail lives only in
                // the inner exception.
                proxy.Abort();
                throw new Exception("The service operation timed out.", exception);
            }
            catch (System.ServiceModel.FaultException<SyncServiceFault> fex)
            {
                // FaultException<SyncServiceFault> derives from FaultException, which derives from
                // CommunicationException. The catches must run from most to least specific;
                // putting a base type first makes the later catch unreachable, which the compiler
                // rejects.
                proxy.Abort();
                // The typed fault body from the service supplies both fields. For example,
                // Operation "X" and Message "Y" become "A Sync Service Fault occurred. Operation =
                // X, Message = Y".
                SyncServiceFault fault = fex.Detail;
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "A Sync Service Fault occurred. Operation = {0}, Message = {1}", fault.Operation, fault.Message), fex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                // Reached by faults that carry no SyncServiceFault body; only the fault's own
                // message is kept in the text.
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown service fault occurred. Message = {0}", fex.Message), fex);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                // Catches transport-level failures that are not faults, such as an unreachable or
                // dropped endpoint.
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "The was a problem communicating with the sync service. Message = {0}", cex.Message), cex);
            }
            catch (Exception ex)
            {
                // Last resort for everything else thrown inside the try, including failures from
                // Close, so nothing leaves this method without the proxy being aborted first.
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown problem occurred. Message = {0}", ex.Message), ex);
            }
        }

        #endregion

        #region IPatientBaseSync Members

        /// <summary>
        /// Forwards the connection string and both ids unchanged. Nothing is validated here, so
        /// Guid.Empty or a null string is passed on as given.
        /// </summary>
        public void Provision(string connectionString, Guid companyId, Guid machineId)
        {
            var proxy = new SyncServiceProxy(_endpointName);
            try
            {
                proxy.Provision(connectionString, companyId, machineId);
                proxy.Close();
            }
            catch (TimeoutException exception)
            {
                proxy.Abort();
                throw new Exception("The service operation timed out.", exception);
            }
            catch (System.ServiceModel.FaultException<SyncServiceFault> fex)
            {
                proxy.Abort();
                SyncServiceFault fault = fex.Detail;
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "A Sync Service Fault occurred. Operation = {0}, Message = {1}", fault.Operation, fault.Message), fex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown service fault occurred. Message = {0}", fex.Message), fex);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "The was a problem communicating with the sync service. Message = {0}", cex.Message), cex);
            }
            catch (Exception ex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown problem occurred. Message = {0}", ex.Message), ex);
            }
        }

        /// <summary>
        /// Takes the same arguments as Provision. Any required order between provisioning and the
        /// initial sync is left to the caller and the service, because this class keeps no state to
        /// enforce one.
        /// </summary>
        public void DoInitialSync(string connectionString, Guid companyId, Guid machineId)
        {
            var proxy = new SyncServiceProxy(_endpointName);
            try
            {
                proxy.DoInitialSync(connectionString, companyId, machineId);
                proxy.Close();
            }
            catch (TimeoutException exception)
            {
                proxy.Abort();
                throw new Exception("The service operation timed out.", exception);
            }
            catch (System.ServiceModel.FaultException<SyncServiceFault> fex)
            {
                proxy.Abort();
                SyncServiceFault fault = fex.Detail;
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "A Sync Service Fault occurred. Operation = {0}, Message = {1}", fault.Operation, fault.Message), fex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown service fault occurred. Message = {0}", fex.Message), fex);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "The was a problem communicating with the sync service. Message = {0}", cex.Message), cex);
            }
            catch (Exception ex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown problem occurred. Message = {0}", ex.Message), ex);
            }
        }

        /// <summary>
        /// Uses its own new proxy, so the cancel request does not wait on, or share a channel with,
        /// a SyncNow call still in flight on this or another instance.
        /// </summary>
        public void CancelSync()
        {
            var proxy = new SyncServiceProxy(_endpointName);
            try
            {
                proxy.CancelSync();
                proxy.Close();
            }
            catch (TimeoutException exception)
            {
                proxy.Abort();
                throw new Exception("The service operation timed out.", exception);
            }
            catch (System.ServiceModel.FaultException<SyncServiceFault> fex)
            {
                proxy.Abort();
                SyncServiceFault fault = fex.Detail;
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "A Sync Service Fault occurred. Operation = {0}, Message = {1}", fault.Operation, fault.Message), fex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown service fault occurred. Message = {0}", fex.Message), fex);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "The was a problem communicating with the sync service. Message = {0}", cex.Message), cex);
            }
            catch (Exception ex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown problem occurred. Message = {0}", ex.Message), ex);
            }
        }

        /// <summary>
        /// Takes no arguments. Only the service's reply or a wrapped exception comes back.
        /// </summary>
        public void ResetSyncSettings()
        {
            var proxy = new SyncServiceProxy(_endpointName);
            try 
            {
                proxy.ResetSyncSettings();
                proxy.Close();
            }
            catch (TimeoutException exception)
            {
                proxy.Abort();
                throw new Exception("The service operation timed out.", exception);
            }
            catch (System.ServiceModel.FaultException<SyncServiceFault> fex)
            {
                proxy.Abort();
                SyncServiceFault fault = fex.Detail;
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "A Sync Service Fault occurred. Operation = {0}, Message = {1}", fault.Operation, fault.Message), fex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown service fault occurred. Message = {0}", fex.Message), fex);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "The was a problem communicating with the sync service. Message = {0}", cex.Message), cex);
            }
            catch (Exception ex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown problem occurred. Message = {0}", ex.Message), ex);
            }
        }

        /// <summary>
        /// Unlike the other operations, the company id arrives here as a string and is forwarded as
        /// given, not parsed into a Guid.
        /// </summary>
        public KeyValidation ValidateMachineKey(string companyId, string machineKey, string localDatabaseVersion)
        {
            var proxy = new SyncServiceProxy(_endpointName);
            // The null start value is never returned on failure, because every catch throws. The
            // method returns exactly what the proxy produced, which may itself be null.
            KeyValidation response = null;

            try
            {
                response = proxy.ValidateMachineKey(companyId, machineKey, localDatabaseVersion);
                proxy.Close();
            }
            catch (TimeoutException exception)
            {
                proxy.Abort();
                throw new Exception("The service operation timed out.", exception);
            }
            catch (System.ServiceModel.FaultException<SyncServiceFault> fex)
            {
                proxy.Abort();
                SyncServiceFault fault = fex.Detail;
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "A Sync Service Fault occurred. Operation = {0}, Message = {1}", fault.Operation, fault.Message), fex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown service fault occurred. Message = {0}", fex.Message), fex);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "The was a problem communicating with the sync service. Message = {0}", cex.Message), cex);
            }
            catch (Exception ex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown problem occurred. Message = {0}", ex.Message), ex);
            }

            return response;
        }

        /// <summary>
        /// Returns the count reported by the service. No range check is done here, so a zero or
        /// negative value is passed back unchanged.
        /// </summary>
        public int GetInitialDownloadRowCount(Guid companyId)
        {
            var proxy = new SyncServiceProxy(_endpointName);
            // Left unassigned on purpose: the compiler accepts the return below only because each
            // catch ends in a throw, so the value returned is always the proxy's.
            int rowCount;
            try
            {
                rowCount = proxy.GetInitialDownloadRowCount(companyId);
                proxy.Close();
            }
            catch (TimeoutException exception)
            {
                proxy.Abort();
                throw new Exception("The service operation timed out.", exception);
            }
            catch (System.ServiceModel.FaultException<SyncServiceFault> fex)
            {
                proxy.Abort();
                SyncServiceFault fault = fex.Detail;
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "A Sync Service Fault occurred. Operation = {0}, Message = {1}", fault.Operation, fault.Message), fex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown service fault occurred. Message = {0}", fex.Message), fex);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "The was a problem communicating with the sync service. Message = {0}", cex.Message), cex);
            }
            catch (Exception ex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown problem occurred. Message = {0}", ex.Message), ex);
            }
            return rowCount;
        }

        /// <summary>
        /// Returns the service's list reference directly. A null or empty list is not replaced with
        /// anything else.
        /// </summary>
        public List<ConflictUserData> GetUserConflicts(Guid companyId, string connectionString)
        {
            var proxy = new SyncServiceProxy(_endpointName);
            // The null start is overwritten on success and never returned on failure, since all
            // catches rethrow.
            List<ConflictUserData> syncedUsers = null;

            try
            {
                syncedUsers = proxy.GetUserConflicts(companyId, connectionString);
                proxy.Close();
            }
            catch (TimeoutException exception)
            {
                proxy.Abort();
                throw new Exception("The service operation timed out.", exception);
            }
            catch (System.ServiceModel.FaultException<SyncServiceFault> fex)
            {
                proxy.Abort();
                SyncServiceFault fault = fex.Detail;
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "A Sync Service Fault occurred. Operation = {0}, Message = {1}", fault.Operation, fault.Message), fex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown service fault occurred. Message = {0}", fex.Message), fex);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "The was a problem communicating with the sync service. Message = {0}", cex.Message), cex);
            }
            catch (Exception ex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown problem occurred. Message = {0}", ex.Message), ex);
            }
            return syncedUsers;
        }

        /// <summary>
        /// Only the connection string is sent; there is no company or machine id for this call.
        /// </summary>
        public List<SyncProgressItem> GetSyncProgress(string connectionString)
        {
            var proxy = new SyncServiceProxy(_endpointName);
            // Assigned only in the try. As in GetInitialDownloadRowCount, the throwing catches let
            // the compiler accept the unconditional return.
            List<SyncProgressItem> progress;

            try
            {
                progress = proxy.GetSyncProgress(connectionString);
                proxy.Close();
            }
            catch (TimeoutException exception)
            {
                proxy.Abort();
                throw new Exception("The service operation timed out.", exception);
            }
            catch (System.ServiceModel.FaultException<SyncServiceFault> fex)
            {
                proxy.Abort();
                SyncServiceFault fault = fex.Detail;
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "A Sync Service Fault occurred. Operation = {0}, Message = {1}", fault.Operation, fault.Message), fex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown service fault occurred. Message = {0}", fex.Message), fex);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "The was a problem communicating with the sync service. Message = {0}", cex.Message), cex);
            }
            catch (Exception ex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown problem occurred. Message = {0}", ex.Message), ex);
            }

            return progress;
        }

        /// <summary>
        /// Forwards the progress object and the completion flag unchanged. The flag is not checked
        /// against the contents of progress here.
        /// </summary>
        public void AddSyncProgress(string connectionString, SyncProgress progress, bool isComplete)
        {
            var proxy = new SyncServiceProxy(_endpointName);
            try
            {
                proxy.AddSyncProgress(connectionString, progress, isComplete);
                proxy.Close();
            }
            catch (TimeoutException exception)
            {
                proxy.Abort();
                throw new Exception("The service operation timed out.", exception);
            }
            catch (System.ServiceModel.FaultException<SyncServiceFault> fex)
            {
                proxy.Abort();
                SyncServiceFault fault = fex.Detail;
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "A Sync Service Fault occurred. Operation = {0}, Message = {1}", fault.Operation, fault.Message), fex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown service fault occurred. Message = {0}", fex.Message), fex);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "The was a problem communicating with the sync service. Message = {0}", cex.Message), cex);
            }
            catch (Exception ex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown problem occurred. Message = {0}", ex.Message), ex);
            }
        }

        /// <summary>
        /// A false result means the service itself answered false. The initial false is never
        /// returned on error, because every failure throws instead.
        /// </summary>
        public Boolean IsUsernameAvailable(Guid companyId, String username)
        {
            var proxy = new SyncServiceProxy(_endpointName);
            Boolean available = false;

            try
            {
                available = proxy.IsUsernameAvailable(companyId, username);
                proxy.Close();
            }
            catch (TimeoutException exception)
            {
                proxy.Abort();
                throw new Exception("The service operation timed out.", exception);
            }
            catch (System.ServiceModel.FaultException<SyncServiceFault> fex)
            {
                proxy.Abort();
                SyncServiceFault fault = fex.Detail;
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "A Sync Service Fault occurred. Operation = {0}, Message = {1}", fault.Operation, fault.Message), fex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown service fault occurred. Message = {0}", fex.Message), fex);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "The was a problem communicating with the sync service. Message = {0}", cex.Message), cex);
            }
            catch (Exception ex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown problem occurred. Message = {0}", ex.Message), ex);
            }
            return available;
        }

        /// <summary>
        /// Its catches format with InvariantCulture, while most methods use CurrentCulture. All
        /// inserted values are strings, so the resulting text is the same either way.
        /// </summary>
        public void AcceptCloudInvitation(string connectionString, Guid companyId, Guid machineId)
        {
            var proxy = new SyncServiceProxy(_endpointName);
            try
            {
                proxy.AcceptCloudInvitation(connectionString, companyId, machineId);
                proxy.Close();
            }
            catch (TimeoutException exception)
            {
                proxy.Abort();
                throw new Exception("The service operation timed out.", exception);
            }
            catch (System.ServiceModel.FaultException<SyncServiceFault> fex)
            {
                proxy.Abort();
                SyncServiceFault fault = fex.Detail;
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "A Sync Service Fault occurred. Operation = {0}, Message = {1}", fault.Operation, fault.Message), fex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "An unknown service fault occurred. Message = {0}", fex.Message), fex);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "The was a problem communicating with the sync service. Message = {0}", cex.Message), cex);
            }
            catch (Exception ex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "An unknown problem occurred. Message = {0}", ex.Message), ex);
            }
        }

        /// <summary>
        /// Also formats with InvariantCulture. Because each catch rethrows, the empty-string start
        /// value is returned only if the proxy itself returns an empty string.
        /// </summary>
        public String GetEnvironment()
        {
            var proxy = new SyncServiceProxy(_endpointName);
            String environment = String.Empty;

            try
            {
                environment = proxy.GetEnvironment();
                proxy.Close();
            }
            catch (TimeoutException exception)
            {
                proxy.Abort();
                throw new Exception("The service operation timed out.", exception);
            }
            catch (System.ServiceModel.FaultException<SyncServiceFault> fex)
            {
                proxy.Abort();
                SyncServiceFault fault = fex.Detail;
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "A Sync Service Fault occurred. Operation = {0}, Message = {1}", fault.Operation, fault.Message), fex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "An unknown service fault occurred. Message = {0}", fex.Message), fex);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "The was a problem communicating with the sync service. Message = {0}", cex.Message), cex);
            }
            catch (Exception ex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "An unknown problem occurred. Message = {0}", ex.Message), ex);
            }
            return environment;
        }

        /// <summary>
        /// The username and password are forwarded as given. None of the wrapped exception messages
        /// include the arguments, only fault and exception messages.
        /// </summary>
        public bool CheckUserCredentials(Guid companyId, string username, string password)
        {
            var proxy = new SyncServiceProxy(_endpointName);
            // Despite its name, this holds the credential check result and is true only when the
            // service returns true.
            var available = false;

            try
            {
                available = proxy.CheckUserCredentials(companyId, username, password);
                proxy.Close();
            }
            catch (TimeoutException exception)
            {
                proxy.Abort();
                throw new Exception("The service operation timed out.", exception);
            }
            catch (System.ServiceModel.FaultException<SyncServiceFault> fex)
            {
                proxy.Abort();
                SyncServiceFault fault = fex.Detail;
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "A Sync Service Fault occurred. Operation = {0}, Message = {1}", fault.Operation, fault.Message), fex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown service fault occurred. Message = {0}", fex.Message), fex);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "The was a problem communicating with the sync service. Message = {0}", cex.Message), cex);
            }
            catch (Exception ex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown problem occurred. Message = {0}", ex.Message), ex);
            }
            return available;
        }

        /// <summary>
        /// Used by SyncServiceHelper.IsServiceAvailable as a reachability probe. Returning normally
        /// means the round trip completed; any failure surfaces as the wrapped Exception.
        /// </summary>
        public void Ping()
        {
            var proxy = new SyncServiceProxy(_endpointName);

            try
            {
                proxy.Ping();
                proxy.Close();
            }
            catch (TimeoutException exception)
            {
                proxy.Abort();
                throw new Exception("The service operation timed out.", exception);
            }
            catch (System.ServiceModel.FaultException<SyncServiceFault> fex)
            {
                proxy.Abort();
                SyncServiceFault fault = fex.Detail;
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "A Sync Service Fault occurred. Operation = {0}, Message = {1}", fault.Operation, fault.Message), fex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown service fault occurred. Message = {0}", fex.Message), fex);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "The was a problem communicating with the sync service. Message = {0}", cex.Message), cex);
            }
            catch (Exception ex)
            {
                proxy.Abort();
                throw new Exception(string.Format(CultureInfo.CurrentCulture, "An unknown problem occurred. Message = {0}", ex.Message), ex);
            }
        }
        #endregion
    }
}
