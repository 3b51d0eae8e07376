using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using global::Zenrovio.Hia.Audiology;
    using global::Zenrovio.Hia.Audiology.Instrument;
    using global::Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.RemoteBinding;
    using global::Zenrovio.Shared.Controls.WPF;

    /// <summary>
    ///     The view-centric model during the bookmarks process
    /// </summary>
    public class BookmarkState : DependencyObject
    {

        /// <summary>
        /// Shared by all bookmarks, so pins go through the list in order across every instance
        /// until the index is reset.
        /// </summary>
        private static string[] PushPinFileNames;
        private static int currentPushPinFileNameIndex = 0;

        // Using a DependencyProperty as the backing store for IsFavorite.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsFavoriteProperty = DependencyProperty.Register("IsFavorite", typeof(bool),
                                        typeof(BookmarkState), new FrameworkPropertyMetadata(false));

        // Using a DependencyProperty as the backing store for IsParameterSetActive.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsParameterSetActiveProperty =
            DependencyProperty.Register("IsParameterSetActive", typeof(bool), typeof(BookmarkState), new FrameworkPropertyMetadata(false));

        static BookmarkState()
        {
            PushPinFileNames = new string[] { "pushpin1.png", "pushpin2.png", "pushpin3.png", "pushpin4.png", "pushpin5.png", "pushpin6.png", "pushpin7.png", "pushpin8.png", "pushpin9.png", "pushpin10.png" };
        }


        /// <summary>
        /// Resets the push pin file name index.  To be called once per each new view model, 
        /// so that first bookmark is always pin 1.
        /// </summary>
        public static void ResetPushPinFileNameIndex()
        {
            currentPushPinFileNameIndex = 0;
        }

        /// <summary>
        /// Cycles through the ten pins; the eleventh bookmark gets pin 1 again.
        /// </summary>
        private static string GetNextPushPinFileName()
        {
            var result = PushPinFileNames[currentPushPinFileNameIndex];
            currentPushPinFileNameIndex++;
                
            if (currentPushPinFileNameIndex >= PushPinFileNames.Length)
            {
                currentPushPinFileNameIndex = 0;
            }
            return result;
        }

        /// <summary>
        /// Every new bookmark takes the next pin, so building one for any purpose moves the shared
        /// index on.
        /// </summary>
        public BookmarkState()
        {
            string fileName = GetNextPushPinFileName();
            // The pack URI loads the pin image as a resource built into the FittingViews WPF
            // assembly.
            string uriString = string.Format(System.Globalization.CultureInfo.InvariantCulture, "pack://application:,,,/Zenrovio.Inspire.FittingViews.WPF;component/SubjectiveSpace/Images/{0}", fileName);
            this.PushPin = new System.Windows.Media.ImageSourceConverter().ConvertFromString(uriString) as System.Windows.Media.ImageSource;
        }

        public ImageSource PushPin { get; set; }

        /// <summary>
        ///     Gets or sets the ui object.
        /// </summary>
        /// <value>
        ///     The ui object.
        /// </value>
        public Object UIObject { get; set; }

        /// <summary>
        ///     Gets or sets the parent.
        /// </summary>
        /// <value>
        ///     The parent.
        /// </value>
        public Canvas Parent { get; set; }

        public double CenterY { get; set; }
        public double CenterX { get; set; }

        /// <summary>
        /// Position as a fraction of the parent canvas, so a bookmark can be placed again after the
        /// canvas is resized.
        /// </summary>
        public double XLocationRatio { get; set; }

        public double YLocationRatio { get; set; }

        /// <summary>
        /// Held only as the reference passed to SetCapturedInstrumentState, which is what the
        /// sound-space comparison reads back.
        /// </summary>
        public GenericPair<IResponseCurves> CapturedInstrumentState { get; private set; }

        /// <summary>
        ///     True if Bookmark was marked Favorite by the user.
        /// </summary>
        public bool IsFavorite
        {
            get { return (bool)GetValue(IsFavoriteProperty); }
            set { SetValue(IsFavoriteProperty, value); }
        }

        public bool IsParameterSetActive
        {
            get { return (bool)GetValue(IsParameterSetActiveProperty); }
            set { SetValue(IsParameterSetActiveProperty, value); }
        }

        /// <summary>
        ///     Sets the captured instrument state with the specified curves
        /// </summary>
        /// <param name="curves">The curves to use to capture the instrument state.</param>
        public void SetCapturedInstrumentState(GenericPair<IResponseCurves> curves)
        {
            this.CapturedInstrumentState = curves;
        }
    }
}
