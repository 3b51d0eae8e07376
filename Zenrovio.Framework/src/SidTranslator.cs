/*
 * Translates between Windows account names and SID strings through advapi32 calls, and exposes the
 * account names of three well-known SIDs. GetSid resolves a name to a binary SID and converts that
 * SID to its string form. GetName goes the other way: it parses the SID string, looks up the
 * account, and returns it as domain\name. Each lookup is called twice, first to learn the buffer
 * sizes and then to fill the buffers. Every failure is rethrown as a plain Exception carrying the
 * Win32 message.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Zenrovio.Framework
{
    public class SidTranslator
    {
        #region Constants
        public const string SID_EVERYONE = "S-1-1-0";
        public const string SID_LOCALSYSTEM = "S-1-5-18";
        public const string SID_USERS = "S-1-5-32-545";
        #endregion
        
        #region DLL Imports
        /// <summary>
        /// SetLastError = true on these imports is what lets Marshal.GetLastWin32Error read the
        /// error code straight after each call.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool LookupAccountSid(
            [In, MarshalAs(UnmanagedType.LPTStr)] string systemName,
            IntPtr sid,
            [Out, MarshalAs(UnmanagedType.LPTStr)] StringBuilder name,
            ref int cbName,
            StringBuilder referencedDomainName,
            ref int cbReferencedDomainName,
            out int use
            );

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool LookupAccountName(
            [In, MarshalAs(UnmanagedType.LPTStr)] string systemName,
            [In, MarshalAs(UnmanagedType.LPTStr)] string accountName,
            IntPtr sid,
            ref int cbSid,
            StringBuilder referencedDomainName,
            ref int cbReferencedDomainName,
            out int use
            );

        [DllImport("advapi32", CharSet = CharSet.Auto, SetLastError = true)]
        internal extern static bool ConvertSidToStringSid(
             IntPtr sid,
            [In, Out, MarshalAs(UnmanagedType.LPTStr)] ref System.String pStringSid);

        [DllImport("advapi32", CharSet = CharSet.Auto, SetLastError = true)]
        internal extern static bool ConvertStringSidToSid(
            [In, MarshalAs(UnmanagedType.LPTStr)] string pStringSid,
            ref IntPtr sid);
        #endregion DLL Imports
    

        #region Properties
        /// <summary>
        /// Each read of these properties runs a full GetName lookup, so it can throw and is never
        /// cached.
        /// </summary>
        public static string EveryoneGroupName
        {
            get { return GetName(SID_EVERYONE); }
        }

        public static string SystemGroupName
        {
            get { return GetName(SID_LOCALSYSTEM); }
        }

        public static string UsersGroupName
        {
            get { return GetName(SID_USERS); }
        }
        #endregion
        
        #region Statics
        public static string GetSid(string name)
        {
            IntPtr sid = IntPtr.Zero;
            int cbSid = 0;
            int refSize = 0;
            int not_used;
            StringBuilder refName = new StringBuilder();
            int error = 0;

            String strSid = "";

            // With a zero-size SID buffer, this first call is expected to fail and write the
            // required sizes into cbSid and refSize.
            LookupAccountName(null, name, sid, ref cbSid, refName, ref refSize, out not_used);
            error = Marshal.GetLastWin32Error();
            // Only the expected buffer-size error lets execution continue; any other code,
            // including success, throws here.
            if (error != 122)
            {
                throw new Exception((new Win32Exception(error)).Message);
            }

            refName = new StringBuilder(refSize);
            // This unmanaged buffer is released on both failure paths and again at the end, so
            // every exit frees it once.
            sid = Marshal.AllocHGlobal(cbSid);
            bool success = LookupAccountName(null, name, sid, ref cbSid, refName, ref refSize, out not_used);

            if (!success)
            {
                error = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(sid);
                throw new Exception((new Win32Exception(error)).Message);
            }

            // The API writes the textual form, such as S-1-5-32-545, into strSid.
            success = ConvertSidToStringSid(sid, ref strSid);

            if (!success)
            {
                error = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(sid);
                throw new Exception((new Win32Exception(error)).Message);
            }

            Marshal.FreeHGlobal(sid);

            return strSid;
        }

        public static string GetName(string sid)
        {
            IntPtr pSid = System.IntPtr.Zero;
            int cchName = 0;
            int cchReferencedDomainName = 0;
            int not_used = 0;
            StringBuilder sbReferencedDomainName = new StringBuilder();
            int error = 0;

            StringBuilder sbName = new StringBuilder();

            // Fails for text that is not in SID string form, and that error is thrown.
            bool success = ConvertStringSidToSid(sid, ref pSid);

            if (!success)
            {
                error = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(pSid);
                throw new Exception((new Win32Exception(error)).Message);
            }

            // The size variables are passed in crossed positions, so cchReferencedDomainName
            // receives the name length and cchName receives the domain length; the next two lines
            // size each buffer from the matching variable.
            success = LookupAccountSid(null, pSid, sbName, ref cchReferencedDomainName, sbReferencedDomainName, ref cchName, out not_used);

            sbReferencedDomainName = new StringBuilder(cchName);
            sbName = new StringBuilder(cchReferencedDomainName);

            success = LookupAccountSid(null, pSid, sbName, ref cchReferencedDomainName, sbReferencedDomainName, ref cchName, out not_used);

            if (!success)
            {
                error = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(pSid);
                throw new Exception((new Win32Exception(error)).Message);
            }

            Marshal.FreeHGlobal(pSid);
            // For example, a lookup that reports domain BUILTIN and name Users returns
            // BUILTIN\Users.
            return sbReferencedDomainName.ToString() + "\\" + sbName.ToString();
        }
        #endregion
    }
}
