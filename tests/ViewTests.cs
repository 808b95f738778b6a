/*
 * Loads the built XAML files as XML and checks that the handlers, commands and bindings the
 * code-behind relies on appear where expected. Every lookup uses the WPF presentation namespace,
 * so elements outside it are not matched.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace らくらん茶.Tests
{
    /// <summary>
    /// ビューの XAML が、各ジョブのハンドラとバインディングにつながっているかを確かめる
    /// </summary>
    public class ViewTests
    {
        private static readonly XNamespace Wpf = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private static XElement Load(string file)
        {
            // Paths resolve against AppContext.BaseDirectory, so the XAML files must sit in the
            // test output folder; a missing file throws and fails the test.
            return XDocument.Load(Path.Combine(AppContext.BaseDirectory, file)).Root;
        }

        /// <summary>
        /// parent の下で attribute が value の element をちょうど1つ返す
        /// </summary>
        private static XElement Single(XElement parent, string element, string attribute, string value)
        {
            // Assert.Single fails on zero or several matches, so a duplicated handler fails as
            // surely as a missing one.
            return Assert.Single(parent.Descendants(Wpf + element), e => (string)e.Attribute(attribute) == value);
        }

        [Fact]
        public void AppStartsMainWindow()
        {
            Assert.Equal("MainWindow.xaml", (string)Load("App.xaml").Attribute("StartupUri"));
        }

        [Fact]
        public void MainWindowMenuCommandAndButtons()
        {
            var window = Load("MainWindow.xaml");
            // Exactly one Menu must exist, and its items are searched only inside it.
            var menu = Assert.Single(window.Descendants(Wpf + "Menu"));
            Single(menu, "MenuItem", "Click", "SettingsClick");
            Single(menu, "MenuItem", "Click", "VersionInfoClick");
            Single(menu, "MenuItem", "Command", "ApplicationCommands.Close");
            // Close needs both the menu item and a CommandBinding whose Executed names the
            // handler.
            Assert.Equal("CloseCommand_Executed",
                (string)Single(window, "CommandBinding", "Command", "ApplicationCommands.Close").Attribute("Executed"));

            // SetButtonContent は見つけた Button ごとに LoadSettings のデフォルト20個から1つずつ渡す
            Assert.Equal(20, window.Descendants(Wpf + "Button").Count());
            // 右上のホバー判定は Width を読む
            Assert.True(double.TryParse((string)window.Attribute("Width"), out _));
        }

        [Fact]
        public void SettingsWindowGridAndSave()
        {
            var window = Load("SettingsWindow.xaml");
            var grid = Assert.Single(window.Descendants(Wpf + "DataGrid"));
            Assert.Equal("{Binding AppItems}", (string)grid.Attribute("ItemsSource"));
            // SaveSettings が書く4つの値を列が編集する
            Assert.Equal(
                new[] { "{Binding DisplayName}", "{Binding FilePath}", "{Binding Name}", "{Binding Parameters}" },
                grid.Descendants(Wpf + "DataGridTextColumn").Select(c => (string)c.Attribute("Binding")).OrderBy(b => b, StringComparer.Ordinal));
            Single(grid, "Button", "Click", "SelectFile");
            // The delete item must sit in the grid's only ContextMenu.
            Single(Assert.Single(grid.Descendants(Wpf + "ContextMenu")), "MenuItem", "Click", "ItemDelete_Click");
            Single(window, "Button", "Click", "SaveSettings");
        }

        [Fact]
        public void AboutWindowCloses()
        {
            Single(Load("AboutWindow.xaml"), "Button", "Click", "CloseButton_Click");
        }
    }
}
