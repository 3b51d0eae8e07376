using Zenrovio.Hia.Cloud.Data;
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Zenrovio.Inspire.Cloud
{
    /// <summary>
    /// Holds functionality wrapping the Himsa single sign-on services.
    /// </summary>
    public static class HimsaSsoServiceFunctions
    {
        /// <summary>
        /// Bring the calling window to the foreground.
        /// </summary>
        /// <param name="hWnd">The window handle of the window to set the foreground</param>
        /// <returns>whether the operation was successful.</returns>
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// How long before timing out Himsa authentication.
        /// </summary>
        private static TimeSpan _authenticationTimeout = TimeSpan.FromMinutes(10);

        /// <summary>
        /// This function allows a user to login using their Himsa Portal credentials
        /// </summary>
        /// <param name="serviceProvider">The service provider in use</param>
        /// <param name="cancellationToken">The cancellation token to abort waiting for Himsa authentication</param>
        /// <param name="getHtmlToDisplay">function to construct the desired html to display on the authentication http listener page</param>
        /// <returns>The login response containing a Login Response Id</returns>
        public static async Task<HimsaLoginResponse> AuthorizeHimsaSingleSignOnAsync(ICloudServiceProvider serviceProvider, CancellationToken cancellationToken, Func<string, string> getHtmlToDisplay)
        {
            // Start listener on available port
            int port = GetAvailablePort();
            // The listener binds only the loopback address, on the port chosen just before.
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();

            // Send user to Himsa sign in with port
            var psi = new ProcessStartInfo
            {
                FileName = serviceProvider.GetHimsaSignInUrl(port),
                UseShellExecute = true
            };
            // The sign-in page opens in the default browser, which returns to this local port when
            // done.
            Process.Start(psi);

            // Wait for Himsa response
            var himsaAuthenticationResponse = listener.GetContextAsync();
            // Cancelling the token ends the delay task as cancelled; that still completes WhenAny
            // and is handled like a timeout.
            var timeout = Task.Delay(_authenticationTimeout, cancellationToken);
            var firstTaskCompleted = await Task.WhenAny(
                    himsaAuthenticationResponse, 
                    timeout
                ).ConfigureAwait(false);
            // On timeout or cancel the listener is stopped and null is returned, so callers must
            // handle a null response.
            if (firstTaskCompleted != himsaAuthenticationResponse) 
            {
                // We've timed out
                listener?.Stop();
                return null;
            }

            // Respond to request
            var context = himsaAuthenticationResponse.Result;
            var request = context.Request;
            var response = context.Response;
            var output = response.OutputStream;
            // The HTML is built from the login ID in the query, which may be null when the
            // redirect carries an error.
            var htmlToDisplay = getHtmlToDisplay.Invoke(request.QueryString["loginResponseId"]);
            byte[] buffer = Encoding.UTF8.GetBytes(htmlToDisplay);
            response.ContentLength64 = buffer.Length;
            await output.WriteAsync(buffer, 0, buffer.Length);
            output.Close();

            // Get back to foreground
            IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;
            if (handle != IntPtr.Zero)
            {
                // This brings the app back in front after the browser had focus.
                SetForegroundWindow(handle);
            }

            // Return Login Response ID 
            // invoker will then call GetAudiologistTokenWithHimsaSsoAsync
            listener?.Stop();
            // Both query values may be null; TryLoginWithHimsaSingleSignOn reads that as a cancel
            // or a mapped error.
            return new HimsaLoginResponse(
                request.QueryString["loginResponseId"],
                request.QueryString["error"]);

        }

        /// <summary>
        /// This function very simply queries Windows to find a free port to setup for Zenrovio Himsa authentication.
        /// </summary>
        /// <returns>An available TCP Port</returns>
        private static int GetAvailablePort()
        {
            // Binding to port 0 lets the OS pick a free port; it is released at once so the
            // HttpListener can take it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// This function allows a user to refresh their Himsa access token using only their refresh token
        /// </summary>
        /// <param name="serviceProvider">The service provider in use</param>
        /// <param name="refreshToken">The refresh token associated with the login</param>
        /// <param name="email">email address associated with the login</param>
        /// <returns>The access token associated with the user</returns>
        public static async Task<AuthenticateUserResponse> RefreshHimsaAccessTokenAsync(ICloudServiceProvider serviceProvider, string refreshToken, string email)
        {
            // A missing refresh token or email gives null without calling the service.
            if(string.IsNullOrEmpty(refreshToken) || string.IsNullOrEmpty(email))
            {
                return null;
            }

            return await serviceProvider.RefreshHimsaAuthenticationAsync(refreshToken, email);
        }

        /// <summary>
        /// Trigger the sign out process for both Himsa and TeleHear.
        /// </summary>
        /// <param name="serviceProvider">The service provider in use</param>
        public static void SignOutOfHimsa(ICloudServiceProvider serviceProvider)
        {
            var psi = new ProcessStartInfo
            {
                FileName = serviceProvider.GetHimsaSignOutUrl(),
                UseShellExecute = true
            };
            // Signing out happens in the browser through the sign-out URL, after which the app is
            // brought back to the front.
            Process.Start(psi);

            // Get back to foreground
            IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;
            if (handle != IntPtr.Zero)
            {
                SetForegroundWindow(handle);
            }
        }
    }
}
