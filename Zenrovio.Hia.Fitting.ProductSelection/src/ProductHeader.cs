/*
 * A header entry that groups product sub-items under an id, text and string key, with an optional
 * image. Id, text and key are set once through the constructors, and only Image raises
 * PropertyChanged when it changes. OnProductSelected clears IsSelected on every selected sub-item
 * other than the one passed in.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using System.Globalization;
using System.Drawing;
using System.ComponentModel;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
    public class ProductHeader : IIdentifiable, INotifyPropertyChanged, IGroupItem
    {
        private int m_ID;
        private Image m_image;
        private string m_text;
        private bool m_IsSelectable;
        private List<IGroupItem> m_SubItems;
        private string m_headerStringKey;

        public event PropertyChangedEventHandler PropertyChanged;

        public ProductHeader(int id, string text, string headerStringKey)
        {
            LoadLocalizedVariables(id, text, headerStringKey, null);
            m_SubItems = new List<IGroupItem>();
        }
        public ProductHeader(int id, string text, string headerStringKey, Image image)
        {
            LoadLocalizedVariables(id, text, headerStringKey, image);
            m_SubItems = new List<IGroupItem>();
        }

        public void OnProductSelected(ProductItem item)
        {
            // Comparison with item is by reference, so a different object holding equal data is
            // still deselected; changing IsSelected does not modify the SubItems list, so
            // enumerating this lazy query while clearing flags does not throw.
            var unselectableItems = SubItems.Where(i => i.IsSelected && i != item);
            foreach (var unselectableItem in unselectableItems)
            {
                unselectableItem.IsSelected = false;
            }
        }

        /// <summary>
        /// True if the item is selected, false otherwise.
        /// </summary>
        public bool IsSelected { get; set; }
        /// <summary>
        /// ID and Text are read-only after construction, so GetIdentifiableName returns the same
        /// string for the object's whole lifetime.
        /// </summary>
        public int ID
        {
            get { return this.m_ID; }
        }
        public Image Image
        {
            get { return m_image; }
            set
            {
                m_image = value;
                OnNotifyPropertyChanged("Image");
            }
        }
        public string Text
        {
            get { return this.m_text; }
        }
        /// <summary>
        /// Shared by both constructors; the short constructor passes a null image. No
        /// PropertyChanged is raised here, since no handler can be attached yet.
        /// </summary>
        private void LoadLocalizedVariables(int id, string text, string headerStringKey, Image image)
        {
            m_ID = id;
            m_text = text;
            m_image = image;
            m_headerStringKey = headerStringKey;
        }
        public List<IGroupItem> SubItems
        {
            get { return m_SubItems; }
        }
        public bool IsSelectable
        {
            get { return m_IsSelectable; }
        }
        public string HeaderStringKey
        {
            get
            {
                return this.m_headerStringKey;
            }
        }

        /// <summary>
        /// Gets a name that can represent the unique nature of this object.
        /// </summary>
        public string GetIdentifiableName()
        {
            // For example, Text "Custom" and ID 12 give "Custom - 12"; the invariant culture keeps
            // the number's format independent of the user's locale.
            return string.Format(CultureInfo.InvariantCulture, "{0} - {1}", Text, ID.ToString(CultureInfo.InvariantCulture));
        }

        private void OnNotifyPropertyChanged(string propertName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertName));

        }

    }
}
