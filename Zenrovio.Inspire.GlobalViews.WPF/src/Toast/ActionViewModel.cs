/*
 * Holds display data for one recorded action shown in the toast session lists. Only the selection
 * state raises change notification, so list bindings can highlight one row. The other properties
 * are plain auto-properties that bindings read once unless something else signals a refresh.
 */
using System;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    public class ActionViewModel : PropertyChangedViewModel, IActionViewModel
    {
        private bool _IsSelected;

        public object OfficeSystemObject { get; set; }
        public DateTime CreateDate { get; set; }
        public String Description { get; set; }
        public Side Side { get; set; }

        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    // Notifies only when the value actually changes, so clearing every row and
                    // then selecting one raises events only for rows whose state flipped.
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public bool ShouldSwapFit { get; set; }
        public Side DisplaySide { get; set; }
        public bool IsFirstActionInSession { get; set; }

        public string ShortDate
        {
            // Formatted from CreateDate with the current culture's short date pattern on every
            // read.
            get { return CreateDate.ToShortDateString(); }
        }

        public String CreateTime { get; set; }
        public String UserInitials { get; set; }
        public String CustomDescription { get; set; }
        public Boolean HasCustomDescription { get; set; }

        public String ProductName { get; set; }
        public String OfficeSystemItemTypeLabel { get; set; }
        public Boolean IsFitting { get; set; }
        public Boolean IsOrder { get; set; }

        public ActionViewModel Sibling { get; set; }
    }
}
