/*
 * Turns a Side value into a Visibility: OnTrue when the bound side includes the side given as the
 * converter parameter, and OnFalse otherwise. ConvertBack throws, so bindings must be one way.
 */
using System;
using System.Globalization;
using System.Windows;
using Zenrovio.Hia.Audiology;
namespace Zenrovio.Inspire.Controls.General.WPF {
    public class SideMatchingVisibilityConverter : System.Windows.Data.IValueConverter {
        #region Properties

        private Visibility _OnTrue = Visibility.Visible;
        public Visibility OnTrue {
            get {
                return _OnTrue;
            }
            set {
                _OnTrue = value;
            }
        }

        /// <summary>
        /// Defaults to Hidden, which keeps the element's layout space, unlike Collapsed.
        /// </summary>
        private Visibility _OnFalse = Visibility.Hidden;
        public virtual Visibility OnFalse {
            get {
                return _OnFalse;
            }
            set {
                _OnFalse = value;
            }
        }

        #endregion

        #region IValueConverter members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {

            Zenrovio.Hia.Audiology.Side side = (Zenrovio.Hia.Audiology.Side)value;
            // The parameter must be a boxed Side, for example one given through x:Static. A plain
            // string parameter fails the cast.
            Zenrovio.Hia.Audiology.Side sideParam = (Zenrovio.Hia.Audiology.Side)parameter;

            if (side.IsSideIncluded(sideParam)) {
                return OnTrue;
            }

            return OnFalse;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }

        #endregion
    }
}
