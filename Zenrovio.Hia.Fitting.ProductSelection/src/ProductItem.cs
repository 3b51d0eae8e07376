/*
 * Holds one selectable product entry with its ID, text, feature list, optional image and earmold
 * configuration, and reports changes through PropertyChanged. Selecting an entry raises
 * PropertyChanged and then calls the Action<ProductItem> given at construction, so outside code
 * can react, for example by clearing the selection on sibling entries. ProductItems is a
 * collection of such entries whose OnProductSelected has that same callback signature. Only Image,
 * EarmoldConfig and IsSelected can change after construction; ID, Text and Features are fixed by
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
    public class ProductItem : IIdentifiable, INotifyPropertyChanged, IGroupItem
    {
        /*************************************************************************/
        /*  Private Member Variables                                             */
        /*************************************************************************/
        private string[]                    _features;
        private int                         _ID;
        private Image                       _image;
        private string                      _text;
        private List<IGroupItem>            _SubItems;
        private bool                        _isSelected;
        private readonly bool               _isSelectable = true;

        /// <summary>
        /// Runs only when IsSelected goes from false to true; when null, selection only raises
        /// PropertyChanged.
        /// </summary>
        private Action<ProductItem>         _isSelectedEvent;

        private AudiologyEarmoldConfig      _earmoldConfig = AudiologyEarmoldConfig.Empty;

        /*************************************************************************/
        /*  Constructor                                                          */
        /*************************************************************************/

        public ProductItem(int id, string text, string[] features, Action<ProductItem> isSelectedEvent)
        {
            _isSelectedEvent = isSelectedEvent;
            // This overload has no image and uses an empty earmold config; loading only sets
            // fields, so construction raises no PropertyChanged and never calls the selection
            // callback.
            LoadLocalizedVariables(id, text, features, null, AudiologyEarmoldConfig.Empty);
        }

        public ProductItem(int id, string text, string[] features, Image image,
                           Action<ProductItem> isSelectedEvent,
                           AudiologyEarmoldConfig earmoldConfig)
        {
            _isSelectedEvent = isSelectedEvent;
            LoadLocalizedVariables(id, text, features, image, earmoldConfig);
        }

        /*************************************************************************/
        /*  Public Members                                                       */
        /*************************************************************************/

        /// <summary>
        /// Get/Set the Is Product Item Selected Flag.  Will invoke the
        /// selection Action event when the flag is set true
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }

            set
            {
                // Assigning the current value again does nothing, so re-selecting a selected item
                // does not call the callback a second time.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnNotifyPropertyChanged("IsSelected");

                    //Only when selecting this ProductItem
                    if (value == true && _isSelectedEvent != null)
                    {
                        // The callback runs after PropertyChanged, so handlers see the new state.
                        // Clearing the flag never calls it, so a handler that sets other items to
                        // false cannot start a chain of callbacks.
                        _isSelectedEvent(this);
                    }
                }
            }
        }

        /// <summary>
        /// Unique ID of this ProductItem
        /// </summary>
        public int ID
        {
            get { return _ID; }
        }

        /// <summary>
        /// Feature associated to this ProductItem
        /// </summary>
        public string[] Features
        {
            get { return _features; }
        }

        /// <summary>
        /// Image (if any) assciated to this ProductItem
        /// </summary>
        public Image Image 
        {
            get { return _image; }
            // No equality check here, so assigning the same image again still raises
            // PropertyChanged.
            set
            {
                _image = value;
                OnNotifyPropertyChanged("Image");
            }
        }

        /// <summary>
        /// Text associated to this ProductItem
        /// </summary>
        public string Text 
        {
            get { return _text; }
        }

        public AudiologyEarmoldConfig EarmoldConfig
        {
            get { return _earmoldConfig; }
            set
            {
                // Like Image, this raises PropertyChanged on every assignment, whether or not the
                // value changed.
                _earmoldConfig = value;
                OnNotifyPropertyChanged("EarmoldConfig");
            }
        }

        /*************************************************************************/
        /*  Private Members                                                      */
        /*************************************************************************/

        private void LoadLocalizedVariables(int id, string text, string[] features, Image image, AudiologyEarmoldConfig earmoldConfig)
        {
            _ID = id;
            _text = text;
            _features = features;
            _image = image;
            _earmoldConfig = earmoldConfig;
        }

        public List<IGroupItem> SubItems
        {
            get { return _SubItems; }
        }

        public bool IsSelectable
        {
            get { return _isSelectable; }
        }

        public bool IsCrosDevice { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnNotifyPropertyChanged(string propertName)
        {
            if (PropertyChanged != null)
            {
                // The name is passed through as given, so it must match the property name exactly
                // for bound listeners to refresh.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertName));
            }
        }

        public string GetIdentifiableName()
        {
            // Invariant culture keeps the digits in the same form in every locale, for example
            // Text "Alpha" with ID 42 gives "Alpha - 42".
            return string.Format(CultureInfo.InvariantCulture, "{0} - {1}", Text, ID.ToString(CultureInfo.InvariantCulture));
        }
    }
}
