namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Shared state that the custom windows consult: how many windows are open that do not
    /// work with them (counted by the callers that show such windows), and whether a third-party
    /// window is being shown, during which a TopMostDialog does not force itself on top.
    /// </summary>
    public class CustomWindowModalStateManager
    {
        private static readonly CustomWindowModalStateManager _instance = new CustomWindowModalStateManager();

        private readonly object _sync = new object();
        private int _incompatibleWindowCount;
        private int _thirdPartyWindowCount;

        private CustomWindowModalStateManager()
        {
        }

        public static CustomWindowModalStateManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// True between ShowThirdPartyWindowBegin and the matching ShowThirdPartyWindowEnd.
        /// </summary>
        internal bool IsThirdPartyWindowShowing
        {
            get
            {
                lock (_sync)
                {
                    return _thirdPartyWindowCount > 0;
                }
            }
        }

        public void IncrementIncompatibleWindowCount()
        {
            lock (_sync)
            {
                _incompatibleWindowCount++;
            }
        }

        public void DecrementIncompatibleWindowCount()
        {
            lock (_sync)
            {
                _incompatibleWindowCount--;
            }
        }

        public int GetIncompatibleWindowCount()
        {
            lock (_sync)
            {
                return _incompatibleWindowCount;
            }
        }

        public void ShowThirdPartyWindowBegin()
        {
            lock (_sync)
            {
                _thirdPartyWindowCount++;
            }
        }

        public void ShowThirdPartyWindowEnd()
        {
            lock (_sync)
            {
                _thirdPartyWindowCount--;
            }
        }
    }
}
