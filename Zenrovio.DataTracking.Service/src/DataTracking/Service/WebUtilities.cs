using System;
using System.Runtime.InteropServices;

namespace Zenrovio.DataTracking.Service;

/// <summary>
/// Network helpers; the proxy check always returns false.
/// </summary>
public static class WebUtilities
{
    /// <summary>
    /// Determines if proxy credentials are required for a given URI.
    /// </summary>
    /// <param name="requestUri"></param>
    /// <returns></returns>
    public static bool AreProxyCredentialsRequired(Uri requestUri)
    {
        return false;
    }

    [DllImport("wininet.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

    public static bool IsConnectedToInternet()
    {
        // The out description value is ignored; only the connected flag is used.
        bool returnValue = InternetGetConnectedState(out int description, 0);
        return returnValue;
    }
}
