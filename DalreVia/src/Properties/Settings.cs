/*
 * Four per-user settings with their defaults, read and written by name through the settings
 * indexer: whether to notify the user, two text values and a level.
 */
namespace DalreVia.Properties {
    
    
    /// <summary>
    ///   The user settings of the notifications (Extras -> Configure notifications).
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// One shared instance wrapped by Synchronized, so access through Default is synchronized
        /// across threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// UserScoped keeps a value per user; DefaultSettingValue supplies "False" until a value
        /// for the user is saved.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool NotifyUser {
            get {
                // The string key must match the setting's name; the cast unboxes the stored value.
                return ((bool)(this["NotifyUser"]));
            }
            set {
                this["NotifyUser"] = value;
            }
        }
        
        /// <summary>
        /// MailTo and VerifyCode both start as empty strings, and NotificationLevel starts at 0.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MailTo {
            get {
                return ((string)(this["MailTo"]));
            }
            set {
                this["MailTo"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string VerifyCode {
            get {
                return ((string)(this["VerifyCode"]));
            }
            set {
                this["VerifyCode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int NotificationLevel {
            get {
                return ((int)(this["NotificationLevel"]));
            }
            set {
                this["NotificationLevel"] = value;
            }
        }
    }
}
