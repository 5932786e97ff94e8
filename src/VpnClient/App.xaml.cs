using System.Windows;

namespace VpnClient
{
    /// <summary>
    /// The program's start: App.xaml opens the splash window, which checks the settings, the
    /// internet and the saved login and hands on to the main or the login window.
    /// </summary>
    public partial class App : Application
    {
    }
}
