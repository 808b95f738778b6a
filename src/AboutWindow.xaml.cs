using System;
using System.Reflection;
using System.Windows;
using らくらん茶.Properties;

namespace らくらん茶
{
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();

            // アセンブリ情報を取得
            var assembly = Assembly.GetExecutingAssembly();
            // The name and version come from the same AssemblyName, so the version shown is the
            // assembly version, not a file or product version.
            var assemblyName = assembly.GetName();

            // バージョン情報を取得
            var version = assemblyName.Version;
            Console.WriteLine($"アセンブリ名: {assemblyName.Name}");
            Console.WriteLine($"バージョン: {version.ToString()}");
            textVersion.Text = version.ToString();


            // AssemblyAttributesを取得
            var attributes = assembly.GetCustomAttributes(false);

            // Each attribute type is tested on its own rather than with else-if, so one pass over
            // the list can fill several fields. The order in which the attributes are returned
            // does not matter.
            foreach (var attr in attributes)
            {
                if (attr is AssemblyTitleAttribute titleAttr)
                {
                    Console.WriteLine($"タイトル: {titleAttr.Title}");
                    // When a title attribute is present, the label is still given the assembly
                    // name, not the title; the title is only written to the console.
                    textAppName.Text = assemblyName.Name;
                }
                if (attr is AssemblyDescriptionAttribute descAttr)
                {
                    textDescription.Text = descAttr.Description;
                }
                if (attr is AssemblyCompanyAttribute companyAttr)
                {
                    textCompanyName.Text = companyAttr.Company;
                }
                // The product name is only written to the console and fills no control.
                if (attr is AssemblyProductAttribute productAttr)
                {
                    Console.WriteLine($"製品: {productAttr.Product}");
                }
                if (attr is AssemblyCopyrightAttribute copyrightAttr)
                {
                    textAuthor.Text = copyrightAttr.Copyright;
                }
            }

            // The test is an exact string comparison, so only "0" takes this branch, and any other
            // value, including an empty one, gets the dark colors below.
            if (らくらん茶.Properties.Settings.Default.Theme == "0") // ライトモードならこのまま
            {
                AppAboutWindow.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                AppAboutWindow.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                AppGrid.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                textAppName.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                textAppName.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                textVersion.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                textVersion.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                textAuthor.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                textAuthor.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                textCompanyName.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                textCompanyName.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                textDescription.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                textDescription.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            }
            else
            {
                AppAboutWindow.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
                // The same #1E1E1E color is parsed again for every control, so each control gets
                // its own brush instance.
                AppAboutWindow.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#1E1E1E"));
                AppGrid.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#1E1E1E"));
                textAppName.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#1E1E1E"));
                textAppName.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
                textVersion.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#1E1E1E"));
                textVersion.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
                textAuthor.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#1E1E1E"));
                textAuthor.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
                textCompanyName.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#1E1E1E"));
                textCompanyName.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
                textDescription.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#1E1E1E"));
                textDescription.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGray);
            }
        }

        /// <summary>
        /// The dialog is opened with ShowDialog, so closing it returns control to the caller in the
        /// main window.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
