using System.Windows;

namespace らくらん茶
{
    public partial class App : Application
    {
    }
}
