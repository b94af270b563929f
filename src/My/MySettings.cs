/*
 * Holds four per-user values through ApplicationSettingsBase, which loads the saved ones on first
 * read and writes them on Save; every caller reaches the same instance, directly as Default or
 * through MySettingsProperty.Settings.
 */
namespace Discord_跑馬燈.My
{
    using System.Collections.Specialized;
    using System.Configuration;

    /// <summary>
    /// The user settings that Form1 reads at start and writes on close.
    /// </summary>
    internal sealed class MySettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that reads and writes from several threads take a
        /// lock.
        /// </summary>
        internal static readonly MySettings Default = (MySettings)Synchronized(new MySettings());

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string Token
        {
            get { return (string)this["Token"]; }
            set { this["Token"] = value; }
        }

        /// <summary>
        /// With no default value, List reads as null until a collection is assigned.
        /// </summary>
        [UserScopedSetting()]
        public StringCollection List
        {
            get { return (StringCollection)this["List"]; }
            set { this["List"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("2")]
        public int sec
        {
            get { return (int)this["sec"]; }
            set { this["sec"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool AutoStart
        {
            get { return (bool)this["AutoStart"]; }
            set { this["AutoStart"] = value; }
        }
    }

    internal static class MySettingsProperty
    {
        internal static MySettings Settings
        {
            get { return MySettings.Default; }
        }
    }
}
