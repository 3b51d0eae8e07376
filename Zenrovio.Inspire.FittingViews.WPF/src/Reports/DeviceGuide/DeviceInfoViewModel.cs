/*
 * Holds a device's name, a has-device flag and its image for binding in the device guide. Each
 * setter goes through SetProperty from PropertyChangedViewModel with the property's name written
 * as a literal string, so renaming a property also means updating that string, or else bindings
 * will not see the change.
 */
using System.Windows.Media;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    public class DeviceInfoViewModel : PropertyChangedViewModel
    {
        private string _DeviceName;
        public string DeviceName
        {
            get
            {
                return _DeviceName;
            }
            set
            {
                SetProperty(ref _DeviceName, value, "DeviceName");
            }
        }

        private bool _HasDevice;
        public bool HasDevice
        {
            get
            {
                return _HasDevice;
            }
            set
            {
                SetProperty(ref _HasDevice, value, "HasDevice");
            }
        }

        private ImageSource _DeviceImage;

        public ImageSource DeviceImage
        {
            get { return _DeviceImage; }
            set
            {
                SetProperty(ref _DeviceImage, value, "DeviceImage");
            }
        }
    }
}
