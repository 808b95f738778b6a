/*
 * Holds one launcher button's four text settings as plain mutable properties, with no validation
 * or defaults.
 */
namespace らくらん茶
{
    /// <summary>
    /// ランチャーのボタン1つ分の設定（settings.txt の1ブロック）
    /// </summary>
    public class AppLauncherItem
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string FilePath { get; set; }
        public string Parameters { get; set; }
    }
}
