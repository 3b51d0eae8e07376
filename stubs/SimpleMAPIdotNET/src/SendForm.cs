// Stand-in for the SimpleMAPI.NET library's send form, which no registry serves: Show opens the mail program's own send dialog with the recipients, subject and text filled in (Simple MAPI, through the Win32Mapi stand-in).
namespace SimpleMAPIdotNET
{
    /// <summary>
    /// A message to compose in the mail program: "to" and "cc" take addresses separated by ';', empty or null ones are
    /// left out.
    /// </summary>
    public class SendForm
    {
        private readonly string _to;
        private readonly string _cc;
        private readonly string _subject;
        private readonly string _body;

        public SendForm(string to, string cc, string subject, string body)
        {
            _to = to;
            _cc = cc;
            _subject = subject;
            _body = body;
        }

        /// <summary>The MAPI result of the last Show, 0 when the mail program took the message.</summary>
        public int Result { get; private set; }

        public void Show()
        {
            Win32Mapi.Mapi mapi = new Win32Mapi.Mapi();
            AddRecipients(mapi, _to, false);
            AddRecipients(mapi, _cc, true);
            Result = mapi.Send(_subject ?? string.Empty, _body ?? string.Empty);
        }

        private static void AddRecipients(Win32Mapi.Mapi mapi, string addresses, bool cc)
        {
            foreach (string address in (addresses ?? string.Empty).Split(';'))
            {
                if (address.Trim().Length > 0)
                {
                    mapi.AddRecip(address.Trim(), address.Trim(), cc);
                }
            }
        }
    }
}
