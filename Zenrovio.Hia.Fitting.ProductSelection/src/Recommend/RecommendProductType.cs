/*
 * Describes one recommendable product type with a fixed ID, name and description and a Selected
 * flag that views can observe through PropertyChanged. Only Selected can change after
 * construction. Unlike the accessory type it holds no images and needs no disposal.
 */
using System.ComponentModel;

namespace Zenrovio.Hia.Fitting.ProductSelection.Recommend
{
    public class RecommendProductType : INotifyPropertyChanged
    {
        #region Fields (4)
        private readonly int _id;
        private readonly string _name;
        private readonly string _description;
        private bool _selected = false;
        #endregion

        #region Constructor (2)
        /// <summary>
        /// Leaves Selected false; use the four-argument overload to start selected.
        /// </summary>
        public RecommendProductType(int id, string name, string description)
        {
            _id = id;
            _name = name;
            _description = description;
        }

        public RecommendProductType(int id, string name, string description, bool selected)
        {
            _id = id;
            _name = name;
            _description = description;
            _selected = selected;
        }
        #endregion

        #region Properties (4)
        public int ID
        {
            get { return _id; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Description
        {
            get { return _description; }
        }

        public bool Selected
        {
            get { return _selected; }
            set 
            { 
                _selected = value;
                // Raised on every set, even when the value does not change, so handlers may see
                // repeated notifications.
                OnNotifyPropertyChanged("Selected");
            }
        }
        #endregion

        /// <summary>
        /// UnKnown is 0, the default of an int, and 3 and 4 have no name, so casting those IDs
        /// gives unnamed values.
        /// </summary>
        public enum RecommendProductTypeID
        {
            UnKnown = 0,
            LatestWireless = 1,
            LatestWired = 2,
            LatestBluetoothWireless = 5
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnNotifyPropertyChanged(string propertyName)
        {
            // No subscribers means a null event field, so the check avoids a
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this,
                                new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
