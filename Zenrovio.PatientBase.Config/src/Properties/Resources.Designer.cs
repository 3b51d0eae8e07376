namespace Zenrovio.PatientBase.Config.Properties {
    /// <summary>
    /// Strongly typed access to Resources.resx. The entries are empty: the accounts, cloud
    /// connection, environment and location service come from the appSettings of the program's
    /// config or of PatientBase.config (PatientBaseConfig.GetAppSetting), which are read first.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Zenrovio.PatientBase.Config.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AccountPassword {
            get {
                return ResourceManager.GetString("AccountPassword", resourceCulture);
            }
        }

        internal static string AccountUsername {
            get {
                return ResourceManager.GetString("AccountUsername", resourceCulture);
            }
        }

        internal static string AdminAccountPassword {
            get {
                return ResourceManager.GetString("AdminAccountPassword", resourceCulture);
            }
        }

        internal static string AdminAccountUsername {
            get {
                return ResourceManager.GetString("AdminAccountUsername", resourceCulture);
            }
        }

        internal static string CloudConnectionString {
            get {
                return ResourceManager.GetString("CloudConnectionString", resourceCulture);
            }
        }

        internal static string Environment {
            get {
                return ResourceManager.GetString("Environment", resourceCulture);
            }
        }

        internal static string LocationServiceUrl {
            get {
                return ResourceManager.GetString("LocationServiceUrl", resourceCulture);
            }
        }

        internal static string SaAccountPassword {
            get {
                return ResourceManager.GetString("SaAccountPassword", resourceCulture);
            }
        }

        internal static string SaAccountUsername {
            get {
                return ResourceManager.GetString("SaAccountUsername", resourceCulture);
            }
        }

        internal static string SyncAccountPassword {
            get {
                return ResourceManager.GetString("SyncAccountPassword", resourceCulture);
            }
        }

        internal static string SyncAccountUsername {
            get {
                return ResourceManager.GetString("SyncAccountUsername", resourceCulture);
            }
        }
    }
}
