/*
 * Shows the download and upload byte totals kept in application settings, formatted through
 * AutoByteSize, and lets the user set both back to zero. The back button returns to the settings
 * page by replacing the contents of the main window's GridMenu.
 */
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using VpnClient.Utilities;
using VpnClient.Wpf;

namespace VpnClient.CustomUserControls
{
    public partial class DataUasgeUC : UserControl
    {

        public DataUasgeUC()
        {
            InitializeComponent();
            TxtDowloadBytes.Text = AutoByteSize.ToPrettySize(Properties.Settings.Default.DownloadBytes, 0);
            TxtUploadBytes.Text = AutoByteSize.ToPrettySize(Properties.Settings.Default.UploadBytes, 0);
        }

        private void Btnback_Click(object sender, RoutedEventArgs e)
        {
            // Clearing first leaves the new SettingUC as the only child of GridMenu.
            Wpf.Vpns.winIndexStatic.GridMenu.Children.Clear();
            Wpf.Vpns.winIndexStatic.GridMenu.Children.Add(new Wpf.CustomUserControls.SettingUC());
        }

        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.DownloadBytes = 0;
            Properties.Settings.Default.UploadBytes = 0;
            // Saving keeps the zeroed totals across restarts of the application.
            Properties.Settings.Default.Save();

            // The text is written directly rather than through ToPrettySize, so this label may
            // differ from the formatter's own output for zero.
            TxtDowloadBytes.Text = "0 Bytes";
            TxtUploadBytes.Text = "0 Bytes";
        }
    }
}
