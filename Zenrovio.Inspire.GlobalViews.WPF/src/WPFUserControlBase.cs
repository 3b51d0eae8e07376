/*
 * User control base carrying an overridable FormTitle backed by _FormTitle and a settable Windows
 * Forms ParentForm reference.
 */
using System.Windows;
using System.Windows.Controls;


namespace Zenrovio.Inspire.GlobalViews.WPF
{
    public class WPFUserControlBase : UserControl
    {
        protected string _FormTitle;

        public WPFUserControlBase() { }

        public System.Windows.Forms.Form ParentForm { get; set; }

        public virtual string FormTitle
        {
            get { return _FormTitle; }
            set { _FormTitle = value; }
        }
    }
}
