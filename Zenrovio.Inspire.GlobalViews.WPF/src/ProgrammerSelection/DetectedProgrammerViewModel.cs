/*
 * Wraps one detected programmer for display and selection. The constructor stores the display
 * strings and flags and derives the programmer type by parsing the handle. Availability, the
 * unavailable reason and the firmware version are read from properties in the handle on every get,
 * and they raise no change notification. Selection is gated by availability and raises
 * SelectedChanged before PropertyChanged, which lets an owning list react to clicks.
 */
using System;
using System.ComponentModel;
using System.Text;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Windows;
using Zenrovio.Framework;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    public class DetectedProgrammerViewModel : INotifyPropertyChanged
    {


        /// <summary>
        /// Derived from the handle by the constructor rather than passed in.
        /// </summary>
        ProgrammerType _programmerType;
        private string _Handle;
        private bool _IsSelected;
        private bool _IsHiPro;
        private bool _IsHiPro2;
        private string _ExtraInfo;
        private string _SerialNumber;
        private string _Name;
        private string _Type;
        private bool _IsWireless;

        public event EventHandler SelectedChanged;

        public DetectedProgrammerViewModel(string type, string name, string serial, string extraInfo, string handle, bool isHiPro, bool isHiPro2, bool isSelected, bool isWireless)
        {
            // Uses the handle parameter directly, because the Handle property has not been
            // assigned yet at this point.
            this.ProgrammerType = DetermineProgrammerType(handle);
                
            this.Type = type;
            this.Name = name;
            this.SerialNumber = serial;
            this.ExtraInfo = extraInfo;
            this.Handle = handle;
            this.IsHiPro = isHiPro;
            this.IsHiPro2 = isHiPro2;
            this.IsWireless = isWireless;
            // Assigned last because its setter reads AvailableForUse, which parses this.Handle. If
            // it ran earlier, the availability check would see a null handle.
            this.IsSelected = isSelected;
        }

        public static ProgrammerType DetermineProgrammerType(string handle)
        {
            // A handle the parser cannot read yields null, and that maps to
            // ProgrammerType.Undefined.
            ProgrammerHandleInfo info = ProgrammerHandleParser.ParseHandle(handle, false);
            if (info == null)
                return ProgrammerType.Undefined;

            return info.ProgrammerType;
        }

        public ProgrammerType ProgrammerType
        {
            get { return _programmerType; }
            set
            {
                if (this._programmerType != value)
                {
                    this._programmerType = value;
                    this.OnPropertyChanged("ProgrammerType");
                }
            }
        }

        public string Handle
        {
            get { return _Handle; }
            // Set once by the constructor and raises no notification.
            private set { _Handle = value; }
        }


        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {

                // A request to select an unavailable programmer becomes false. If the programmer
                // is already unselected, nothing is raised at all.
                if (!this.AvailableForUse)
                    value = false;

                if (this._IsSelected != value)
                {
                    this._IsSelected = value;

                    // The event is raised before PropertyChanged, and only when the value really
                    // changes.
                    if (SelectedChanged != null)
                        SelectedChanged(this, EventArgs.Empty);

                    this.OnPropertyChanged("IsSelected");
                }


            }
        }

        public bool IsHiPro
        {
            get { return _IsHiPro; }
            private set
            {
                if (_IsHiPro != value)
                {
                    _IsHiPro = value;
                    this.OnPropertyChanged("IsHiPro");
                }
            }
        }

        public bool IsHiPro2
        {
            get { return _IsHiPro2; }
            private set
            {
                if (_IsHiPro2 != value)
                {
                    _IsHiPro2 = value;
                    this.OnPropertyChanged("IsHiPro2");
                }
            }
        }

        public string ExtraInfo
        {
            get { return _ExtraInfo; }
            private set
            {
                if (_ExtraInfo != value)
                {
                    _ExtraInfo = value;
                    this.OnPropertyChanged("ComPort");
                }
            }
        }

        public string SerialNumber
        {
            get { return _SerialNumber; }
            private set
            {
                if (_SerialNumber != value)
                {
                    _SerialNumber = value;
                    this.OnPropertyChanged("SerialNumber");
                }
            }
        }

        public string Name
        {
            get { return _Name; }
            private set
            {
                if (_Name != value)
                {
                    _Name = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }

        public string Type
        {
            get { return _Type; }
            private set
            {
                if (_Type != value)
                {
                    _Type = value;
                    this.OnPropertyChanged("Type");
                }
            }
        }

        public bool IsWireless
        {
            get { return _IsWireless; }
            set {
                if (_IsWireless != value)
                {
                    _IsWireless = value;
                    OnPropertyChanged("IsWireless");
                }
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion


        /// <summary>
        /// Has three outcomes. Null means the programmer is available or is not a BLE type. Empty
        /// means the handle carries no reason key. Otherwise it returns the text translated from
        /// that key.
        /// </summary>
        public string UnavailableReason
        {
            get
            {
                if (AvailableForUse == false && _programmerType.IsBLEProgrammer())

                {
                    string key = ProgrammerHandleParser.FindProgrammerProperty("reasonfornotvalidstringkey", this.Handle);
                    if (string.IsNullOrEmpty(key))
                        return string.Empty;
                    return AudiologyTranslator.GetString(key);
                }
                return null;
            }
        }

        public bool AvailableForUse
        {
            get
            {
                bool availableForUse;
                // Boolean.TryParse ignores case, so a "valid" property of "false" or "False" marks
                // the programmer unavailable. A missing property or text that is not a boolean
                // counts as available.
                if (!Boolean.TryParse(ProgrammerHandleParser.FindProgrammerProperty("valid", this.Handle), out availableForUse))
                    return true;

                return availableForUse;
            }
        }

        public bool ShowFirmwareToolTip
        {
            get
            {
                // True only for these four BLE types; every other type, including Undefined,
                // returns false.
                switch (_programmerType)
                {
                    case ProgrammerType.BLEProgrammer:
                    case ProgrammerType.BLEProgrammer2:
                    case ProgrammerType.BLEProgrammer2Classic:
                    case ProgrammerType.BLEProgrammer2BAND:
                        return true;
                }

                return false;
            }
        }

        public string FirmwareVersion
        {
            get
            {
                string firmwareVersion = ProgrammerHandleParser.FindProgrammerProperty("FirmwareVersion", this.Handle);


                // A handle without a FirmwareVersion property gives empty text, not a bare label.
                if (string.IsNullOrEmpty(firmwareVersion))
                {
                    return string.Empty;
                }
                
                // For a version of "2.0", the result is the translated label followed by " 2.0".
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FIRMWARE_VERSION) + " " + firmwareVersion;

            }
        }
    }
}
