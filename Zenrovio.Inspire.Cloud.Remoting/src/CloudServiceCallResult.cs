/*
 * Lists the outcomes a cloud service call can report, numbered 0 through 8 in declaration order.
 */
namespace Zenrovio.Inspire.Cloud.Remoting
{
    public enum CloudServiceCallResult
    {
        /// <summary>
        /// Value zero, so an unset or default result reads as Undefined.
        /// </summary>
        Undefined,
        HTTPCommunicationsError,
        AuthorizationError,
        NotLoggedIn,
        ActionNoLongerValid,
        Success,
        ResourceNotFound = 6,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        ClientCallGenericCloudFailure = 7,
        NotAttempted = 8
    }
}
