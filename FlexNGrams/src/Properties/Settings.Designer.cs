namespace FlexNGrams.Properties
{
    /// <summary>
    /// User-scoped global settings of the Flex N-Grams evaluator.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CallUpgrade
        {
            get {
                return ((bool)(this["CallUpgrade"]));
            }
            set {
                this["CallUpgrade"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DumpNGrams
        {
            get {
                return ((bool)(this["DumpNGrams"]));
            }
            set {
                this["DumpNGrams"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DumpNGramsAddDocumentTitleColumn
        {
            get {
                return ((bool)(this["DumpNGramsAddDocumentTitleColumn"]));
            }
            set {
                this["DumpNGramsAddDocumentTitleColumn"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DumpNGramCorpus
        {
            get {
                return ((bool)(this["DumpNGramCorpus"]));
            }
            set {
                this["DumpNGramCorpus"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DisableCache
        {
            get {
                return ((bool)(this["DisableCache"]));
            }
            set {
                this["DisableCache"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DisableFlexNGramObjectCache
        {
            get {
                return ((bool)(this["DisableFlexNGramObjectCache"]));
            }
            set {
                this["DisableFlexNGramObjectCache"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CompressCache
        {
            get {
                return ((bool)(this["CompressCache"]));
            }
            set {
                this["CompressCache"] = value;
            }
        }
    }
}
