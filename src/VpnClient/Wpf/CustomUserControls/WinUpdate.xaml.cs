using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using VpnClient.Utilitis;
using VpnClient.Wpf.CustomWindows;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Media.Effects;
using VpnClient.Properties;
using System.Net.NetworkInformation;
using System.Windows.Controls;
using MaterialDesignThemes.Wpf;
using U2UConsult.RichHtmlTextBlock.HTMLParser;
using System.Diagnostics.Eventing.Reader;

namespace VpnClient.Wpf.CustomUserControls
{
    public partial class winUpdate : Window
    {

        #region public

        /// <summary>
        /// Must be set before the receive button is clicked; while null, the click does nothing.
        /// </summary>
        public string link = null;
        #endregion

        #region Constructors
        public winUpdate()
        {
            InitializeComponent();
        }

        #endregion



        #region Methods

        private async void BtnRecieve_Click(object sender, RoutedEventArgs e)
        {
            if (link != null)
            {
                AsyncCompletedEventHandler isDoneDownload = delegate (object s, AsyncCompletedEventArgs e1)
                {
                    // On error or cancellation the saved flag stays false, and no install dialog
                    // opens.
                    if (e1.Error != null || e1.Cancelled)
                        return;
                    // Runs on this window's dispatcher thread, because other windows' controls are
                    // touched here.
                    Dispatcher.Invoke(() =>
                    {
                        foreach (Window x in Application.Current.Windows)
                            if (x is winIndex)
                                ((winIndex)x).DialogHostUpdateInstall.IsOpen = true;
                    });
                    Settings.Default.IsDownloadUpdateFinished = true;
                    Settings.Default.Save();
                };
                // The flag is cleared and saved before downloading, so it becomes true only when
                // the handler completes.
                Settings.Default.IsDownloadUpdateFinished = false;
                Settings.Default.Save();
                await PublicClass.SaveUri(new Uri(link), PublicClass.GetCurrentDirectori() + "\\Services\\Update\\update.exe", isDoneDownload);
                // Hide keeps this instance alive, so it can be shown again.
                Hide();
            }

        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Any exception from DragMove is caught and ignored.
                if (e.ChangedButton == MouseButton.Left) DragMove();
            }
            catch (Exception) { }
        }


        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }









        #endregion


    }
}
