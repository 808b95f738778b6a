/*
 * Stores the per-user window position and theme through ApplicationSettingsBase, with each
 * property reading and writing the indexer under its own name as key.
 */
using System.Configuration;

namespace らくらん茶.Properties
{
    /// <summary>
    /// ユーザーごとの設定（ウィンドウの位置とテーマ）
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the one shared instance so it can be used from several threads.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("100")]
        public double Left
        {
            get { return (double)this["Left"]; }
            set { this["Left"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("100")]
        public double Top
        {
            get { return (double)this["Top"]; }
            set { this["Top"] = value; }
        }

        // "0" ならライトモード、それ以外はダークモード
        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public string Theme
        {
            // Only a getter is exposed, so code can read the theme but cannot change it through
            // this property.
            get { return (string)this["Theme"]; }
        }
    }
}
