namespace Zenrovio.Inspire.CounselingTools.Properties
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// A strongly-typed resource class for looking up the images of this assembly.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// The cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Zenrovio.Inspire.CounselingTools.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's UI culture for all resource lookups.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static Bitmap AdvancedRemote { get { return GetBitmap("AdvancedRemote"); } }

        internal static Bitmap BasicRemote { get { return GetBitmap("BasicRemote"); } }

        internal static Bitmap ChestnutBrownCustomSwatch { get { return GetBitmap("ChestnutBrownCustomSwatch"); } }

        internal static Bitmap DarkBrownCustomSwatch { get { return GetBitmap("DarkBrownCustomSwatch"); } }

        internal static Bitmap Earshot_Left_CIC { get { return GetBitmap("Earshot_Left_CIC"); } }

        internal static Bitmap Earshot_Left_HS_Directional { get { return GetBitmap("Earshot_Left_HS_Directional"); } }

        internal static Bitmap Earshot_Left_ITC_Directional { get { return GetBitmap("Earshot_Left_ITC_Directional"); } }

        internal static Bitmap Earshot_Left_ITE_Directional { get { return GetBitmap("Earshot_Left_ITE_Directional"); } }

        internal static Bitmap Earshot_Left_RIC { get { return GetBitmap("Earshot_Left_RIC"); } }

        internal static Bitmap IntermediateRemote { get { return GetBitmap("IntermediateRemote"); } }

        internal static Bitmap LightBrownCustomSwatch { get { return GetBitmap("LightBrownCustomSwatch"); } }

        internal static Bitmap ListeningtoMusic { get { return GetBitmap("ListeningtoMusic"); } }

        internal static Bitmap MediumBrownCustomSwatch { get { return GetBitmap("MediumBrownCustomSwatch"); } }

        internal static Bitmap PinkCustomSwatch { get { return GetBitmap("PinkCustomSwatch"); } }

        internal static Bitmap ric_black { get { return GetBitmap("ric_black"); } }

        internal static Bitmap ric_brown { get { return GetBitmap("ric_brown"); } }

        internal static Bitmap ric_gray { get { return GetBitmap("ric_gray"); } }

        internal static Bitmap ric_ltbrown { get { return GetBitmap("ric_ltbrown"); } }

        internal static Bitmap ric_silver { get { return GetBitmap("ric_silver"); } }

        internal static Bitmap ric_white { get { return GetBitmap("ric_white"); } }

        internal static Bitmap RS_style_CIC { get { return GetBitmap("RS_style_CIC"); } }

        internal static Bitmap RS_style_halfdirect { get { return GetBitmap("RS_style_halfdirect"); } }

        internal static Bitmap RS_style_ITCdirect { get { return GetBitmap("RS_style_ITCdirect"); } }

        internal static Bitmap RS_style_ITEdirect { get { return GetBitmap("RS_style_ITEdirect"); } }

        internal static Bitmap RS_style_RIC { get { return GetBitmap("RS_style_RIC"); } }

        internal static Bitmap Streamer { get { return GetBitmap("Streamer"); } }

        internal static Bitmap WatchingTV { get { return GetBitmap("WatchingTV"); } }

        private static Bitmap GetBitmap(string name)
        {
            return (Bitmap)ResourceManager.GetObject(name, resourceCulture);
        }
    }
}
