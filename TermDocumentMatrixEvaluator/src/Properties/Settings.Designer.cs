namespace TermDocumentMatrixEvaluator.Properties
{
    /// <summary>
    /// User settings of the evaluator: the global configuration and the upgrade flag.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CallUpgrade
        {
            get
            {
                return ((bool)(this["CallUpgrade"]));
            }
            set
            {
                this["CallUpgrade"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DisableCache
        {
            get
            {
                return ((bool)(this["DisableCache"]));
            }
            set
            {
                this["DisableCache"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DumpNGrams
        {
            get
            {
                return ((bool)(this["DumpNGrams"]));
            }
            set
            {
                this["DumpNGrams"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DumpNGramsAddDocumentTitleColumn
        {
            get
            {
                return ((bool)(this["DumpNGramsAddDocumentTitleColumn"]));
            }
            set
            {
                this["DumpNGramsAddDocumentTitleColumn"] = value;
            }
        }
    }
}
