/*
 * Converts between Windows account names and SID strings through advapi32 P/Invoke. GetSid calls
 * LookupAccountName twice, once to learn buffer sizes and once to fill an unmanaged SID buffer,
 * then converts that SID to its string form. GetName goes the other way: it parses the string into
 * a SID, sizes and fills the name and domain buffers with two LookupAccountSid calls, and joins
 * the results. Failures throw a plain Exception carrying the Win32 error text.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace Zenrovio.Inspire.Framework.Remoting
{
    public class SidTranslator
    {
        /// <summary>
        /// Well-known SIDs are the same on every Windows system, so resolving names from them
        /// avoids hard-coding account names that differ by OS language.
        /// </summary>
        public const string SID_EVERYONE = "S-1-1-0";
        public const string SID_LOCALSYSTEM = "S-1-5-18";
        public const string SID_USERS = "S-1-5-32-545";

        /// <summary>
        /// CharSet.Auto picks the Unicode entry point on Windows NT-based systems. SetLastError
        /// lets Marshal.GetLastWin32Error read the failure code after each call.
        /// </summary>
        [DllImport("advapi32.dll",
            CharSet = CharSet.Auto,
            SetLastError = true)]
        private static extern bool LookupAccountSid(
            [In, MarshalAs(UnmanagedType.LPTStr)] string systemName,
            IntPtr sid,
            [Out, MarshalAs(UnmanagedType.LPTStr)] StringBuilder name,
            ref int cbName,
            StringBuilder referencedDomainName,
            ref int cbReferencedDomainName,
            out int use);

        [DllImport("advapi32.dll",
             CharSet = CharSet.Auto,
             SetLastError = true)]
        public static extern bool LookupAccountName(
            [In, MarshalAs(UnmanagedType.LPTStr)] string systemName,
            [In, MarshalAs(UnmanagedType.LPTStr)] string accountName,
            IntPtr sid,
            ref int cbSid,
           StringBuilder referencedDomainName,
            ref int cbReferencedDomainName,
            out int use);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool ConvertSidToStringSid(
            IntPtr sid,
           [In, Out, MarshalAs(UnmanagedType.LPTStr)] ref string pStringSid);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool ConvertStringSidToSid(
        [In, MarshalAs(UnmanagedType.LPTStr)] string pStringSid,
           ref IntPtr sid);

        /// <summary>
        /// Each read performs a fresh native lookup, and nothing is cached.
        /// </summary>
        public static string EveryoneGroupName => GetName(SID_EVERYONE);
        public static string SystemGroupName => GetName(SID_LOCALSYSTEM);
        public static string UsersGroupName => GetName(SID_USERS);

        /// <summary>
        /// return the non-localized SID for a given username
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetSid(string name)
        {
            var SID = IntPtr.Zero;
            var cbSid = 0;
            var cchReferencedDomainName = 0;
            StringBuilder ReferencedDomainName = new StringBuilder();
            var peUse = 0;
            var rc = 0;
            var sid = "";
            //Call LookupAccountName to get buffer sizes.
            LookupAccountName(null, name, SID, ref cbSid, ReferencedDomainName, ref cchReferencedDomainName, out peUse);

            // The sizing call passes zero-sized buffers, so it is expected to fail and leave 122
            // as the last error. Any other code throws at this point.
            rc = Marshal.GetLastWin32Error();
            if (rc != 122)
                throw new Exception(new Win32Exception(rc).Message);
            // cbSid and cchReferencedDomainName now hold the sizes reported by the first call, so
            // these buffers match what the second call needs.
            ReferencedDomainName = new StringBuilder(cchReferencedDomainName);
            SID = Marshal.AllocHGlobal(cbSid);
            if (!LookupAccountName(null, name, SID, ref cbSid, ReferencedDomainName, ref cchReferencedDomainName, out peUse))
            {
                rc = Marshal.GetLastWin32Error();
                // The unmanaged SID buffer is freed on every exit path, both before each throw and
                // before the return.
                Marshal.FreeHGlobal(SID);
                throw new Exception(new Win32Exception(rc).Message);
            }
            if (!ConvertSidToStringSid(SID, ref sid))
            {
                rc = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(SID);
                throw new Exception(new Win32Exception(rc).Message);
            }
            Marshal.FreeHGlobal(SID);
            return sid;
        }

        public static string GetName(string sid)
        {
            var SID = IntPtr.Zero;
            var cbSid = 0;
            var cchReferencedDomainName = 0;
            var ReferencedDomainName = new StringBuilder();
            var Name = new StringBuilder();
            var peUse = 0;
            // ConvertStringSidToSid allocates the binary SID itself and returns its pointer in
            // SID.
            if (!ConvertStringSidToSid(sid, ref SID))
            {
                var rc0 = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(SID);
                throw new Exception(new Win32Exception(rc0).Message);
            }

            //Call LookupAccountSid first to get the necessary buffer sizes.
            LookupAccountSid(null, SID, Name, ref cbSid, ReferencedDomainName, ref cchReferencedDomainName, out peUse);
            //If the call fails due to insufficient buffer, the buffer sizes are set.  So the first failure is expected.
            ReferencedDomainName = new StringBuilder(cchReferencedDomainName);
            // cbSid is passed as the name buffer size, so after the first LookupAccountSid call it
            // holds the length the account name needs.
            Name = new StringBuilder(cbSid);
            if (!LookupAccountSid(null, SID, Name, ref cbSid, ReferencedDomainName, ref cchReferencedDomainName, out peUse))
            {
                var rc2 = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(SID);
                throw new Exception(new Win32Exception(rc2).Message);
            }
            Marshal.FreeHGlobal(SID);
            // Joins domain, a backslash and the name; for example, a domain of BUILTIN and a name
            // of Users give BUILTIN\Users.
            return ReferencedDomainName + "\\" + Name;
        }
    }
}
