using System;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.Controls.General;

namespace Zenrovio.Inspire.CounselingTools.HearingLossSimulator
{
    /// <summary>
    ///     Extends the CheckBox control to provide easy access to iweb imagery.
    /// </summary>
    public partial class SoundIconCheckBox : CheckBox
    {

        #region DependancyProperties

        /// <summary>
        ///     Identifies the SoundIconPath dependency property.
        /// </summary>
        public static readonly DependencyProperty SoundIconPathProperty =
            DependencyProperty.Register("SoundIconPath", typeof(string), typeof(SoundIconCheckBox), 
            new FrameworkPropertyMetadata(
            new PropertyChangedCallback(SoundIconCheckBox.BaseImagePath_PropertyChanged)));

        /// <summary>
        ///     Identifies the BaseImagePath dependency property.
        /// </summary>
        public static readonly DependencyProperty BaseImagePathProperty =
            DependencyProperty.Register("BaseImagePath", typeof(string), typeof(SoundIconCheckBox), 
            new FrameworkPropertyMetadata(
            new PropertyChangedCallback(SoundIconCheckBox.BaseImagePath_PropertyChanged)));

        /// <summary>
        /// Defaults to Red. A change to it has no callback, so the icon path is recomputed only
        /// when one of the path properties changes.
        /// </summary>
        public static readonly DependencyProperty AudiogramColorProperty =
            DependencyProperty.Register("AudiogramColor", typeof(ColorSchemeColors), typeof(SoundIconCheckBox),
             new FrameworkPropertyMetadata(ColorSchemeColors.Red));

        #endregion

        #region public properties

        public ColorSchemeColors AudiogramColor
        {
            get { return (ColorSchemeColors)GetValue(AudiogramColorProperty); }
            set { SetValue(AudiogramColorProperty, value); }
        }


        /// <summary>
        ///     Gets or sets the path of the sound icon.
        /// </summary>
        public string SoundIconPath
        {
            get { return (string)GetValue(SoundIconPathProperty); }
            set { SetValue(SoundIconPathProperty, value); }
        }

        /// <summary>
        ///     Gets or sets the base image path. This path should not have any file extension.
        /// </summary>
        public string BaseImagePath
        {
            get { return (string)GetValue(BaseImagePathProperty); }
            set { SetValue(BaseImagePathProperty, value); }
        }

        #endregion public properties

        #region private members

        #region dependancy callbacks

        /// <summary>
        ///     Callback invoked when the BaseImagePath property is changed. Used to update the IWebConfig object
        ///     that adds a IWeb permission to the asset.
        /// </summary>
        /// <param name="sender">
        ///     The dependency object on which the property exists.
        /// </param>
        /// <param name="e">
        ///     The event arg instance containing the event data.
        /// </param>
        private static void BaseImagePath_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Both path properties share this callback, so setting SoundIconPath runs it again.
            // The recomputed path is rebuilt from BaseImagePath each time, so the repeated call
            // sets the same value and the recursion stops.
            SoundIconCheckBox uiElement = sender as SoundIconCheckBox;
            uiElement.UpdateSoundIconPath();
            WebIntegration.AddWebPermissionToUiElement(uiElement as FrameworkElement, uiElement.BaseImagePath);
        }
        #endregion dependancy callbacks

        private void UpdateSoundIconPath()
        {
            // The result depends on AudiogramColor and IsEnabled as they are at the moment the
            // path changes.
            SoundIconPath = GetImagePath(BaseImagePath);
        }

        /// <summary>
        /// Gets the path to an image
        /// </summary>
        /// <param name="imageBaseNamePath">Full path and base file name with extension of the image to load i.e. "/Resources/Images/10_125/dog.svg"</param>
        /// <returns>Path to image in pack syntax or in original format if passed image was not an svg</returns>
        private string GetImagePath(string imageBaseNamePath)
        {
            // Only Green on an enabled box switches to the "Images2" folder; the "Resources"
            // segment is replaced with itself in every case. Example: "/Resources/Images/x.svg"
            // becomes "/Resources/Images2/x.svg".
            string ImagePath = imageBaseNamePath;
            string imageDirectory = "Images";
            string containerDirectory = "Resources";
            
            if ((this.AudiogramColor == ColorSchemeColors.Green) && this.IsEnabled)
            {
                imageDirectory = "Images2";
                containerDirectory = "Resources";             
            }

            // With no base path set yet, or BaseImagePath cleared, there is nothing to rewrite.
            if (ImagePath == null)
            {
                return ImagePath;
            }

            // Plain substring replacement: every occurrence of the segment is rewritten, and a
            // path without leading and trailing slashes around it is left unchanged.
            ImagePath = ImagePath.Replace("/Resources/", "/" + containerDirectory + "/");
            ImagePath = ImagePath.Replace("/Images/", "/" + imageDirectory + "/");
            

            return ImagePath;
        }

        #endregion
    }
}
