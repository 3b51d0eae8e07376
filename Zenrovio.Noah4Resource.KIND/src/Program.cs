using System;
using System.Windows.Forms;

namespace Zenrovio.Noah4Resource.KIND
{
    /// <summary>
    /// Main is empty, so running this assembly does nothing beyond loading it.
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
