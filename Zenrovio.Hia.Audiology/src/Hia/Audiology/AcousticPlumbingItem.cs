/*
 * Models one acoustic plumbing item as an observable record for UI binding. Each settable property
 * compares the new value with its backing field and, only when they differ, stores it and raises
 * PropertyChanged with its own name. TubeSizeString, IsOpen and IsEarhook are computed on each
 * read and raise no event of their own. Equals and GetHashCode cover most stored properties, and
 * ErrorString dumps the values behind the acoustic model. The category and default flags are what
 * AcousticPlumbingCategories, AcousticPlumbingCategory and AcousticPlumbingItems read to group
 * items and pick defaults.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Zenrovio.Hia.Audiology
{
    public class AcousticPlumbingItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Goes through the setter; since the field starts at 0, an id of 0 raises nothing, and any
        /// other id raises an event that no handler can yet have subscribed to.
        /// </summary>
        public AcousticPlumbingItem(int Id)
        {
            this.Id = Id;
        }

        private int _id;
        public int Id
        {
            get { return _id; }
            set
            {
                // The inequality guard keeps repeated assignments of the same value silent, so
                // bound views refresh only on real changes; every setter below repeats this guard.
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged("Id");
                }
            }
        }


        private string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                // String != compares contents, so assigning an equal but distinct string instance
                // raises nothing.
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Builds one line per value, joined by Environment.NewLine with no trailing newline;
        /// booleans and enums print through their default ToString, e.g. "IsOpen:  True". IsOpen is
        /// the inverse of IsOccluded, so those two lines always show opposite values.
        /// </summary>
        public string ErrorString()
        {
            return 
                "ModelMeasurementSet:  " + ModelMeasurementSet + Environment.NewLine + 
                "HasAdrsData:  " + HasAdrsData + Environment.NewLine + 
                "AdrsModelMeasurementSet:  " + AdrsModelMeasurementSet + Environment.NewLine + 
                "MdaIndex:  " + MdaIndex + Environment.NewLine + 
                "EarhookAndFilterValue:  " + EarhookAndFilterValue + Environment.NewLine + 
                "OccludedType:  " + OccludedType + Environment.NewLine + 
                "IsOccluded:  " + IsOccluded + Environment.NewLine + 
                "IsOpen:  " + IsOpen + Environment.NewLine + 
                "IsThinTube:  " + IsThinTube;
        }
        private int _modelMeasurementSet;
        public int ModelMeasurementSet
        {
            get { return _modelMeasurementSet; }
            set
            {
                if (_modelMeasurementSet != value)
                {
                    _modelMeasurementSet = value;
                    OnPropertyChanged("ModelMeasurementSet");
                }
            }
        }

        

        private bool _hasAdrsData;
        public bool HasAdrsData
        {
            get { return _hasAdrsData; }
            set
            {
                if (_hasAdrsData != value)
                {
                    _hasAdrsData = value;
                    OnPropertyChanged("HasAdrsData");
                }
            }
        }

        private int _adrsModelMeasurementSet;
        public int AdrsModelMeasurementSet
        {
            get { return _adrsModelMeasurementSet; }
            set
            {
                if (_adrsModelMeasurementSet != value)
                {
                    _adrsModelMeasurementSet = value;
                    OnPropertyChanged("AdrsModelMeasurementSet");
                }
            }
        }

        /// <summary>
        /// Unsigned, unlike the other numeric properties; the hash folds it in through GetHashCode
        /// rather than XOR-ing the value directly.
        /// </summary>
        private uint _mdaIndex;
        public uint MdaIndex
        {
            get { return _mdaIndex; }
            set
            {
                if (_mdaIndex != value)
                {
                    _mdaIndex = value;
                    OnPropertyChanged("MdaIndex");
                }
            }
        }

        private int _earhookAndFilterValue;
        public int EarhookAndFilterValue
        {
            get { return _earhookAndFilterValue; }
            set
            {
                if (_earhookAndFilterValue != value)
                {
                    _earhookAndFilterValue = value;
                    OnPropertyChanged("EarhookAndFilterValue");
                }
            }
        }

        /// <summary>
        /// Stored separately from IsOccluded; IsOpen reads only IsOccluded, not this value.
        /// </summary>
        private OccludedType _occludedType;
        public OccludedType OccludedType
        {
            get { return _occludedType; }
            set
            {
                if (_occludedType != value)
                {
                    _occludedType = value;
                    OnPropertyChanged("OccludedType");
                }
            }
        }

        /// <summary>
        /// Neither Equals nor GetHashCode looks at the connector, so items differing only here
        /// compare equal.
        /// </summary>
        private AcousticPlumbingConnector _connector;
        public AcousticPlumbingConnector AcousticPlumbingConnector
        {
            get { return _connector; }
            set
            {
                if (_connector != value)
                {
                    _connector = value;
                    OnPropertyChanged("AcousticPlumbingConnector");
                }
            }
        }

        private AcousticPlumbingIconType _icon;
        public AcousticPlumbingIconType Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                if (_icon != value)
                {
                    _icon = value;
                    OnPropertyChanged("Icon");
                }
            }
        }

        /// <summary>
        /// AcousticPlumbingItems.FittingDefault returns the first item with this flag, and
        /// AcousticPlumbingCategory marks its category as default when a category-default item also
        /// carries it.
        /// </summary>
        private bool _isFittingDefault;
        public bool IsFittingDefault
        {
            get { return _isFittingDefault; }
            set
            {
                if (_isFittingDefault != value)
                {
                    _isFittingDefault = value;
                    OnPropertyChanged("IsFittingDefault");
                }
            }
        }

        /// <summary>
        /// AcousticPlumbingItems.ManufacturingDefault returns the first item with this flag set.
        /// </summary>
        private bool _isMfgDefault;
        public bool IsMfgDefault
        {
            get { return _isMfgDefault; }
            set
            {
                if (_isMfgDefault != value)
                {
                    _isMfgDefault = value;
                    OnPropertyChanged("IsMfgDefault");
                }
            }
        }

        /// <summary>
        /// Read by both category classes: AcousticPlumbingCategories checks it only on the first
        /// item of each category, AcousticPlumbingCategory on every matching item.
        /// </summary>
        private bool _IsCategoryDefault;
        public bool IsCategoryDefault
        {
            get { return _IsCategoryDefault; }
            set
            {
                if (_IsCategoryDefault != value)
                {
                    _IsCategoryDefault = value;
                    OnPropertyChanged("IsCategoryDefault");
                }
            }
        }

        /// <summary>
        /// Drives IsOpen, which is always its inverse.
        /// </summary>
        private bool _isOccluded;
        public bool IsOccluded
        {
            get { return _isOccluded; }
            set
            {
                if (_isOccluded != value)
                {
                    _isOccluded = value;
                    OnPropertyChanged("IsOccluded");
                }
            }
        }

        private int _displayOrder;
        public int DisplayOrder
        {
            get { return _displayOrder; }
            set
            {
                if (_displayOrder != value)
                {
                    _displayOrder = value;
                    OnPropertyChanged("DisplayOrder");
                }
            }
        }

        /// <summary>
        /// Doubles as the translation key for TubeSizeString when IsThinTube is set.
        /// </summary>
        private string _stringKey;
        public string StringKey
        {
            get
            {
                return _stringKey;
            }
            set
            {
                if (_stringKey != value)
                {
                    _stringKey = value;
                    OnPropertyChanged("StringKey");
                }
            }
        }

        /// <summary>
        /// Thin-tube items translate their own StringKey; every other item gets the text of one
        /// fixed key, so all earhook items show the same size whatever their StringKey. Changing
        /// IsThinTube or StringKey raises events under those names only, never under this one.
        /// </summary>
        public string TubeSizeString
        {
            get
            {
                if (IsThinTube)
                {
                    return PCTranslator.GetString(string.Format(CultureInfo.InvariantCulture, "{0}", StringKey));
                }
                return PCTranslator.GetString("PC_ACOUSTIC_OPTION_TUBE_SIZE_NUMBER_13");
            }
        }

        /// <summary>
        /// Matched against AcousticPlumbingCategory.Id to place the item in a category, and used by
        /// AcousticPlumbingCategories to decide which ids get a category at all.
        /// </summary>
        private int _acousticPlumbingItemCategory;
        /// <summary>
        /// AcousticPlumbingCategory for this individual API member
        /// </summary>
        public int AcousticPlumbingItemCategory
        {
            get
            {
                return _acousticPlumbingItemCategory;
            }
            set
            {
                if (_acousticPlumbingItemCategory != value)
                {
                    _acousticPlumbingItemCategory = value;
                    OnPropertyChanged("AcousticPlumbingItemCategory");
                }
            }
        }

        /// <summary>
        /// AcousticPlumbingCategories takes this from the first item of each category as the
        /// category's string key, so a different key on later items of that category has no effect
        /// there.
        /// </summary>
        private string _categoryStringKey;
        /// <summary>
        /// the string key for this individual API category
        /// </summary>
        public string CategoryStringKey
        {
            get
            {
                return _categoryStringKey;
            }
            set
            {
                if (_categoryStringKey != value)
                {
                    _categoryStringKey = value;
                    OnPropertyChanged("CategoryStringKey");
                }
            }
        }

        /// <summary>
        /// Drives both TubeSizeString and IsEarhook.
        /// </summary>
        private bool _isThinTube;
        public bool IsThinTube
        {
            get { return _isThinTube; }
            set
            {
                if (_isThinTube != value)
                {
                    _isThinTube = value;
                    OnPropertyChanged("IsThinTube");
                }
            }
        }

        private bool _supportsIntegratedRealEarMeasurements;
        public bool SupportsIntegratedRealEarMeasurements
        {
            get { return _supportsIntegratedRealEarMeasurements; }
            set
            {
                if (_supportsIntegratedRealEarMeasurements != value)
                {
                    _supportsIntegratedRealEarMeasurements = value;
                    OnPropertyChanged("SupportsIntegratedRealEarMeasurements");
                }
            }
        }

        /// <summary>
        /// True if the API item in question is a default used in fittings of pedias in that group
        /// </summary>
        private bool _isPediatricFittingDefaultGroup1;
        public bool IsPediatricFittingDefaultGroup1
        {
            get { return _isPediatricFittingDefaultGroup1; }
            set
            {
                if (_isPediatricFittingDefaultGroup1 != value)
                {
                    _isPediatricFittingDefaultGroup1 = value;
                    OnPropertyChanged("IsPediatricFittingDefaultGroup1");
                }
            }
        }

        /// <summary>
        /// True if the API item in question is a default used in fittings of pedias in that group
        /// </summary>
        private bool _isPediatricFittingDefaultGroup2;
        public bool IsPediatricFittingDefaultGroup2
        {
            get { return _isPediatricFittingDefaultGroup2; }
            set
            {
                if (_isPediatricFittingDefaultGroup2 != value)
                {
                    _isPediatricFittingDefaultGroup2 = value;
                    OnPropertyChanged("IsPediatricFittingDefaultGroup2");
                }
            }
        }

        /// <summary>
        /// True if the API item in question is a default used in fittings of pedias in that group
        /// </summary>
        private bool _isPediatricFittingDefaultGroup3;
        public bool IsPediatricFittingDefaultGroup3
        {
            get { return _isPediatricFittingDefaultGroup3; }
            set
            {
                if (_isPediatricFittingDefaultGroup3 != value)
                {
                    _isPediatricFittingDefaultGroup3 = value;
                    OnPropertyChanged("IsPediatricFittingDefaultGroup3");
                }
            }
        }

        /// <summary>
        /// Returned by ToString and compared in Equals.
        /// </summary>
        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        private string _categoryName;
        public string CategoryName
        {
            get { return _categoryName; }
            set
            {
                if (_categoryName != value)
                {
                    _categoryName = value;
                    OnPropertyChanged("CategoryName");
                }
            }
        }

        /// <summary>
        /// Left out of Equals and GetHashCode, like the connector.
        /// </summary>
        private string _parameterSetXml;
        public string ParameterSetXml
        {
            get { return _parameterSetXml; }
            set
            {
                if (_parameterSetXml != value)
                {
                    _parameterSetXml = value;
                    OnPropertyChanged("ParameterSetXml");
                }
            }
        }


        /// <summary>
        /// Derived on each read; bindings to IsOpen or IsEarhook get no change notice, since events
        /// carry only the stored property's name.
        /// </summary>
        public bool IsOpen => (IsOccluded == false);

        public bool IsEarhook => (IsThinTube == false);

        /// <summary>
        /// Returns empty instead of null so display code always receives a string.
        /// </summary>
        public override string ToString()
        {
            return Name ?? string.Empty;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Exact-type check: an instance of a subclass never equals an instance of this class.
            if (obj.GetType() != typeof(AcousticPlumbingItem))
            {
                return false;
            }

            return Equals((AcousticPlumbingItem)obj);
        }

        public bool Equals(AcousticPlumbingItem obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Compares every stored property except AcousticPlumbingConnector and ParameterSetXml;
            // strings use content equality through the static Equals, which also treats two nulls
            // as equal.
            return obj.Id == Id
                && Equals(obj.Description, Description)
                && obj.ModelMeasurementSet == ModelMeasurementSet
                && obj.HasAdrsData.Equals(HasAdrsData)
                && obj.AdrsModelMeasurementSet == AdrsModelMeasurementSet
                && obj.MdaIndex == MdaIndex
                && obj.EarhookAndFilterValue == EarhookAndFilterValue
                && Equals(obj.Icon, Icon)
                && obj.IsFittingDefault.Equals(IsFittingDefault)
                && obj.IsMfgDefault.Equals(IsMfgDefault)
                && obj.IsCategoryDefault.Equals(IsCategoryDefault)
                && obj.IsOccluded.Equals(IsOccluded)
                && obj.DisplayOrder == DisplayOrder
                && Equals(obj.StringKey, StringKey)
                && obj.AcousticPlumbingItemCategory == AcousticPlumbingItemCategory
                && Equals(obj.CategoryStringKey, CategoryStringKey)
                && obj.IsThinTube.Equals(IsThinTube)
                && Equals(obj.Name, Name)
                && Equals(obj.CategoryName, CategoryName)
                && obj.SupportsIntegratedRealEarMeasurements == SupportsIntegratedRealEarMeasurements
                && obj.OccludedType == OccludedType
                && obj.IsPediatricFittingDefaultGroup1 == IsPediatricFittingDefaultGroup1
                && obj.IsPediatricFittingDefaultGroup2 == IsPediatricFittingDefaultGroup2
                && obj.IsPediatricFittingDefaultGroup3 == IsPediatricFittingDefaultGroup3;
        }

        /// <summary>
        /// Folds in the same properties Equals compares, so equal items hash alike; because all of
        /// them are settable, an item changed while held as a hash set entry or dictionary key is
        /// no longer found. Example: Id 2 with a null Description gives 2*397 ^ 0 = 794 after the
        /// first step.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var result = Id;
                result = (result * 397) ^ (Description != null ? Description.GetHashCode() : 0);
                result = (result * 397) ^ ModelMeasurementSet;
                result = (result * 397) ^ AdrsModelMeasurementSet;
                result = (result * 397) ^ HasAdrsData.GetHashCode();
                result = (result*397) ^ MdaIndex.GetHashCode();
                result = (result * 397) ^ EarhookAndFilterValue;
                result = (result * 397) ^ Icon.GetHashCode();
                result = (result * 397) ^ AcousticPlumbingItemCategory;
                result = (result * 397) ^ (StringKey != null ? StringKey.GetHashCode() : 0);
                result = (result*397) ^ DisplayOrder;
                result = (result*397) ^ IsOccluded.GetHashCode();
                result = (result*397) ^ IsFittingDefault.GetHashCode();
                result = (result*397) ^ IsMfgDefault.GetHashCode();
                result = (result*397) ^ IsCategoryDefault.GetHashCode();
                result = (result*397) ^ IsThinTube.GetHashCode();
                result = (result * 397) ^ SupportsIntegratedRealEarMeasurements.GetHashCode();
                result = (result * 397) ^ OccludedType.GetHashCode();
                result = (result * 397) ^ IsPediatricFittingDefaultGroup1.GetHashCode();
                result = (result * 397) ^ IsPediatricFittingDefaultGroup2.GetHashCode();
                result = (result * 397) ^ IsPediatricFittingDefaultGroup3.GetHashCode();
                result = (result * 397) ^ (CategoryStringKey != null ? CategoryStringKey.GetHashCode() : 0);
                result = (result * 397) ^ (CategoryName != null ? CategoryName.GetHashCode() : 0);
                result = (result * 397) ^ (Name != null ? Name.GetHashCode() : 0);
                return result;
            }
        }

        #region INotifyPropertyChanged Members
        /// <summary>
        /// This event is fired when any property has changed and needs to be updated in the UI
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This is the method that is responsible for raising the PropertyChanged event.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing happens; the name passed must
            // match the property name exactly for bindings to refresh.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
