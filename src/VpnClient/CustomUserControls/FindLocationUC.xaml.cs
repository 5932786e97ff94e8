/*
 * Shows the user's current public IP, country name and flag, or, when asked with hasDelay, the
 * configured server's name, icon and resolved address. RefreshIp hides the three display elements
 * and fetches an IpLocation from the configured API through winSplash's proxy. It then fills in
 * and reshows those elements on the UI thread through Dispatcher.Invoke. The constructor runs a
 * refresh at once and stores the instance in Vpns.findLocationUC.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VpnClient.ViewModel;
using VpnClient.Wpf;

namespace VpnClient.CustomUserControls
{
    /// <summary>
    /// Interaction logic for FindLocationUC.xaml
    /// </summary>
    public partial class FindLocationUC : UserControl
    {
        System.Threading.Timer timer;
        public static readonly DependencyProperty IsAnimShowProperty = DependencyProperty.Register(
"IsAnimShow", typeof(bool), typeof(FindLocationUC));
        public bool IsAnimShow
        {
            get { return (bool)GetValue(IsAnimShowProperty); }
            set { SetValue(IsAnimShowProperty, value); }
        }
        public FindLocationUC()
        {
            InitializeComponent();
            // Each new instance overwrites the static Vpns.findLocationUC, so that field refers to
            // the most recently constructed control.
            Vpns.findLocationUC = this;
            // Starts the first lookup from the constructor; RefreshIp is async void, so
            // construction continues without waiting for the network result.
            BtnRefreshIp_Click(null,null);
        }
        /// <summary>
        /// Result of the last GetIpLocation call; only the path with hasDelay false reads it.
        /// </summary>
        IpLocation ipLocation;
        
        private void BtnRefreshIp_Click(object sender, RoutedEventArgs e)
        {
            RefreshIp(false);
        }

        /// <summary>
        /// Hides the display first so stale values aren't seen during the lookup. With hasDelay
        /// true the text comes from saved server settings; otherwise it comes from the looked-up
        /// location. Dispatcher.Invoke runs each UI update on the UI thread, whichever thread the
        /// code after an await resumes on.
        /// </summary>
        public async void RefreshIp(bool hasDelay)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                TxtIp.Visibility = Visibility.Hidden;
                BorderImgCountry.Visibility = Visibility.Hidden;
                TxtCountry.Visibility = Visibility.Hidden;
            });
            // The location is fetched in both branches, although the hasDelay branch doesn't use
            // it.
            ipLocation = await Utilitis.JsonToClass.GetIpLocation(Properties.Settings.Default.UrlApi, Wpf.CustomWindows.winSplash.myProxy);

            if (hasDelay)
            {
                if (Properties.Settings.Default.En)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Digits and hyphens are stripped, so a saved name like "Germany-2" shows
                        // as "Germany".
                        TxtCountry.Text = RemoveNumbers(Properties.Settings.Default.ServerNameEn);
                    });
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        TxtCountry.Text = RemoveNumbers(Properties.Settings.Default.ServerNameFa);
                    });
                }
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // A missing or malformed icon URI throws from the Uri or BitmapImage
                        // constructor; the empty catch keeps the previous background.
                        BorderImgCountry.Background = new ImageBrush(new BitmapImage(new Uri(Properties.Settings.Default.ServerCountryIcon)));
                    }
                    catch (Exception)
                    {
                    }
                });
                 // Invoke returns the Task of the async lambda, and awaiting it makes RefreshIp
                 // finish only after the lookup, the optional retry and the final reshow.
                 await  Application.Current.Dispatcher.Invoke(async () =>
                 {
                     try
                     {



                         var ipAddrs = await Utilitis.PublicClass.GetIpHost(Properties.Settings.Default.ServerAddres);

                         if (ipAddrs.ToString() == "0.0.0.0")
                         {
                             await Task.Delay(10000);
                             ipAddrs = await Utilitis.PublicClass.GetIpHost(Properties.Settings.Default.ServerAddres);
                         }




                         if (ipAddrs != null)
                         {
                             TxtIp.Text = ipAddrs.ToString();
                         }
                     }
                     catch (Exception ex)
                     {
                         // Failures are logged and swallowed, so the elements below are still
                         // shown, with TxtIp keeping its previous text.
                         Utilitis.PublicClass.Log("logVpnWelvitro.txt", ex.Message);
                     }
                     TxtIp.Visibility = Visibility.Visible;
                     BorderImgCountry.Visibility = Visibility.Visible;
                     TxtCountry.Visibility = Visibility.Visible;
                 });
                return;
            }
            // When this application resource equals "n", the elements are reshown with their
            // previous values and the fetched location is discarded.
            if (Application.Current.Resources["StrThreadMustBeClose"] as String == "n")
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TxtIp.Visibility = Visibility.Visible;
                    BorderImgCountry.Visibility = Visibility.Visible;
                    TxtCountry.Visibility = Visibility.Visible;
                });
                return;
            }
             
             
            // If the fetch returned null or either country name is null, the method returns with
            // all three elements left hidden.
            if (ipLocation != null)
            {
                if (ipLocation.countryNameEng == null)
                    return;
                if (ipLocation.countryNameEng == null || ipLocation.countryNamePer == null)
                    return;
                if(Properties.Settings.Default.En)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        TxtCountry.Text = ipLocation.countryNameEng;
                   });
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        TxtCountry.Text = ipLocation.countryNamePer;
                    });
                }
                if (ipLocation.flag != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        try
                        {
                            // The flag URI comes from the API response; a bad value is ignored and
                            // the old flag stays.
                            BorderImgCountry.Background = new ImageBrush(new BitmapImage(new Uri(ipLocation.flag)));
                        }
                        catch (Exception)
                        {
                        }
                    });
                }
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TxtIp.Text = ipLocation.ip;
                    TxtIp.Visibility = Visibility.Visible;
                    BorderImgCountry.Visibility = Visibility.Visible;
                    TxtCountry.Visibility = Visibility.Visible;
                });
                Utilitis.PublicClass.Log("logVpnWelvitro.txt", " FindLocation:Good ");
            }

        }
        private string RemoveNumbers(string input)
        {
            // The pattern [\d-] removes every digit and hyphen, e.g. "UK-London 3" becomes
            // "UKLondon ".
            return System.Text.RegularExpressions.Regex.Replace(input, @"[\d-]", string.Empty);
        }
    }
}
