/*
 * A user control that creates its own ReadonlyAudiogramViewModel as DataContext and passes each
 * new AudiogramData value to it for decoding. ReadonlyAudiogramData is the plain carrier of the
 * bytes and their format.
 */
using Zenrovio.AudiogramModule.Data;
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    public partial class ReadonlyAudiogramViewer : UserControl
    {
        public static readonly DependencyProperty AudiogramDataProperty =
        DependencyProperty.Register("AudiogramData",
                                    typeof(ReadonlyAudiogramData),
                                    typeof(ReadonlyAudiogramViewer),
                                    new PropertyMetadata(OnAudiogramDataChanged));

        public ReadonlyAudiogramData AudiogramData
        {
            get => (ReadonlyAudiogramData)GetValue(AudiogramDataProperty);
            set => SetValue(AudiogramDataProperty, value);
        }

        private static void OnAudiogramDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            var control = d as ReadonlyAudiogramViewer;
            if (control != null)
            {
                var dataContext = control.DataContext as ReadonlyAudiogramViewModel;
                // Passes the data on only while the DataContext is still a
                // ReadonlyAudiogramViewModel and the bytes are non-empty. Null or empty data
                // leaves the shown curves as they were instead of clearing them. Changing the
                // bytes inside the same ReadonlyAudiogramData instance does not reload.
                if ((dataContext != null) && (control.AudiogramData != null) && (control.AudiogramData.AudiogramByteData != null) && (control.AudiogramData.AudiogramByteData.Length > 0))
                {
                    dataContext.SetAudiogramData(control.AudiogramData.AudiogramByteData, control.AudiogramData.AudiogramDataFormat);
                }
            }
        }

        public ReadonlyAudiogramViewer()
        {
            InitializeComponent();

            // A locally set DataContext overrides any inherited one, so the change callback finds
            // the view model type it expects.
            DataContext = new ReadonlyAudiogramViewModel();

        }
    }

    public class ReadonlyAudiogramData
    {
        public byte[] AudiogramByteData { get; set; }
        public int AudiogramDataFormat { get; set; }
    }
}
