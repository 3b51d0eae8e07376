/*
 * Applies the program's theme images, colors and fonts to WinForms widgets through one lazily
 * created instance. Each ApplyTheme overload sets a widget's appearance for its states from
 * ThemeImageLoader, ButtonThemeLoader, ColorTheme and FontTheme. For a GraphicButton the Normal
 * image fixes the starting size, then one private helper per state loads its image, stores it when
 * found and grows the button so every loaded image fits. Missing state images leave that state's
 * property as it was, and a missing Focused image also turns off Selectable.
 */
using System.Drawing;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    public class ThemeManager
    {
        #region Instance
        
        /// <summary>
        /// Null until the first read of Instance; from then on it holds the one object every caller
        /// shares.
        /// </summary>
        private static ThemeManager _Instance = null;

        public static ThemeManager Instance
        {
            get
            {
                // Created on first access and reused on every later read, so theme state lives in
                // a single object.
                if (ThemeManager._Instance == null)
                {
                    ThemeManager._Instance = new ThemeManager();
                }

                return ThemeManager._Instance;
            }
        }

        #endregion


        /// <summary>
        /// Private so that Instance is the only way to obtain a ThemeManager.
        /// </summary>
        private ThemeManager()
        {
        }


        /// <summary>
        /// Sets all four thumb images (normal, over, focused, disabled) from one matching set:
        /// Horizontal selects the horizontal images and any other orientation selects the vertical
        /// ones.
        /// </summary>
        public void ApplyTheme(TrackBar trackbar)
        {
            if (trackbar.Orientation == System.Windows.Forms.Orientation.Horizontal)
            {
                trackbar.ThumbNormalImage = ThemeImageLoader.LoadThemeImage(ThemeImage.SliderHorizNormal);
                trackbar.ThumbOverImage = ThemeImageLoader.LoadThemeImage(ThemeImage.SliderHorizOver);
                trackbar.ThumbFocusedImage = ThemeImageLoader.LoadThemeImage(ThemeImage.SliderHorizFocused);
                trackbar.ThumbDisabledImage = ThemeImageLoader.LoadThemeImage(ThemeImage.SliderHorizInactive);
            }
            else
            {
                trackbar.ThumbNormalImage = ThemeImageLoader.LoadThemeImage(ThemeImage.SliderVertNormal);
                trackbar.ThumbOverImage = ThemeImageLoader.LoadThemeImage(ThemeImage.SliderVertOver);
                trackbar.ThumbFocusedImage = ThemeImageLoader.LoadThemeImage(ThemeImage.SliderVertFocused);
                trackbar.ThumbDisabledImage = ThemeImageLoader.LoadThemeImage(ThemeImage.SliderVertInactive);
            }
        }

        /// <summary>
        /// Gives the button a hand cursor and an image for each state. The Normal image must load,
        /// because its Size is read directly with no null check.
        /// </summary>
        public void ApplyTheme(GraphicButton graphicButton, ButtonTheme buttonTheme)
        {
            graphicButton.Cursor = System.Windows.Forms.Cursors.Hand;

            graphicButton.NormalImage = ButtonThemeLoader.LoadButtonImage(buttonTheme, ButtonImageType.Normal);
            // Resets the size to the Normal image before the helpers run, because they can only
            // enlarge it. For example, Normal 80x24 becomes 82x26 after an 82x26 Down image, and a
            // 78x30 Disabled image then raises only the height, giving 82x30.
            graphicButton.Size = graphicButton.NormalImage.Size;

            // Because every helper only raises Width or Height, the final size is the largest
            // width and largest height among the loaded images, whatever the call order. Their
            // true/false results are not used here.
            SetDisabledImage(graphicButton, buttonTheme);
            SetSelectedImage(graphicButton, buttonTheme);
            SetDownImage(graphicButton, buttonTheme);
            SetMouseOverImage(graphicButton, buttonTheme);
            SetMouseOverFocusedImage(graphicButton, buttonTheme);
            SetDownFocusedImage(graphicButton, buttonTheme);
            SetDownOverImage(graphicButton, buttonTheme);
        }

        /// <summary>
        /// Sets the cursor and, for the two handled themes, the colors and font of each of the six
        /// visual states.
        /// </summary>
        public void ApplyTheme(RoundButton roundButton, RoundButtonTheme buttonTheme)
        {
            roundButton.Cursor = System.Windows.Forms.Cursors.Hand;

            // Only PrimaryButton and SecondaryButton are handled, and they share every color. Any
            // other RoundButtonTheme value gets the hand cursor but keeps its existing styles and
            // font.
            switch (buttonTheme)
            {
                case RoundButtonTheme.PrimaryButton:
                case RoundButtonTheme.SecondaryButton:
                    // Each fixed color is given as red, green, blue with full alpha. In this style
                    // and the next three, the outer and inner gradient start and end colors are
                    // equal, so the fills are flat.
                    roundButton.NormalStyle.OuterBorderColor = Color.FromArgb(133, 135, 138);
                    roundButton.NormalStyle.OuterGradientStartColor = Color.FromArgb(239, 239, 239);
                    roundButton.NormalStyle.OuterGradientEndColor = Color.FromArgb(239, 239, 239);
                    roundButton.NormalStyle.InnerGradientStartColor = Color.FromArgb(239, 239, 239);
                    roundButton.NormalStyle.InnerGradientEndColor = Color.FromArgb(239, 239, 239);
                    roundButton.NormalStyle.TextColor= Color.FromArgb(39, 39, 39);

                    roundButton.MouseOverStyle.OuterBorderColor = Color.FromArgb(133, 135, 138);
                    roundButton.MouseOverStyle.OuterGradientStartColor = Color.FromArgb(250, 250, 250);
                    roundButton.MouseOverStyle.OuterGradientEndColor = Color.FromArgb(250, 250, 250);
                    roundButton.MouseOverStyle.InnerGradientStartColor = Color.FromArgb(250, 250, 250);
                    roundButton.MouseOverStyle.InnerGradientEndColor = Color.FromArgb(250, 250, 250);
                    roundButton.MouseOverStyle.TextColor= Color.FromArgb(39, 39, 39);

                    roundButton.PushedStyle.OuterBorderColor = Color.FromArgb(133, 135, 138);
                    roundButton.PushedStyle.OuterGradientStartColor = Color.FromArgb(220, 220, 220);
                    roundButton.PushedStyle.OuterGradientEndColor = Color.FromArgb(220, 220, 220);
                    roundButton.PushedStyle.InnerGradientStartColor = Color.FromArgb(220, 220, 220);
                    roundButton.PushedStyle.InnerGradientEndColor = Color.FromArgb(220, 220, 220);
                    roundButton.PushedStyle.TextColor= Color.FromArgb(39, 39, 39);

                    // The toggled styles take their colors from ColorTheme instead of fixed
                    // values, and they are the only styles here that also set InnerBorderColor.
                    // The other styles keep whatever inner border they already had.
                    roundButton.ToggledStyle.OuterBorderColor = Color.FromArgb(133, 135, 138);
                    roundButton.ToggledStyle.OuterGradientStartColor = ColorTheme.GetColor(ThemeColor.ButtonHighlightPrimaryDark);
                    roundButton.ToggledStyle.OuterGradientEndColor= ColorTheme.GetColor(ThemeColor.ButtonHighlightPrimaryDark);
                    roundButton.ToggledStyle.InnerBorderColor = ColorTheme.GetColor(ThemeColor.ButtonHighlightPrimaryDark);
                    roundButton.ToggledStyle.InnerGradientStartColor = ColorTheme.GetColor(ThemeColor.ButtonHighlightPrimaryDark);
                    roundButton.ToggledStyle.InnerGradientEndColor = ColorTheme.GetColor(ThemeColor.ButtonHighlightPrimaryDark);
                    roundButton.ToggledStyle.TextColor= Color.FromArgb(255, 255, 255);

                    roundButton.MouseOverToggledStyle.OuterBorderColor = Color.FromArgb(133, 135, 138);
                    roundButton.MouseOverToggledStyle.OuterGradientStartColor = ColorTheme.GetColor(ThemeColor.ButtonHighlightPrimaryLight);
                    roundButton.MouseOverToggledStyle.OuterGradientEndColor= ColorTheme.GetColor(ThemeColor.ButtonHighlightPrimaryLight);
                    roundButton.MouseOverToggledStyle.InnerBorderColor = ColorTheme.GetColor(ThemeColor.ButtonHighlightPrimaryLight);
                    roundButton.MouseOverToggledStyle.InnerGradientStartColor = ColorTheme.GetColor(ThemeColor.ButtonHighlightPrimaryLight);
                    roundButton.MouseOverToggledStyle.InnerGradientEndColor = ColorTheme.GetColor(ThemeColor.ButtonHighlightPrimaryLight);
                    roundButton.MouseOverToggledStyle.TextColor= Color.FromArgb(255, 255, 255);

                    roundButton.DisabledStyle.OuterBorderColor = Color.FromArgb(133, 135, 138);
                    roundButton.DisabledStyle.OuterGradientStartColor = Color.FromArgb(255, 255, 255);
                    roundButton.DisabledStyle.OuterGradientEndColor = Color.FromArgb(255, 255, 255);
                    roundButton.DisabledStyle.InnerGradientStartColor = Color.FromArgb(255, 255, 255);
                    roundButton.DisabledStyle.InnerGradientEndColor = Color.FromArgb(255, 255, 255);
                    roundButton.DisabledStyle.TextColor= Color.FromArgb(169, 169, 169);

                    // The font is the only setting that differs between the two themes: primary
                    // uses ButtonPrimary and every other value reaching this line uses
                    // ButtonSecondary.
                    roundButton.Font = buttonTheme == RoundButtonTheme.PrimaryButton ? FontTheme.GetFont(ThemeFont.ButtonPrimary) : FontTheme.GetFont(ThemeFont.ButtonSecondary);
                    break;
            }

        }

        /// <summary>
        /// Fills left, middle and right slice images for six states: normal, over, focus,
        /// over-focus, down and disabled. Going through Instance reaches the same single object as
        /// this instance, and GetThemeImage simply forwards to ThemeImageLoader.
        /// </summary>
        public void ApplyTheme(DoubleComboBox doubleComboBox)
        {
            doubleComboBox.NormalLeftImage = Instance.GetThemeImage(ThemeImage.HearingAidTestLeftNormal);
            doubleComboBox.NormalMiddleImage = Instance.GetThemeImage(ThemeImage.HearingAidTestMiddleNormal);
            doubleComboBox.NormalRightImage = Instance.GetThemeImage(ThemeImage.HearingAidTestRightNormal);

            doubleComboBox.OverLeftImage = Instance.GetThemeImage(ThemeImage.HearingAidTestLeftOver);
            doubleComboBox.OverMiddleImage = Instance.GetThemeImage(ThemeImage.HearingAidTestMiddleOver);
            doubleComboBox.OverRightImage = Instance.GetThemeImage(ThemeImage.HearingAidTestRightOver);

            doubleComboBox.FocusLeftImage = Instance.GetThemeImage(ThemeImage.HearingAidTestLeftFocus);
            doubleComboBox.FocusMiddleImage = Instance.GetThemeImage(ThemeImage.HearingAidTestMiddleFocus);
            doubleComboBox.FocusRightImage = Instance.GetThemeImage(ThemeImage.HearingAidTestRightFocus);

            doubleComboBox.OverFocusLeftImage = Instance.GetThemeImage(ThemeImage.HearingAidTestLeftOverFocus);
            doubleComboBox.OverFocusMiddleImage = Instance.GetThemeImage(ThemeImage.HearingAidTestMiddleOverFocus);
            doubleComboBox.OverFocusRightImage = Instance.GetThemeImage(ThemeImage.HearingAidTestRightOverFocus);

            doubleComboBox.DownLeftImage = Instance.GetThemeImage(ThemeImage.HearingAidTestLeftDown);
            doubleComboBox.DownMiddleImage = Instance.GetThemeImage(ThemeImage.HearingAidTestMiddleDown);
            doubleComboBox.DownRightImage = Instance.GetThemeImage(ThemeImage.HearingAidTestRightDown);

            doubleComboBox.DisabledLeftImage = Instance.GetThemeImage(ThemeImage.HearingAidTestLeftDisable);
            doubleComboBox.DisabledMiddleImage = Instance.GetThemeImage(ThemeImage.HearingAidTestMiddleDisable);
            doubleComboBox.DisabledRightImage = Instance.GetThemeImage(ThemeImage.HearingAidTestRightDisable);
        }
        
        /// <summary>
        /// Forwards straight to ButtonThemeLoader, so callers can get one button state image
        /// without applying a whole theme.
        /// </summary>
        public Image GetButtonThemeImage(ButtonTheme buttonTheme, ButtonImageType buttonImageType)
        {
            return ButtonThemeLoader.LoadButtonImage(buttonTheme, buttonImageType);
        }

        /// <summary>
        /// Looks up an image by its ThemeImage enum value.
        /// </summary>
        public Image GetThemeImage(ThemeImage themeImage)
        {
            return ThemeImageLoader.LoadThemeImage(themeImage);
        }

        /// <summary>
        /// Same as the enum overload, but looks up the image by its key name.
        /// </summary>
        public Image GetThemeImage(string imageKeyName)
        {
            return ThemeImageLoader.LoadThemeImage(imageKeyName);
        }

        /// <summary>
        /// Builds a new IndicatorGraphImageSet on every call; no set is cached here.
        /// </summary>
        public IndicatorGraphImageSet GetIndicatorGraphImageSet(IndicatorGraphTheme theme)
        {
            return new IndicatorGraphImageSet(theme);
        }

        /// <summary>
        /// Returns true and stores the Disabled image when one loads. When none loads it returns
        /// false and leaves DisabledImage and the size unchanged.
        /// </summary>
        private bool SetDisabledImage(GraphicButton graphicButton, ButtonTheme buttonTheme)
        {
            Image image = ButtonThemeLoader.LoadButtonImage(buttonTheme, ButtonImageType.Disabled);
            if (image != null)
            {
                graphicButton.DisabledImage = image;
                // Height and width are checked separately, so an image that is taller but narrower
                // grows only the height.
                if (image.Height > graphicButton.Height)
                {
                    graphicButton.Height = image.Height;
                }

                if (image.Width > graphicButton.Width)
                {
                    graphicButton.Width = image.Width;
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The Focused image type feeds the SelectedImage property.
        /// </summary>
        private bool SetSelectedImage(GraphicButton graphicButton, ButtonTheme buttonTheme)
        {
            Image image = ButtonThemeLoader.LoadButtonImage(buttonTheme, ButtonImageType.Focused);
            if (image != null)
            {
                graphicButton.SelectedImage = image;
                if (image.Height > graphicButton.Height)
                {
                    graphicButton.Height = image.Height;
                }

                if (image.Width > graphicButton.Width)
                {
                    graphicButton.Width = image.Width;
                }

                return true;
            }
            else
            {
                // Without a focused image the button cannot show a selected state, so it is made
                // non-selectable instead.
                graphicButton.Selectable = false;
                return false;
            }
        }

        /// <summary>
        /// The Down image type feeds DownImage, with the same grow-to-fit rule and true/false
        /// result as the other helpers.
        /// </summary>
        private bool SetDownImage(GraphicButton graphicButton, ButtonTheme buttonTheme)
        {
            Image image = ButtonThemeLoader.LoadButtonImage(buttonTheme, ButtonImageType.Down);
            if (image != null)
            {
                graphicButton.DownImage = image;
                if (image.Height > graphicButton.Height)
                {
                    graphicButton.Height = image.Height;
                }

                if (image.Width > graphicButton.Width)
                {
                    graphicButton.Width = image.Width;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The Over image type feeds MouseOverImage. A missing image leaves MouseOverImage
        /// unchanged and returns false.
        /// </summary>
        private bool SetMouseOverImage(GraphicButton graphicButton, ButtonTheme buttonTheme)
        {
            Image image = ButtonThemeLoader.LoadButtonImage(buttonTheme, ButtonImageType.Over);
            if (image != null)
            {
                graphicButton.MouseOverImage = image;
                if (image.Height > graphicButton.Height)
                {
                    graphicButton.Height = image.Height;
                }

                if (image.Width > graphicButton.Width)
                {
                    graphicButton.Width = image.Width;
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The OverFocused image type feeds MouseOverFocusedImage. Like the other helpers except
        /// SetSelectedImage, a missing image changes nothing else on the button.
        /// </summary>
        private bool SetMouseOverFocusedImage(GraphicButton graphicButton, ButtonTheme buttonTheme)
        {
            Image image = ButtonThemeLoader.LoadButtonImage(buttonTheme, ButtonImageType.OverFocused);
            if (image != null)
            {
                graphicButton.MouseOverFocusedImage = image;
                if (image.Height > graphicButton.Height)
                {
                    graphicButton.Height = image.Height;
                }

                if (image.Width > graphicButton.Width)
                {
                    graphicButton.Width = image.Width;
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The DownFocused image type feeds DownFocusedImage, growing the button to fit when the
        /// image is larger.
        /// </summary>
        private bool SetDownFocusedImage(GraphicButton graphicButton, ButtonTheme buttonTheme)
        {
            Image image = ButtonThemeLoader.LoadButtonImage(buttonTheme, ButtonImageType.DownFocused);
            if (image != null)
            {
                graphicButton.DownFocusedImage = image;
                if (image.Height > graphicButton.Height)
                {
                    graphicButton.Height = image.Height;
                }

                if (image.Width > graphicButton.Width)
                {
                    graphicButton.Width = image.Width;
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The DownOver image type feeds DownOverImage. This is the last helper ApplyTheme calls,
        /// but the final size does not depend on that order.
        /// </summary>
        private bool SetDownOverImage(GraphicButton graphicButton, ButtonTheme buttonTheme)
        {
            Image image = ButtonThemeLoader.LoadButtonImage(buttonTheme, ButtonImageType.DownOver);
            if (image != null)
            {
                graphicButton.DownOverImage = image;
                if (image.Height > graphicButton.Height)
                {
                    graphicButton.Height = image.Height;
                }

                if (image.Width > graphicButton.Width)
                {
                    graphicButton.Width = image.Width;
                }

                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
