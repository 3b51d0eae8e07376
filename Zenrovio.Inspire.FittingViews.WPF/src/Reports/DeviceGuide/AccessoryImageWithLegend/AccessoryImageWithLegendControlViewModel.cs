/*
 * Holds the title, legend text and image selection for an accessory picture in the device guide,
 * raising change notifications for each. The image path is never set directly: choosing an
 * ImageType maps it to a file name and builds a pack URI into this assembly's DeviceGuide images
 * folder, which becomes UriSource.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.AccessoryImageWithLegend
{
    public class AccessoryImageWithLegendControlViewModel : PropertyChangedViewModel
    {
        /// <summary>
        /// Starts as Undefined with UriSource null; assigning Undefined again is no change, so
        /// UriSource stays null until a different type is set.
        /// </summary>
        private AccessoryImageType _imageType = AccessoryImageType.Undefined;
        private string _uriSource;
        private IEnumerable<string> _legendItems;
        private string _title;

        public AccessoryImageType ImageType
        {
            get { return _imageType; }
            set
            {
                // Recomputes the URI only when SetProperty returns true, so repeated assignments
                // of the same type skip the lookup.
                if (!SetProperty(ref _imageType, value, () => ImageType)) return;
                RefreshUriSource();
            }
        }

        private void RefreshUriSource()
        {
            // Any exception is swallowed, leaving UriSource at its previous value.
            try
            {
                UriSource = GetUriSourceFromImageType(ImageType);
            }
            catch (Exception)
            {
            }
        }

        public string UriSource
        {
            get { return _uriSource; }
            // Private setter: only RefreshUriSource changes it, reached through the ImageType
            // setter.
            private set { SetProperty(ref _uriSource, value, () => UriSource); }
        }

        public IEnumerable<string> LegendItems
        {
            get { return _legendItems; }
            set { SetProperty(ref _legendItems, value, () => LegendItems); }
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value, () => Title); }
        }

        /// <summary>
        /// For RemoteMic the result is this format with SurfLink-RemoteMic.jpg put in place of {0},
        /// a pack URI that resolves to a resource compiled into this assembly rather than a file on
        /// disk.
        /// </summary>
        private static string GetUriSourceFromImageType(AccessoryImageType type)
        {
            var sourceFileName = GetFileNameFromImageType(type);
            const string uriSourceFormat = @"pack://application:,,,/Zenrovio.Inspire.FittingViews.WPF;component/"
                                           + @"Reports/DeviceGuide/Images/{0}";
            string uriSource = string.Format(uriSourceFormat, sourceFileName);
            return uriSource;
        }

        private static string GetFileNameFromImageType(AccessoryImageType type)
        {
            switch (type)
            {
                case AccessoryImageType.Media:
                    return "SurfLink-Media.jpg";

                case AccessoryImageType.Mobile:
                    return "SurfLink-Mobile2.jpg";

                case AccessoryImageType.MobileAnswerScreen:
                    return "SurfLink-Mobile2-AnswerScreen.jpg";

                case AccessoryImageType.RemoteAdvanced:
                    return "SurfLink-TruLink-Remote-Advanced.jpg";

                case AccessoryImageType.RemoteBasic:
                    return "SurfLink-TruLink-Remote-Basic.jpg";

                case AccessoryImageType.RemoteMic:
                    return "SurfLink-RemoteMic.jpg";

                case AccessoryImageType.MiniMobile:
                    return "SurfLink-MiniMobile.jpg";

                case AccessoryImageType.ParisMfa:
                    return "Paris-MFA-DeviceGuide.jpg";

                case AccessoryImageType.StarLinkRemote:
                    return "StarLink-Remote-Control-2.0.jpg";

                case AccessoryImageType.ParisRemote:
                    return "Paris-Remote-Advanced.jpg";

                case AccessoryImageType.ParisTvs:
                    return "Paris-TV-DeviceGuide.jpg";

                case AccessoryImageType.MiniRemoteMic:
                    return "MiniMic-DeviceGuide.jpg";

                case AccessoryImageType.NuanceTableMic:
                    return "NuanceTableMic.jpg";

                // Types without a case, Undefined included, map to string.Empty, leaving the URI
                // pointing at the Images folder itself rather than at a file.
                default:
                    return string.Empty;

            }
        }
    }
}
