/*
 * Lets the user choose between the En and Fa options. The chosen option shows a visible icon and
 * the SolidColorOverlay background; the other gets a hidden icon and a transparent background.
 * Initialize draws this state from Settings.Default.En when the control is built, and each click
 * handler switches it, calls winSplash.ChangeLang and saves the setting. The back button puts a
 * new SettingUC into the winIndex menu.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using VpnClient.Properties;
using VpnClient.Utilitis;
using VpnClient.Wpf.CustomWindows;
using VpnClient.Wpf.CustomUserControls;
namespace VpnClient.CustomUserControls
{
    /// <summary>
    /// Interaction logic for LanguageUC.xaml
    /// </summary>
    public partial class LanguageUC : UserControl
    {
        public LanguageUC()
        {
            InitializeComponent();
            Initialize();
        }
        /// <summary>
        /// Icon visibility doubles as the selection state that the click handlers test, so it must
        /// be set here to match the saved setting.
        /// </summary>
        private void Initialize()
        {
            if(Settings.Default.En)
            {
                PackIconEn.Visibility = Visibility.Visible;
                CheckBoxEn.Background = Application.Current.Resources["SolidColorOverlay"] as SolidColorBrush;
                PackIconFa.Visibility = Visibility.Hidden;
                CheckBoxFa.Background = new SolidColorBrush(Colors.Transparent);
            }
            else
            {
                PackIconFa.Visibility = Visibility.Visible;
                CheckBoxFa.Background = Application.Current.Resources["SolidColorOverlay"] as SolidColorBrush;
                PackIconEn.Visibility = Visibility.Hidden;
                CheckBoxEn.Background = new SolidColorBrush(Colors.Transparent);
            }
        }
        private void Btnback_Click(object sender, RoutedEventArgs e)
        {
            // Every open winIndex window gets its GridMenu emptied and a freshly constructed
            // SettingUC added.
            foreach(Window win in Application.Current.Windows)
            {
                
                // This is an exact type comparison, so a window of a class derived from winIndex
                // would not match.
                if(win.GetType()==typeof(winIndex))
                {
                    (win as winIndex).GridMenu.Children.Clear();
                    (win as winIndex).GridMenu.Children.Add(new SettingUC());
                }
            }
        }

        private void CheckBoxEn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the option that is already selected does nothing, so ChangeLang and Save
            // run only on an actual change.
            if (PackIconEn.Visibility==Visibility.Hidden)
            {
                PackIconEn.Visibility = Visibility.Visible;
                CheckBoxEn.Background= Application.Current.Resources["SolidColorOverlay"] as SolidColorBrush;
                PackIconFa.Visibility = Visibility.Hidden;
                CheckBoxFa.Background = new SolidColorBrush(Colors.Transparent  );
                // ChangeLang is called before Settings.Default.En is updated, so during that call
                // the setting still holds the old language.
                winSplash.ChangeLang(true);
                Settings.Default.En = true;
                Settings.Default.Save();
            }
        }

        private void CheckBoxFa_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (PackIconFa.Visibility == Visibility.Hidden)
            {
                PackIconFa.Visibility = Visibility.Visible;
                CheckBoxFa.Background = Application.Current.Resources["SolidColorOverlay"] as SolidColorBrush;
                PackIconEn.Visibility = Visibility.Hidden;
                CheckBoxEn.Background = new SolidColorBrush(Colors.Transparent);
                // Same order as the En handler: the language change comes first, then the saved
                // flag is set to false and persisted.
                winSplash.ChangeLang(false);
                Settings.Default.En = false;
                Settings.Default.Save();
            }
        }
    }
}
