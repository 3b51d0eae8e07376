/*
 * Loads the frames of one animation from disk. The style picks a folder under
 * AppSettings.ConfigPath, the state picks a case-insensitive regex, and each PNG in that folder
 * whose name matches is loaded as an Image. Both switch helpers feed GetAnimationImages and throw
 * ArgumentOutOfRangeException for any enum value they do not map. As a result, only the four
 * Active/InActive states and the first ten styles can be loaded here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Text.RegularExpressions;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Controls.General.Animation
{
    /// <summary>
    /// Creates the Animation by getting all files for the given sequence state
    /// </summary>
    public class FileAnimationBuilder : IAnimationBuilder
    {
        /// <summary>
        /// This only narrows the folder listing to PNG files; the regex filters them by sequence
        /// state afterwards.
        /// </summary>
        const string PNG_Image_Extention_Pattern = "*.PNG";
        #region IAnimationBuilder Members

        public Image[] GetAnimationImages(AnimationSequenceState state, AnimationStyle animStyle)
        {
            List<Image> retRes = new List<Image>();
            
            Regex searcher = new Regex(GetAnimationSequenceStatePattern(state),
                RegexOptions.IgnoreCase);

            DirectoryInfo animDir = GetStyleDirectory(animStyle);
            // Frames keep the order in which GetFiles returns them, since nothing here sorts them.
            FileInfo[] files = animDir.GetFiles(PNG_Image_Extention_Pattern);
            foreach (FileInfo file in files)
            {
                if(searcher.IsMatch(file.Name))
                {
                    // Each matching file is decoded with Image.FromFile, and the resulting Image
                    // objects go to the caller.
                    retRes.Add(Image.FromFile(file.FullName));
                }                
            }
            // A folder with no matching file gives null rather than an empty array.
            if (retRes.Count > 0)
            {
                return retRes.ToArray();
            }
            else
            {
                return null;
            }
        }

        private string GetAnimationSequenceStatePattern(AnimationSequenceState state)
        {
            switch (state)
            {
                case AnimationSequenceState.Active:
                    // The underscores on both sides keep the states apart. "Wind_Active_01.png"
                    // matches here, but "Wind_ActiveSelect_01.png" does not, because "Active" is
                    // followed by "S". "Wind_InActive_01.png" does not match either, because "n"
                    // rather than "_" comes right before "Active".
                    return @"(_Active_){1}";
                case AnimationSequenceState.ActiveSelect:
                    return @"(_ActiveSelect_){1}";
                case AnimationSequenceState.InActive:
                    return @"(_InActive_){1}";
                case AnimationSequenceState.InActiveSelect:
                    return @"(_InActiveSelect_){1}";
                // None, Disabled and every value from Idle upward have no file pattern, so asking
                // for them fails here.
                default:
                    string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Missing or Invalid {0} value", state.GetType());
                    throw new ArgumentOutOfRangeException(state.GetType().ToString(), state, message);

            }
        }

        private DirectoryInfo GetStyleDirectory(AnimationStyle animStyle)
        {
            // The subfolder name begins with a backslash and is joined by plain concatenation, so
            // a ConfigPath of C:\Cfg with Wind gives C:\Cfg\Animation\Wind.
            return new DirectoryInfo(AppSettings.ConfigPath + GetStyleDirectoryName(animStyle));
        }

        private string GetStyleDirectoryName(AnimationStyle animStyle)
        {
            switch (animStyle)
            {
                case AnimationStyle.Directional:
                    return @"\Animation\Directional";
                case AnimationStyle.Machine:
                    return @"\Animation\Machine";
                case AnimationStyle.Noise:
                    return @"\Animation\Noise";
                case AnimationStyle.Other:
                    return @"\Animation\Other";
                case AnimationStyle.Quiet:
                    return @"\Animation\Quiet";
                case AnimationStyle.Speech:
                    return @"\Animation\Speech";
                case AnimationStyle.Speech_In_Noise:
                    return @"\Animation\Speech_In_Noise";
                case AnimationStyle.Wind:
                    return @"\Animation\Wind";
                case AnimationStyle.Speech_Mapping_Center:
                    return @"\Animation\Speech_Mapping_Center";
                case AnimationStyle.Speech_Mapping_Right:
                    return @"\Animation\Speech_Mapping_Right";
                // None and every value from DefaultAnimationStyle upward have no folder.
                default:
                    string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Missing or Invalid {0} value", animStyle.GetType());
                    throw new ArgumentOutOfRangeException(animStyle.GetType().ToString(), animStyle, message);
            }
        }

        #endregion
    }
}
