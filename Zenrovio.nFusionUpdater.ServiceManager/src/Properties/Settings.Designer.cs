namespace Zenrovio.nFusionUpdater.ServiceManager.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point CheckingForUpdatesFormLocation {
            get {
                return ((global::System.Drawing.Point)(this["CheckingForUpdatesFormLocation"]));
            }
            set {
                this["CheckingForUpdatesFormLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Size CheckingForUpdatesFormSize {
            get {
                return ((global::System.Drawing.Size)(this["CheckingForUpdatesFormSize"]));
            }
            set {
                this["CheckingForUpdatesFormSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point ViewUpdatesFormLocation {
            get {
                return ((global::System.Drawing.Point)(this["ViewUpdatesFormLocation"]));
            }
            set {
                this["ViewUpdatesFormLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Size ViewUpdatesFormSize {
            get {
                return ((global::System.Drawing.Size)(this["ViewUpdatesFormSize"]));
            }
            set {
                this["ViewUpdatesFormSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::System.Windows.Forms.FormWindowState ViewUpdatesFormWindowState {
            get {
                return ((global::System.Windows.Forms.FormWindowState)(this["ViewUpdatesFormWindowState"]));
            }
            set {
                this["ViewUpdatesFormWindowState"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ViewUpdatesFormContentSplitterPosition {
            get {
                return ((int)(this["ViewUpdatesFormContentSplitterPosition"]));
            }
            set {
                this["ViewUpdatesFormContentSplitterPosition"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ViewUpdatesFormUpdateNameColumnSize {
            get {
                return ((int)(this["ViewUpdatesFormUpdateNameColumnSize"]));
            }
            set {
                this["ViewUpdatesFormUpdateNameColumnSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ViewUpdatesFormUpdateVersionColumnSize {
            get {
                return ((int)(this["ViewUpdatesFormUpdateVersionColumnSize"]));
            }
            set {
                this["ViewUpdatesFormUpdateVersionColumnSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ViewUpdatesFormUpdateSizeColumnSize {
            get {
                return ((int)(this["ViewUpdatesFormUpdateSizeColumnSize"]));
            }
            set {
                this["ViewUpdatesFormUpdateSizeColumnSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ViewUpdatesFormApplicationNameColumnSize {
            get {
                return ((int)(this["ViewUpdatesFormApplicationNameColumnSize"]));
            }
            set {
                this["ViewUpdatesFormApplicationNameColumnSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ViewUpdatesFormApplicationVersionColumnSize {
            get {
                return ((int)(this["ViewUpdatesFormApplicationVersionColumnSize"]));
            }
            set {
                this["ViewUpdatesFormApplicationVersionColumnSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ViewUpdatesFormApplicationSizeColumnSize {
            get {
                return ((int)(this["ViewUpdatesFormApplicationSizeColumnSize"]));
            }
            set {
                this["ViewUpdatesFormApplicationSizeColumnSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ViewUpdatesFormUpdatesSplitterPosition {
            get {
                return ((int)(this["ViewUpdatesFormUpdatesSplitterPosition"]));
            }
            set {
                this["ViewUpdatesFormUpdatesSplitterPosition"] = value;
            }
        }
    }
}
