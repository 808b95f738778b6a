/*
 * Runs a launcher window whose buttons start programs listed in a settings.txt file next to the
 * working directory. The constructor restores the last window position, hooks hover handlers onto
 * every button, loads the list into AppItems, and then hands the items to the buttons in tree
 * order. A single two-second DispatcherTimer is shared by all buttons: entering a button arms it,
 * leaving stops it, and when it fires it raises Click on the hovered button, so holding the
 * pointer still starts the program. Closing saves the window position to the application settings.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using らくらん茶.Properties;

namespace らくらん茶
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// One timer serves every button and the top-right corner region, so starting it from one
        /// place restarts the shared countdown.
        /// </summary>
        private DispatcherTimer hoverTimer; // マウス重なりを検知するタイマー
        private Button hoveredButton; // 現在ホバー中の Button
        private bool isHoveringCloseButton = false; // 右上ボタンのホバー状態
        /// <summary>
        /// The counter is a field, not a parameter, so the recursive calls of SetButtonContent keep
        /// numbering across branches of the tree.
        /// </summary>
        private int appIDCounter = 0;  // カウンタ変数

        /// <summary>
        /// The name is relative, so it resolves against whatever the current directory is when it
        /// is read; ExecuteAppWithParameters changes that directory.
        /// </summary>
        private const string SettingsFile = "settings.txt";

        /// <summary>
        /// The collection is filled before DataContext is set, so bindings see the loaded items
        /// from the start.
        /// </summary>
        public ObservableCollection<AppLauncherItem> AppItems { get; set; } = new ObservableCollection<AppLauncherItem>();

        public MainWindow()
        {
            InitializeComponent();

            //前回終了時の位置に設定
            Left = らくらん茶.Properties.Settings.Default.Left;
            Top = らくらん茶.Properties.Settings.Default.Top;

            hoverTimer = new DispatcherTimer();
            hoverTimer.Interval = TimeSpan.FromSeconds(2); // 2秒の遅延
            hoverTimer.Tick += HoverTimer_Tick;

            // すべての Button にホバーイベントを登録
            RegisterButtonEvents(this);
            // マウス移動イベントを追加
            this.MouseMove += Screen_MouseMove;

            // LoadSettings must run before SetButtonContent, which indexes into AppItems, and the
            // counter must be 0 so that the first button gets item 0.
            LoadSettings();
            appIDCounter = 0; // カウンタを初期化
            SetButtonContent(this);

            DataContext = this;

            // ダークモードに変更
            AppMainWindow.Background = (Brush)new BrushConverter().ConvertFromString("#1E1E1E");
            // These colors are set without reading the Theme setting, so the main window is always
            // dark.
            FileMenu.Background = (Brush)new BrushConverter().ConvertFromString("#1E1E1E");
            FileMenu.Foreground = (Brush)new BrushConverter().ConvertFromString("LightGray");
        }

        /// <summary>
        /// 設定ファイルから読み込んだ値をボタンにセットする
        /// </summary>
        /// <param name="parent"></param>
        private void SetButtonContent(DependencyObject parent)
        {
            // Buttons take items in depth-first logical-tree order: the first button found gets
            // item 0, the second item 1. Buttons beyond the last item get none.
            foreach (var child in LogicalTreeHelper.GetChildren(parent))
            {
                if (child is Button button)
                {
                    // すべてのButtonに対して処理
                    if (appIDCounter >= AppItems.Count)
                    {
                        // Once the items run out, the remaining buttons keep their XAML content. The
                        // return ends only this level, so later branches reach the same check.
                        return;
                    }

                    // With three items and five buttons, the first three buttons get items 0 to 2
                    // and the counter stops at 3, which makes the remaining buttons return early.
                    AppLauncherItem appItem = AppItems[appIDCounter];
                    button.Content = appItem.DisplayName;
                    // An item with an empty path gets its label but no Click handler, so hovering
                    // over it does nothing. Each call adds a handler, so running this method twice
                    // would launch the program twice per click.
                    if (appItem.FilePath != "")
                    {
                        // クリックイベントハンドラの登録
                        button.Click += (sender, e) => ExecuteAppWithParameters(appItem.FilePath, appItem.Parameters);
                    }
                    // The counter moves on even when no handler is attached, so an empty entry
                    // still uses up its button.
                    appIDCounter++; // カウンタをインクリメント
                }
                else if (child is DependencyObject childObject)
                {
                    SetButtonContent(childObject); // 再帰的に子要素をチェック
                }
            }
        }

        /// <summary>
        /// ウィンドウのすべての子要素を探索し `Button` にイベントを登録
        /// </summary>
        /// <param name="parent"></param>
        private void RegisterButtonEvents(DependencyObject parent)
        {
            // This walks the same logical tree as SetButtonContent but has no item limit, so every
            // button gets the hover handlers, including those without items.
            foreach (var child in LogicalTreeHelper.GetChildren(parent))
            {
                if (child is Button button)
                {
                    // ボタンのイベントを登録
                    button.MouseEnter += Button_MouseEnter;
                    button.MouseLeave += Button_MouseLeave;
                }
                else if (child is DependencyObject childObject)
                {
                    // 再帰的に子要素をチェック
                    RegisterButtonEvents(childObject);
                }
            }                
        }

        /// <summary>
        /// マウス移動を検知し、特定の座標にホバーしているか判定
        /// </summary>
        private void Screen_MouseMove(object sender, MouseEventArgs e)
        {
            // ウィンドウ右上の×ボタンのおおよその座標範囲（適宜調整）
            var closeButtonRect = new Rect(this.Width - 30, 0, 30, 20); // 右上30x20px
            // The rectangle is measured from Width, the window's outer size, so its position moves
            // with the window's size.
            var mousePosition = e.GetPosition(this); // ウィンドウ内のマウス位置を取得

            if (closeButtonRect.Contains(mousePosition))
            {
                // The flag makes the timer start only on entry into the region and not on every
                // mouse move inside it, which would restart the countdown.
                if (!isHoveringCloseButton)
                {
                    isHoveringCloseButton = true;
                    hoverTimer.Start(); // 2秒カウント開始
                }
            }
            else
            {
                if (isHoveringCloseButton)
                {
                    isHoveringCloseButton = false;
                    hoverTimer.Stop(); // ホバーが解除されたらカウントをリセット
                }
            }
        }

        /// <summary>
        /// ホバー後、2秒経過したら Button の Click イベントを発火
        /// </summary>
        private void HoverTimer_Tick(object sender, EventArgs e)
        {
            hoverTimer.Stop(); // タイマーを停止
            // If the timer was started only by the corner region, hoveredButton is null and
            // nothing is raised. Otherwise the raised ClickEvent reaches the launch handler added
            // in SetButtonContent.
            hoveredButton?.RaiseEvent(new RoutedEventArgs(Button.ClickEvent)); // ボタンのクリックイベントを発火
        }

        /// <summary>
        /// ボタンにマウスが入ったとき（2秒後に Click 予定）
        /// </summary>
        private void Button_MouseEnter(object sender, EventArgs e)
        {
            // The timer is only started, not restarted from zero, when it is already running.
            hoveredButton = sender as Button;
            hoverTimer.Start(); // 2秒カウント開始
        }

        /// <summary>
        /// ボタンからマウスが離れたら、カウントをリセット
        /// </summary>
        private void Button_MouseLeave(object sender, EventArgs e)
        {
            // Clearing the button means a late tick raises nothing.
            hoverTimer.Stop(); // ホバーが解除されたらカウントをリセット
            hoveredButton = null;
        }

        /// <summary>
        /// Shutdown ends the whole application, which also closes this window and runs OnClosed, so
        /// the position is still saved.
        /// </summary>
        private void CloseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // ウィンドウを閉じるコマンドを実行
            Application.Current.Shutdown();
        }

        /// <summary>
        /// アプリを起動する
        /// </summary>
        /// <param name="appPath"></param>
        /// <param name="parameters"></param>
        private void ExecuteAppWithParameters(string appPath, string parameters)
        {
            if (appPath == "")
            {
                return; // ファイルパスが空の場合は何もしない
            }
            // A relative path is checked against the current directory at the moment of the click.
            if (File.Exists(appPath))
            {
                try
                {
                    appPath = Path.GetFullPath(appPath); // 相対パスは移動前のカレントディレクトリで解決する
                    // This changes the current directory for the whole process, so the launched
                    // program starts in its own folder, and later relative reads of settings.txt
                    // resolve there too.
                    Environment.CurrentDirectory = Path.GetDirectoryName(appPath);

                    // The parameters are passed as one command-line string, unsplit.
                    Process.Start(appPath, parameters);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Failed to open App: " + ex.Message);
                }
            }
            else
            {
                MessageBox.Show("指定されたアプリが見つかりません！");
            }
        }

        /// <summary>
        /// 設定ファイルを読み込み、表示する
        /// </summary>
        private void LoadSettings()
        {
            // Clearing first means that reloading rebuilds the list instead of adding to it.
            AppItems.Clear();

            try
            {
                if (File.Exists(SettingsFile))
                {
                    var lines = File.ReadAllLines(SettingsFile, Encoding.UTF8);
                    AppLauncherItem currentItem = null;

                    foreach (var line in lines)
                    {
                        if (string.IsNullOrWhiteSpace(line)) continue;

                        // A bracketed line starts a new item. Trim removes every leading and
                        // trailing bracket, so "[[App]]" gives the name "App".
                        if (line.StartsWith("[") && line.EndsWith("]"))
                        {
                            currentItem = new AppLauncherItem { Name = line.Trim(new char[] { '[', ']' }) };
                            AppItems.Add(currentItem);
                        }
                        else if (currentItem != null)
                        {
                            // Splitting at most twice keeps any later '=' in the value, so
                            // "Parameters=/x=1" gives the key "Parameters" and the value "/x=1".
                            // Lines before the first section are skipped because currentItem is
                            // still null.
                            var parts = line.Split(new char[] { '=' }, 2);
                            if (parts.Length == 2)
                            {
                                // Keys must match exactly, with case and no spaces, so "FilePath =
                                // x" is ignored, as are unknown keys. A repeated key overwrites
                                // the earlier value.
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
                    // 設定ファイルがない場合は、20個のデフォルトアイテムを追加する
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
            catch (Exception ex)
            {
                // Items parsed before the error stay in AppItems, so the buttons get a partial
                // list.
                MessageBox.Show("設定ファイルの読み込みで設定でエラーが発生しました。" + ex.Message); // エラー発生時にメッセージを表示
            }
        }

        // ダイアログウィンドウ「設定」
        private void SettingsClick(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks here, but the buttons were already labeled at startup, so saved
            // changes reach them only after a restart.
            SettingsWindow settingsWindow = new SettingsWindow();             //設定ウィンドウを開く
            settingsWindow.ShowDialog();                                     //ダイアログウィンドウとして表示
        }

        private void VersionInfoClick(object sender, RoutedEventArgs e)
        {
            AboutWindow aboutWindow = new AboutWindow();             //バージョン情報ウィンドウを開く
            aboutWindow.ShowDialog();                                     //ダイアログウィンドウとして表示
        }

        /// <summary>
        /// 終了する際にUIの位置を記録する
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            // The position is read after the base close handling and saved to per-user settings,
            // which the constructor reads on the next start.
            base.OnClosed(e);

            // 終了時にウィンドウの位置を保存
            らくらん茶.Properties.Settings.Default.Left = this.Left;
            らくらん茶.Properties.Settings.Default.Top = this.Top;
            らくらん茶.Properties.Settings.Default.Save();
        }
    }
}
