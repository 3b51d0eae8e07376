/*
 * Code-behind for a data options view, plus two one-way value converters. The converters turn a
 * DbStatus binding value into an icon visibility and into a status label. The view itself only
 * loads its XAML. Both converters are meant for bindings, and they throw if a binding tries to
 * write a value back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Zenrovio.PatientBase.Config;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Options
{
    /// <summary>
    /// Interaction logic for DataOptionsView.xaml
    /// </summary>
    public partial class DataOptionsView : UserControl
    {
        public DataOptionsView()
        {
            InitializeComponent();
        }
    }

    #region ValueConverters

    /// <summary>
    /// Convert from Database State to the visibility of an icon
    /// </summary>
    public class DatabaseStateToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// These visibilities are settable so that each binding can choose its own visibilities.
        /// With the constructor defaults, the icon is visible only for the in-use group.
        /// </summary>
        public Visibility OnInUse { get; set; }
        public Visibility OnPending { get; set; }
        public Visibility OnNotInUse { get; set; }

        public DatabaseStateToVisibilityConverter()
        {
            OnInUse = Visibility.Visible;
            OnPending = Visibility.Hidden;
            OnNotInUse = Visibility.Hidden;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is a direct cast, so a binding value that is not a DbStatus throws instead of
            // falling back to a default.
            var dbState = (DbStatus)value;

            // Error is grouped with InUse. XmlError and every other status except NotInUse fall
            // through to OnPending. With the defaults, DbStatus.Error gives Visible and
            // DbStatus.NotInUse gives Hidden.
            return dbState == DbStatus.InUse ||
                   dbState == DbStatus.Error
                   ? OnInUse
                   : dbState == DbStatus.NotInUse
                       ? OnNotInUse
                       : OnPending;
        }

        /// <summary>
        /// Both converters are one-way, so a TwoWay binding that writes back through them fails.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// converts database state to a db type string
    /// </summary>
    public class DatabaseStateToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var dbState = (DbStatus)value;

            switch (dbState)
            {
                case DbStatus.InUse:
                    return PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.User_Activated);
                // NotInUse gets no label. The two error states return fixed, untranslated text.
                // Any status that is not listed gets the translated pending label.
                case DbStatus.NotInUse:
                    return String.Empty;
                case DbStatus.Error:
                    return "DB ERROR";
                case DbStatus.XmlError:
                    return "XML ERROR";
                default:
                    return PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.Maintenance_ChangeSessionRoot_Pending);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    #endregion
}
