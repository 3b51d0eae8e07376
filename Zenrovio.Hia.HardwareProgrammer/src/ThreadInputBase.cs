using System.Reflection;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Base object to store common elements needed for all threads.  Threads may add additional 
    /// information in derived objects.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class ThreadInputBase
    {
        private string _threadName = string.Empty;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ThreadName"></param>
        public ThreadInputBase(string ThreadName)
        {
            // Null is stored as given; StartThread then assigns it to Thread.Name, which leaves
            // the thread without a name.
            this._threadName = ThreadName;
        }

        #region Properties
        /// <summary>
        /// Name of the thread
        /// </summary>
        public string ThreadName
        {
            get
            {
                return _threadName;
            }
        }
        #endregion
    }
}
