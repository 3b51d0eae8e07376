// Stand-in for the VXPLibrary COM HTML tooltip, which no registry serves: a tooltip that keeps its settings and HTML text and shows nothing (it has no renderer); it is not a COM object.
namespace VXPLibrary
{
    public enum VXPTooltipState
    {
        Hidden
    }

    public enum VXPTooltipTheme
    {
        Default
    }

    public enum VXPMouseClickResponse
    {
        None
    }

    /// <summary>The tooltip's HTML content.</summary>
    public class VXPQuickHTML
    {
        private string _sourceText;

        public void SetSourceText(string html)
        {
            _sourceText = html;
        }

        /// <summary>Lays the HTML out for drawing; nothing is drawn here.</summary>
        public void RecalculateLayout()
        {
        }
    }

    public class VXPTooltipClass
    {
        private readonly VXPQuickHTML _html = new VXPQuickHTML();

        /// <summary>Nothing is shown, so showing reports false.</summary>
        public virtual bool Show() { return false; }
        public virtual bool ShowAt(short X, short Y) { return false; }
        public virtual bool Hide(bool NoFadingEffect) { return true; }
        public virtual bool Create() { return true; }
        public virtual bool Destroy() { return true; }
        public virtual bool Subscribe(int uMsg) { return false; }
        public virtual bool UnSubscribe(int uMsg) { return false; }
        public virtual int DefWndProc(int uMsg, int wParam, int lParam) { return 0; }

        public virtual bool Autohide { get; set; }
        public virtual short FadeShow { get; set; }
        public virtual short FadeHide { get; set; }
        public virtual byte Transparency { get; set; }
        public virtual bool HasTail { get; set; }
        public virtual byte Round { get; set; }
        public virtual VXPTooltipState State { get { return VXPTooltipState.Hidden; } }
        public virtual bool HasBorder { get; set; }
        public virtual uint BorderColor { get; set; }
        public virtual bool HasShadow { get; set; }
        public virtual bool TraceMode { get; set; }
        public virtual bool ShowWhenEmpty { get; set; }

        /// <summary>The tooltip window; none is created.</summary>
        public virtual int hWnd { get { return 0; } }
        public virtual short FadeSound { get; set; }
        public virtual VXPTooltipTheme Theme { get; set; }
        public virtual VXPMouseClickResponse MouseClickResponse { get; set; }
        public virtual int SyncWnd { get; set; }
        public virtual VXPQuickHTML html { get { return _html; } }
    }
}
