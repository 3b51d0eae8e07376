namespace Zenrovio.Noah4Resource.SyleDor.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Zenrovio.Noah4Resource.SyleDor.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string fontColor {
            get {
                return ResourceManager.GetString("fontColor", resourceCulture);
            }
        }

        public static string fontSize {
            get {
                return ResourceManager.GetString("fontSize", resourceCulture);
            }
        }

        public static string highlightedPatientColor {
            get {
                return ResourceManager.GetString("highlightedPatientColor", resourceCulture);
            }
        }

        public static string moduleDescription1030 {
            get {
                return ResourceManager.GetString("moduleDescription1030", resourceCulture);
            }
        }

        public static string moduleDescription1031 {
            get {
                return ResourceManager.GetString("moduleDescription1031", resourceCulture);
            }
        }

        public static string moduleDescription1033 {
            get {
                return ResourceManager.GetString("moduleDescription1033", resourceCulture);
            }
        }

        public static string moduleDescription1034 {
            get {
                return ResourceManager.GetString("moduleDescription1034", resourceCulture);
            }
        }

        public static string moduleDescription1035 {
            get {
                return ResourceManager.GetString("moduleDescription1035", resourceCulture);
            }
        }

        public static string moduleDescription1036 {
            get {
                return ResourceManager.GetString("moduleDescription1036", resourceCulture);
            }
        }

        public static string moduleDescription1038 {
            get {
                return ResourceManager.GetString("moduleDescription1038", resourceCulture);
            }
        }

        public static string moduleDescription1040 {
            get {
                return ResourceManager.GetString("moduleDescription1040", resourceCulture);
            }
        }

        public static string moduleDescription1041 {
            get {
                return ResourceManager.GetString("moduleDescription1041", resourceCulture);
            }
        }

        public static string moduleDescription1042 {
            get {
                return ResourceManager.GetString("moduleDescription1042", resourceCulture);
            }
        }

        public static string moduleDescription1043 {
            get {
                return ResourceManager.GetString("moduleDescription1043", resourceCulture);
            }
        }

        public static string moduleDescription1044 {
            get {
                return ResourceManager.GetString("moduleDescription1044", resourceCulture);
            }
        }

        public static string moduleDescription1045 {
            get {
                return ResourceManager.GetString("moduleDescription1045", resourceCulture);
            }
        }

        public static string moduleDescription1046 {
            get {
                return ResourceManager.GetString("moduleDescription1046", resourceCulture);
            }
        }

        public static string moduleDescription1049 {
            get {
                return ResourceManager.GetString("moduleDescription1049", resourceCulture);
            }
        }

        public static string moduleDescription1053 {
            get {
                return ResourceManager.GetString("moduleDescription1053", resourceCulture);
            }
        }

        public static string moduleDescription2052 {
            get {
                return ResourceManager.GetString("moduleDescription2052", resourceCulture);
            }
        }

        public static string moduleDescription2055 {
            get {
                return ResourceManager.GetString("moduleDescription2055", resourceCulture);
            }
        }

        public static string moduleDescription2057 {
            get {
                return ResourceManager.GetString("moduleDescription2057", resourceCulture);
            }
        }

        public static string moduleDescription2064 {
            get {
                return ResourceManager.GetString("moduleDescription2064", resourceCulture);
            }
        }

        public static string moduleDescription2070 {
            get {
                return ResourceManager.GetString("moduleDescription2070", resourceCulture);
            }
        }

        public static string moduleDescription3081 {
            get {
                return ResourceManager.GetString("moduleDescription3081", resourceCulture);
            }
        }

        public static string moduleDescription3082 {
            get {
                return ResourceManager.GetString("moduleDescription3082", resourceCulture);
            }
        }

        public static string moduleDescription3084 {
            get {
                return ResourceManager.GetString("moduleDescription3084", resourceCulture);
            }
        }

        public static string moduleDescription4105 {
            get {
                return ResourceManager.GetString("moduleDescription4105", resourceCulture);
            }
        }

        public static string moduleDescription4108 {
            get {
                return ResourceManager.GetString("moduleDescription4108", resourceCulture);
            }
        }

        public static string moduleDescription5129 {
            get {
                return ResourceManager.GetString("moduleDescription5129", resourceCulture);
            }
        }

        public static string selectedPatientColor {
            get {
                return ResourceManager.GetString("selectedPatientColor", resourceCulture);
            }
        }

        public static string statusBarBackgroundColor {
            get {
                return ResourceManager.GetString("statusBarBackgroundColor", resourceCulture);
            }
        }

        public static string windowBackgroundColor {
            get {
                return ResourceManager.GetString("windowBackgroundColor", resourceCulture);
            }
        }
    }
}
