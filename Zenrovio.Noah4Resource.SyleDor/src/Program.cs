using System;
using System.Windows.Forms;

namespace Zenrovio.Noah4Resource.SyleDor
{
    /// <summary>
    /// Main is empty, so running this assembly exits immediately.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {

        }
    }
}
