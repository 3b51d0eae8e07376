// Stand-in for the Win32Mapi wrapper library, which no registry serves: it hands a message to the mail program through Windows Simple MAPI (MAPISendMail in mapi32.dll).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Win32Mapi
{
    public class Mapi
    {
        private const int MAPI_TO = 1;
        private const int MAPI_CC = 2;
        private const int MAPI_LOGON_UI = 0x00000001;
        private const int MAPI_DIALOG = 0x00000008;

        private readonly List<MapiRecipDesc> _recipients = new List<MapiRecipDesc>();
        private readonly List<string> _attachments = new List<string>();

        /// <summary>Forgets the recipients and attachments of the last message.</summary>
        public void Reset()
        {
            _recipients.Clear();
            _attachments.Clear();
        }

        /// <summary>Adds a recipient by name, or by name and address; cc makes it a copy recipient.</summary>
        public void AddRecip(string name, string address, bool cc)
        {
            _recipients.Add(new MapiRecipDesc
            {
                recipClass = cc ? MAPI_CC : MAPI_TO,
                name = name,
                address = string.IsNullOrEmpty(address) ? null : "SMTP:" + address
            });
        }

        public void Attach(string filePath)
        {
            _attachments.Add(filePath);
        }

        /// <summary>
        /// Opens the mail program's send dialog with the message; returns the MAPI result, 0 on success.
        /// </summary>
        public int Send(string subject, string noteText)
        {
            var recipSize = Marshal.SizeOf(typeof(MapiRecipDesc));
            var fileSize = Marshal.SizeOf(typeof(MapiFileDesc));
            var recips = Marshal.AllocHGlobal(recipSize * Math.Max(1, _recipients.Count));
            var files = Marshal.AllocHGlobal(fileSize * Math.Max(1, _attachments.Count));
            try
            {
                for (int i = 0; i < _recipients.Count; i++)
                {
                    Marshal.StructureToPtr(_recipients[i], recips + i * recipSize, false);
                }
                for (int i = 0; i < _attachments.Count; i++)
                {
                    var file = new MapiFileDesc { position = -1, path = _attachments[i], name = Path.GetFileName(_attachments[i]) };
                    Marshal.StructureToPtr(file, files + i * fileSize, false);
                }
                var message = new MapiMessage
                {
                    subject = subject,
                    noteText = noteText,
                    recipCount = _recipients.Count,
                    recips = _recipients.Count > 0 ? recips : IntPtr.Zero,
                    fileCount = _attachments.Count,
                    files = _attachments.Count > 0 ? files : IntPtr.Zero
                };
                return MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);
            }
            finally
            {
                for (int i = 0; i < _recipients.Count; i++)
                {
                    Marshal.DestroyStructure(recips + i * recipSize, typeof(MapiRecipDesc));
                }
                for (int i = 0; i < _attachments.Count; i++)
                {
                    Marshal.DestroyStructure(files + i * fileSize, typeof(MapiFileDesc));
                }
                Marshal.FreeHGlobal(recips);
                Marshal.FreeHGlobal(files);
            }
        }

        /// <summary>No session is kept open between sends, so this only forgets the message.</summary>
        public void Logoff()
        {
            Reset();
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr uiParam, MapiMessage message, int flags, int reserved);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiRecipDesc
        {
            public int reserved;
            public int recipClass;
            public string name;
            public string address;
            public int eIDSize;
            public IntPtr entryID;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiFileDesc
        {
            public int reserved;
            public int flags;
            public int position;
            public string path;
            public string name;
            public IntPtr type;
        }
    }
}
