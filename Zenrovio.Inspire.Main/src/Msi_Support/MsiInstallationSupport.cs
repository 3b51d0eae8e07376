/*
 * Wraps msi.dll calls that check and install features of the main product, which is found by
 * upgrade code rather than by a fixed product code. A query resolves the upgrade code to the first
 * related product code and asks Windows Installer for the feature's state. An install does the
 * same lookup, then opens the product's cached local package and sets SUPPRESSDETECTINSPIREPROCESS
 * to "1". It then requests a local install of the feature and, in a finally block, sets the
 * property back to "0". Windows return codes become MsiInstallationSupportException,
 * MsiProductCodeException or more specific exceptions. Only a permission failure while opening the
 * package is caught here and shown to the user.
 */
namespace Zenrovio.Inspire.Main.Msi_Support
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Text;
    using System.Globalization;

    using Zenrovio.Framework.Logging;
    using Zenrovio.Inspire.Framework.CustomMessageCore;
    using Zenrovio.Inspire.Framework.GlobalResources;

    using InspireStringKeys = InspireStringEnums.InspireStringKeys;

    public class MsiInstallationSupport
    {
        /// <summary>
        /// The property in the local package that holds "1" only while a feature install is
        /// running; the UPDATE query in ChangeInspireSetupProperty names this same property
        /// directly.
        /// </summary>
        private const string SUPPRESSDETECTINSPIREPROCPROP = "SUPPRESSDETECTINSPIREPROCESS";
        private const string INSPIRE_UPGRADE_CODE = "{55AF0545-462D-47A1-B178-8DC3E6E8B910}";
        internal const string UPDATER_UPGRADE_CODE = "{BB829788-FE2B-4966-A881-2BDBD77F18B8}";
        private const string INSTALLPROPERTY_LOCALPACKAGE = "LocalPackage";
        /// <summary>
        /// A product code is a GUID in braces: 36 characters plus two braces gives 38.
        /// </summary>
        private const int PRODUCT_CODE_LENGTH = 38;
        /// <summary>
        /// Values match the Windows error codes the msi.dll functions return. A code not listed
        /// still arrives as this enum type holding its raw number and falls to the default branches
        /// below.
        /// </summary>
        private enum WINDOWS_MESSAGE_CODES
        {
            ERROR_SUCCESS = 0,
            ERROR_INVALID_PARAMETER = 87,
            ERROR_NO_MORE_ITEMS = 259,
            ERROR_INSTALL_CANCELLED = 1602,
            ERROR_INSTALL_FAILURE = 1603,
            ERROR_BAD_CONFIGURATION = 1610,
            ERROR_INSTALL_IN_PROGRESS = 1618,
            ERROR_INSTALL_SOURCE_ABSENT = 1612,
            ERROR_UNKNOWN_PRODUCT = 1605,
            ERROR_FUNCTION_FAILED = 1627,
            ERROR_INVALID_HANDLE_STATE = 1609,
            ERROR_MORE_DATA = 234,
            ERROR_UNKNOWN_PROPERTY = 1608,
            ERROR_CREATE_FAILED = 1631,
            ERROR_OPEN_FAILED = 110,
            ERROR_BAD_QUERY_SYNTAX = 1615
        }

        /// <summary>
        /// Mirrors the Windows Installer install states; FeatureInstalled accepts only LOCAL,
        /// SOURCE and ABSENT as answers and raises an exception for the rest.
        /// </summary>
        private enum INSTALLSTATE
        {
            INSTALLSTATE_BADCONFIG = -6,
            INSTALLSTATE_INCOMPLETE = -5,
            INSTALLSTATE_SOURCEABSENT = -4,
            INSTALLSTATE_MOREDATA = -3,
            INSTALLSTATE_INVALIDARG = -2,
            INSTALLSTATE_UNKNOWN = -1,
            INSTALLSTATE_BROKEN = 0,
            INSTALLSTATE_ADVERTISED = 1,
            INSTALLSTATE_ABSENT = 2,
            INSTALLSTATE_LOCAL = 3,
            INSTALLSTATE_SOURCE = 4,
            INSTALLSTATE_DEFAULT = 5
        }

        [DllImport("msi.dll")]
        private static extern WINDOWS_MESSAGE_CODES MsiEnumRelatedProducts(string upgradeCode, int dwReserved, int productIndex, StringBuilder ProductCode);

        /// <summary>
        /// The ANSI export is named explicitly, matching the default ANSI marshalling of the string
        /// arguments.
        /// </summary>
        [DllImport("msi.dll", EntryPoint = "MsiConfigureFeatureA", SetLastError = false)]
        private static extern WINDOWS_MESSAGE_CODES MsiConfigureFeature(string ProductCode, string FeatureName, INSTALLSTATE InstallState);

        [DllImport("msi.dll", EntryPoint = "MsiQueryFeatureStateA")]
        private static extern INSTALLSTATE MsiQueryFeatureState(string ProductCode, String FeatureName);

        /// <summary>
        /// The persist argument carries an open-mode constant in place of a path pointer;
        /// ChangeInspireSetupProperty passes direct mode this way.
        /// </summary>
        [DllImport("msi.dll", SetLastError = true)]
        private static extern WINDOWS_MESSAGE_CODES MsiOpenDatabase(string szDatabasePath, IntPtr phPersist, out IntPtr phDatabase);

        [DllImport("msi.dll", SetLastError = false, ExactSpelling = true)]
        private static extern IntPtr MsiCreateRecord(uint cParams);

        [DllImport("msi.dll", SetLastError = false, ExactSpelling = true)]
        private static extern WINDOWS_MESSAGE_CODES MsiCloseHandle(IntPtr hAny);

        [DllImport("msi.dll", SetLastError = false, CharSet = CharSet.Unicode)]
        private static extern WINDOWS_MESSAGE_CODES MsiDatabaseOpenView(IntPtr hDatabase, string szQuery, out IntPtr phView);

        [DllImport("msi.dll", SetLastError = false, CharSet = CharSet.Unicode)]
        private static extern WINDOWS_MESSAGE_CODES MsiViewExecute(IntPtr hView, IntPtr hRecord);

        [DllImport("msi.dll", SetLastError = false, CharSet = CharSet.Unicode)]
        private static extern WINDOWS_MESSAGE_CODES MsiDatabaseCommit(IntPtr hDatabase);

        [DllImport("msi.dll", SetLastError = false, CharSet = CharSet.Unicode)]
        private static extern WINDOWS_MESSAGE_CODES MsiRecordSetString(
                                                                       IntPtr hRecord,
                                                                       int iField,
                                                                       string szValue);

        [DllImport("msi.dll", SetLastError = false)]
        private static extern WINDOWS_MESSAGE_CODES MsiViewClose(
            IntPtr viewhandle);

        /// <summary>
        /// Unicode marshalling without exact spelling resolves to the wide-character export; len
        /// gives the buffer size in characters.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern int MsiGetProductInfo(string product,
                string property, [Out] StringBuilder valueBuf, ref int len);

        /// <summary>
        /// Raised only when opening the local package returns ERROR_OPEN_FAILED;
        /// InstallRequestedFeature turns it into a localized message box and a false result.
        /// </summary>
        protected internal class SilentMsiPermissionIssueException : ApplicationException
        {
            public SilentMsiPermissionIssueException(string s)
                : base(s)
            {
            }
        }

        /// <summary>
        /// Does the feature exist as installed by MSI?
        /// </summary>
        /// <param name="feature">The requested feature.</param>
        /// <returns>true if the feature is installed; false otherwise.</returns>
        public virtual bool FeatureIsInstalled(string feature)
        {
            // Resolves the product code on every call, so a missing product throws here instead of
            // returning false.
            return FeatureInstalled(feature);
        }

        /// <summary>
        /// Install the feature.
        /// </summary>
        /// <param name="feature">The feature to install.</param>
        /// <returns>true if the feature was successfully installed.</returns>
        public virtual bool InstallRequestedFeature(string feature)
        {
            try
            {
                // Every other exception from the install, including cancellation and
                // install-in-progress, passes through to the caller.
                InstallFeature(feature);
                return true;
            }
            catch (SilentMsiPermissionIssueException)
            {
                string title = UITranslator.GetString(InspireStringKeys.Global_RestorePermissionsProblemMessageTitle);
                string message = UITranslator.GetString(InspireStringKeys.Global_RestorePermissionsProblemMessageBody);
                BasicLogManager.GetLogger(typeof(MsiInstallationSupport)).Info(title);
                var msgBox = new CustomMessageBox(title, message, MessageBoxButtons.OK, true);
                msgBox.Show();
                return false;
            }
        }

        /// <summary>
        /// Install requested features.
        /// </summary>
        /// <param name="feature"></param>
        private static void InstallFeature(string feature)
        {
            // Always targets the main product's upgrade code; the two-argument overload does the
            // work.
            InstallFeature(INSPIRE_UPGRADE_CODE, feature);
        }

        private static void InstallFeature(string upgradeCode, string feature)
        {
            // Looked up outside the try, so a missing product throws MsiProductCodeException
            // before any property change and the finally block never runs.
            string productCode = GetProductCode(upgradeCode);

            try
            {
                // An already installed feature skips the configure call, but the finally block
                // still writes "0", which opens and commits the package database once.
                if (FeatureInstalled(productCode, feature) == false)
                {
                    // The property is raised before MsiConfigureFeature so the install sees "1" in
                    // the cached package; if this write throws, the finally block still tries to
                    // reset it.
                    ChangeInspireSetupProperty(productCode, SUPPRESSDETECTINSPIREPROCPROP, "1");
                    WINDOWS_MESSAGE_CODES ret = MsiConfigureFeature(productCode, feature, INSTALLSTATE.INSTALLSTATE_LOCAL);

                    // For example, 1603 and 1602 both become MsiInstallationCancelledException and
                    // 1618 gets a localized message. An unlisted case such as 1612 becomes the
                    // generic exception, which shows the enum name in its text, or the raw number
                    // for a code not in the enum.
                    switch (ret)
                    {
                        case WINDOWS_MESSAGE_CODES.ERROR_SUCCESS:
                            break;
                        case WINDOWS_MESSAGE_CODES.ERROR_INVALID_PARAMETER:
                            throw new MsiInstallationSupportException("An invalid parameter is passed to the function.");
                        case WINDOWS_MESSAGE_CODES.ERROR_INSTALL_FAILURE:
                        case WINDOWS_MESSAGE_CODES.ERROR_INSTALL_CANCELLED:
                            throw new MsiInstallationCancelledException("Fatal install error or user cancelled installation.");
                        case WINDOWS_MESSAGE_CODES.ERROR_INSTALL_IN_PROGRESS:
                            throw new MsiInstallationInstallInProgressException(UITranslator.GetString(InspireStringKeys.Global_InstallInProgressMessage));
                        default:
                            throw new MsiInstallationSupportException(String.Format(CultureInfo.InvariantCulture, "Windows Code {0} is an unhandled code type.", ret));
                    }
                }
            }
            finally
            {
                ChangeInspireSetupProperty(productCode, SUPPRESSDETECTINSPIREPROCPROP, "0");
            }
        }

        /// <summary>
        /// Is a feature installed?  Strictly speaking, this only passes a query to
        /// Windows Installer Service...
        /// </summary>
        /// <param name="feature">MSI feature to query.</param>
        /// <returns>True if the feature is installed; false otherwise.</returns>
        private static bool FeatureInstalled(string feature)
        {
            return FeatureInstalled(GetProductCode(INSPIRE_UPGRADE_CODE), feature);
        }

        private static bool FeatureInstalled(string productCode, string feature)
        {
            // For example, an advertised feature returns 1 and reaches the default branch, so it
            // throws rather than reporting false; INSTALLSTATE_UNKNOWN (-1) throws the same way.
            INSTALLSTATE state = MsiQueryFeatureState(productCode, feature);
            switch (state)
            {
                case INSTALLSTATE.INSTALLSTATE_LOCAL:
                case INSTALLSTATE.INSTALLSTATE_SOURCE:
                    return true;
                case INSTALLSTATE.INSTALLSTATE_ABSENT:
                    return false;
                default:
                    throw new MsiInstallationSupportException(String.Format(CultureInfo.InvariantCulture, "Invalid Install State return during Feature Lookup.  Return Code = {0}.", state));
            }
        }

        // REFERENCE NOTES
        // SAMPLES
        // //MsiEnumRelatedProducts
        // http://pinvoke.net/default.aspx/msi.msienumrelatedproducts
        // http://msdn.microsoft.com/en-us/library/aa370014%28VS.85%29.aspx

        // //MsiGetProductInfo
        // http://pinvoke.net/default.aspx/msi/MsiGetProductInfo.html

        // //RESOURCES
        // http://msdn.microsoft.com/en-us/library/aa372867%28VS.85%29.aspx
        // http://msdn.microsoft.com/en-us/library/aa369536%28VS.85%29.aspx
        // http://msdn.microsoft.com/en-us/library/aa368768%28VS.85%29.aspx
        // http://msdn.microsoft.com/en-us/library/aa367467%28VS.85%29.aspx

        internal static string GetProductCode(string upgradeCode)
        {

            // Product Code might be appended by "\0" or more.
            StringBuilder pc = new StringBuilder(PRODUCT_CODE_LENGTH + 2);

            // Index 0 asks only for the first product registered under the upgrade code, and any
            // others are ignored. The 40-character buffer leaves room beyond the 38-character
            // code.
            WINDOWS_MESSAGE_CODES ret = MsiEnumRelatedProducts(upgradeCode, 0, 0, pc);

            // Based on documenation at:
            // http://msdn.microsoft.com/en-us/library/aa370014%28VS.85%29.aspx
            switch (ret)
            {
                case WINDOWS_MESSAGE_CODES.ERROR_SUCCESS:
                    {
                        // A success code with any length other than 38 is treated as not found, so
                        // a short or padded string is never returned as a product code.
                        if (pc.Length == PRODUCT_CODE_LENGTH)
                        {
                            return pc.ToString();
                        }
                        throw new MsiProductCodeException(string.Format(CultureInfo.InvariantCulture, "Unable to find Product Code based on Upgrade Code {0}.", upgradeCode));
                    }
                case WINDOWS_MESSAGE_CODES.ERROR_BAD_CONFIGURATION:
                    {
                        throw new MsiProductCodeException(string.Format(CultureInfo.InvariantCulture, "The configuration data is corrupt.  Windows Return Value = {0}.", ret));
                    }
                case WINDOWS_MESSAGE_CODES.ERROR_INVALID_PARAMETER:
                    {
                        throw new MsiProductCodeException(string.Format(CultureInfo.InvariantCulture, "An invalid parameter was passed to the function.  Windows Return Value = {0}.", ret));
                    }
                // ERROR_NO_MORE_ITEMS at index 0 means no installed product carries this upgrade
                // code.
                case WINDOWS_MESSAGE_CODES.ERROR_NO_MORE_ITEMS:
                    {
                        throw new MsiProductCodeException(string.Format(CultureInfo.InvariantCulture, "Unable to find Product Code based on Upgrade Code {0}.", upgradeCode));
                    }
                default:
                    {
                        throw new MsiProductCodeException(string.Format(CultureInfo.InvariantCulture, "Invalid Return Code for Windows State. Unhandled Return Code = {0}.", ret));
                    }
            }
        }

        private static string GetProductLocalPackage(string productCode)
        {
            // 512 characters of room for the cached package path; a longer path makes the call
            // return a nonzero code, which is thrown as an exception below.
            int len = 512;
            StringBuilder sb = new StringBuilder(len);
            // LocalPackage is the path of the product's cached copy of its .msi file, the database
            // that ChangeInspireSetupProperty edits.
            WINDOWS_MESSAGE_CODES winCode = (WINDOWS_MESSAGE_CODES)MsiGetProductInfo(productCode, INSTALLPROPERTY_LOCALPACKAGE, sb, ref len);

            if (winCode != WINDOWS_MESSAGE_CODES.ERROR_SUCCESS)
            {
                throw new MsiInstallationSupportException(string.Format(CultureInfo.InvariantCulture, "MsiGetProductInfo returned error code {0}.", winCode.ToString()));
            }

            return sb.ToString();
        }

        private static void ChangeInspireSetupProperty(string productCode, string property, string value)
        {
            // Direct mode opens the database for writing; the mode travels in the pointer-sized
            // persist argument, hence the IntPtr wrapper.
            const int MSIOPENDATABASEMODE_DIRECT = 2;

            IntPtr zeroPointer = new IntPtr(MSIOPENDATABASEMODE_DIRECT);

            IntPtr msiHandle = IntPtr.Zero;
            IntPtr viewHandle = IntPtr.Zero;
            IntPtr recordHandle = IntPtr.Zero;

            try
            {
                string inspireLocalPackage = GetProductLocalPackage(productCode);

                // ERROR_OPEN_FAILED (110) is singled out as the silent permission case, while
                // every other failure code becomes a generic exception.
                WINDOWS_MESSAGE_CODES winCode = MsiOpenDatabase(inspireLocalPackage, zeroPointer, out msiHandle);
                if (winCode == WINDOWS_MESSAGE_CODES.ERROR_OPEN_FAILED)
                {
                    throw new SilentMsiPermissionIssueException("Error opening msi database -- probably a permissions issue.");
                }
                if (winCode != WINDOWS_MESSAGE_CODES.ERROR_SUCCESS)
                {
                    throw new MsiInstallationSupportException(string.Format(CultureInfo.InvariantCulture, "MsiOpenDatabase returned error code {0}.", winCode.ToString()));
                }

                if (msiHandle != IntPtr.Zero)
                {
                    // The "?" is bound to field 1 of the record created below, so the value
                    // argument lands in the Value column of the SUPPRESSDETECTINSPIREPROCESS row.
                    const string openViewQuery = "UPDATE Property SET Value = ? WHERE Property = 'SUPPRESSDETECTINSPIREPROCESS'";

                    winCode = MsiDatabaseOpenView(msiHandle, openViewQuery, out viewHandle);
                    if (winCode != WINDOWS_MESSAGE_CODES.ERROR_SUCCESS)
                    {
                        throw new MsiInstallationSupportException(String.Format(CultureInfo.InvariantCulture, "MsiDatabaseOpenView returned error code {0}.", winCode.ToString()));
                    }

                    // One field is enough for the single "?" placeholder in the query.
                    recordHandle = MsiCreateRecord(1);
                    if (msiHandle == IntPtr.Zero)
                    {
                        throw new MsiInstallationSupportException(String.Format(CultureInfo.InvariantCulture, "MsiCreateRecord failed to return a valid record handle."));
                    }

                    winCode = MsiRecordSetString(recordHandle, 1, value.ToString());
                    if (winCode != WINDOWS_MESSAGE_CODES.ERROR_SUCCESS)
                    {
                        throw new MsiInstallationSupportException(String.Format(CultureInfo.InvariantCulture, "MsiRecordSetString returned error code {0}.", winCode.ToString()));
                    }

                    // Executing the view performs the UPDATE; the change reaches the package file
                    // only after MsiDatabaseCommit below.
                    winCode = MsiViewExecute(viewHandle, recordHandle);
                    if (winCode != WINDOWS_MESSAGE_CODES.ERROR_SUCCESS)
                    {
                        throw new MsiInstallationSupportException(String.Format(CultureInfo.InvariantCulture, "MsiViewExecute returned error code {0}.", winCode.ToString()));
                    }

                    winCode = MsiViewClose(viewHandle);
                    if (winCode != WINDOWS_MESSAGE_CODES.ERROR_SUCCESS)
                    {
                        throw new MsiInstallationSupportException(String.Format(CultureInfo.InvariantCulture, "MsiViewClose returned error code {0}.", winCode.ToString()));
                    }

                    if (msiHandle != IntPtr.Zero)
                    {
                        winCode = MsiDatabaseCommit(msiHandle);
                        if (winCode != WINDOWS_MESSAGE_CODES.ERROR_SUCCESS)
                        {
                            throw new MsiInstallationSupportException(String.Format(CultureInfo.InvariantCulture, "MsiDatabaseCommit returned error code {0}.", winCode.ToString()));
                        }
                    }
                }
            }
            finally
            {
                // Handles are closed in reverse order of opening, record then view then database,
                // and each one only if it was obtained; a nonzero close code throws from here.
                WINDOWS_MESSAGE_CODES closeCode = WINDOWS_MESSAGE_CODES.ERROR_SUCCESS;

                if (recordHandle != IntPtr.Zero)
                {
                    closeCode = MsiCloseHandle(recordHandle);
                    if (closeCode != WINDOWS_MESSAGE_CODES.ERROR_SUCCESS)
                    {
                        throw new MsiInstallationSupportException(String.Format(CultureInfo.InvariantCulture, "MsiCloseHandle(record) returned error code {0}.", closeCode.ToString()));
                    }
                }

                if (viewHandle != IntPtr.Zero)
                {
                    closeCode = MsiCloseHandle(viewHandle);
                    if (closeCode != WINDOWS_MESSAGE_CODES.ERROR_SUCCESS)
                    {
                        throw new MsiInstallationSupportException(String.Format(CultureInfo.InvariantCulture, "MsiCloseHandle(view) returned error code {0}.", closeCode.ToString()));
                    }
                }

                if (msiHandle != IntPtr.Zero)
                {
                    closeCode = MsiCloseHandle(msiHandle);
                    if (closeCode != WINDOWS_MESSAGE_CODES.ERROR_SUCCESS)
                    {
                        throw new MsiInstallationSupportException(String.Format(CultureInfo.InvariantCulture, "MsiCloseHandle(msiHandle) returned error code {0}.", closeCode.ToString()));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Thrown for unexpected Windows Installer codes and unknown features; InstallRequestedFeature
    /// does not catch it, so callers receive it directly.
    /// </summary>
    public class MsiInstallationSupportException : ApplicationException
    {
        public MsiInstallationSupportException(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public MsiInstallationSupportException(string message) : base(message)
        {
        }

        public MsiInstallationSupportException()
        {
        }
    }

    /// <summary>
    /// Raised only by GetProductCode, so callers can tell a missing or unreadable product code
    /// apart from install failures.
    /// </summary>
    public class MsiProductCodeException : ApplicationException
    {
        public MsiProductCodeException()
        {
        }

        public MsiProductCodeException(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public MsiProductCodeException(string message) : base(message)
        {
        }
    }
}
