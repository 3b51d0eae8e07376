/*
 * Holds one keyed brush and keeps it in step with its XAML text. Setting Brush serializes it with
 * XamlWriter, and setting XAML parses the text back into a Brush with XamlReader. Each setter
 * raises change notifications for both properties, so a view bound to either one refreshes.
 */
using System.Windows.Markup;
using System.Windows.Media;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.Main.Dialogs.LiveStyleGuide
{
    public class BrushEditorViewModel : ViewModelBase
    {
        public BrushEditorViewModel(string key, Brush brush)
        {
            Key = key;
            Brush = brush;
        }

        public string Key { get; set; }

        public Brush Brush
        {
            get
            {
                return _brush;
            }
            set
            {
                // This is a reference comparison, so assigning the same brush instance again skips
                // re-serializing it.
                if (_brush != value)
                {
                    _brush = value;
                    // The Brush getter already returns the new value here, because _brush was
                    // assigned on the line before.
                    _xaml = XamlWriter.Save(Brush);
                    RaisePropertyChanged("XAML");
                    RaisePropertyChanged("Brush");
                }
            }
        }

        public string XAML
        {
            get
            {
                return _xaml;
            }
            set
            {
                if (_xaml != value)
                {
                    _xaml = value;
                    // The parsed object must be a Brush, or the cast throws an
                    // InvalidCastException.
                    _brush = (Brush)XamlReader.Parse(_xaml);
                    RaisePropertyChanged("Brush");
                    RaisePropertyChanged("XAML");
                }
            }
        }

        #region Members

        private Brush _brush;
        private string _xaml;

        #endregion
    }
}
