/*
 * Edits the launcher list shown in a data grid and writes it back to settings.txt in the
 * application's base directory. The constructor sets the current directory first, so both the load
 * and the save resolve the relative file name there. LoadSettings reads the same section format as
 * the main window, or creates 20 empty entries when the file is missing. File selection and delete
 * change items in place and refresh the grid. Saving rewrites the whole file and closes the
 * dialog.
 */
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using らくらん茶.Properties;

namespace らくらん茶
{
    public partial class SettingsWindow : Window
    {
        private const string SettingsFile = "settings.txt";

        public ObservableCollection<AppLauncherItem> AppItems { get; set; } = new ObservableCollection<AppLauncherItem>();

        public SettingsWindow()
        {
            InitializeComponent();
            // Launching a program from the main window moves the current directory to that
            // program's folder, so this resets it before the relative file name is used.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            LoadSettings();
            DataContext = this;

            // ダークモードに変更
            AppSettingsWindow.Background = (Brush)new BrushConverter().ConvertFromString("#1E1E1E");
        }

        /// <summary>
        /// 設定ファイルを読み込み、表示する
        /// </summary>
        private void LoadSettings()
        {
            AppItems.Clear();

            // Unlike the main window's loader, this has no try block, so a read error propagates
            // out of the constructor.
            if (File.Exists(SettingsFile))
            {
                var lines = File.ReadAllLines(SettingsFile, Encoding.UTF8);
                AppLauncherItem currentItem = null;

                foreach (var line in lines)
                {
                    if (string.IsNullOrWhiteSpace(line)) continue;

                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        currentItem = new AppLauncherItem { Name = line.Trim(new char[] { '[', ']' }) };
                        AppItems.Add(currentItem);
                    }
                    else if (currentItem != null)
                    {
                        var parts = line.Split(new char[] { '=' }, 2);
                        if (parts.Length == 2)
                        {
                            switch (parts[0])
                            {
                                case "DisplayName":
                                    currentItem.DisplayName = parts[1];
                                    break;
                                case "FilePath":
                                    currentItem.FilePath = parts[1];
                                    break;
                                case "Parameters":
                                    currentItem.Parameters = parts[1];
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 1; i <= 20; i++)
                {
                    AppItems.Add(new AppLauncherItem
                    {
                        Name = $"ボタン{i}",
                        DisplayName = $"ボタン{i}",
                        FilePath = "",
                        Parameters = ""
                    });
                }
            }
        }

        /// <summary>
        /// データグリッドの値を設定ファイルに保存する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveSettings(object sender, RoutedEventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            // Each item is written as a bracketed name followed by three key lines in the order
            // the loader expects, with no escaping of newlines in the values.
            foreach (var item in AppItems)
            {
                sb.AppendLine($"[{item.Name}]");
                sb.AppendLine($"DisplayName={item.DisplayName}");
                sb.AppendLine($"FilePath={item.FilePath}");
                sb.AppendLine($"Parameters={item.Parameters}");
                // The loader skips blank lines, so this separator does not affect parsing.
                sb.AppendLine(); // 区切りの改行
            }

            // The whole file is replaced each time. Encoding.UTF8 writes a byte-order mark, which
            // ReadAllLines with UTF-8 reads past.
            File.WriteAllText(SettingsFile, sb.ToString(), Encoding.UTF8);
            MessageBox.Show("設定を保存しました", "保存完了", MessageBoxButton.OK, MessageBoxImage.Information);
            this.Close(); // ウィンドウを閉じる
        }

        /// <summary>
        /// データグリッド内のセレクトボタンをクリックしたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectFile(object sender, RoutedEventArgs e)
        {
            // The row's item comes from the button's DataContext, so each grid row's button edits
            // its own entry.
            if (sender is Button button && button.DataContext is AppLauncherItem item)
            {
                // UIスレッドで実行
                Dispatcher.Invoke(() =>
                {
                    OpenFileDialog dialog = new OpenFileDialog();
                    dialog.Filter = "実行ファイル (*.exe)|*.exe|すべてのファイル (*.*)|*.*";

                    if (dialog.ShowDialog() == true)
                    {
                        item.FilePath = dialog.FileName;

                        try
                        {
                            // This blocks the UI thread for half a second before the grid is
                            // rebuilt.
                            Thread.Sleep(500);
                            SettingsDataGrid.Items.Refresh(); // データグリッドを更新
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("ファイルパスの設定でエラーが発生しました。" + ex.Message); // エラー発生時にメッセージを表示
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 右クリックメニュー「削除」
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemDelete_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 with no row selected; the upper bound leaves out the new-row
            // placeholder at the end.
            if (SettingsDataGrid.SelectedIndex < 0 || SettingsDataGrid.SelectedIndex >= AppItems.Count)
            {
                return; // 行が選択されていない場合は何もしない
            }

            AppLauncherItem selectedItem = (AppLauncherItem)SettingsDataGrid.SelectedItem;
            
            // The item is blanked, not removed, so the list keeps its length and order. It is
            // saved as "[]" with empty values, which still takes up a button slot in the main
            // window on the next load.
            selectedItem.Name = "";
            selectedItem.DisplayName = "";
            selectedItem.FilePath = "";
            selectedItem.Parameters = "";

            SettingsDataGrid.Items.Refresh(); // データグリッドを更新
            MessageBox.Show("削除しました。");
        }
    }
}
