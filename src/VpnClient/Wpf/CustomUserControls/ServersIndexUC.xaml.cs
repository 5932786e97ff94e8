/*
 * Drives the two menu buttons of the server index panel: one opens a protocol picker, the other
 * opens the server-country list for the protocol held in the StrServerProtocol application
 * resource. The picker list comes from GetLisConfig, which combines a fixed smart entry, one entry
 * per key of winSplash.Servers, PPTP and an optional Binance entry. The three small lookup helpers
 * give each entry its icon path, visibility and highlight brush, and SortProtocols then reorders
 * them. The server path runs LoadServers on a worker thread and sends control creation and changes
 * back through the application dispatcher. Both paths act only while vpnPower is Disconnected,
 * swap their new control into Vpns.winIndexStatic.GridMenu, and share the isProccesing flag so a
 * second click is ignored until the first finishes; the static Initiallize, run from the
 * constructor, maps the same protocol string to the IconServerProtocol resource.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VpnClient.Utilitis;
using VpnClient.ViewModel;
using VpnClient.Wpf.CustomWindows;
using static VpnClient.Wpf.CustomWindows.winIndex;
using Config = VpnClient.ViewModel.ConfigType.Config;

namespace VpnClient.Wpf.CustomUserControls
{
    public partial class ServersIndexUC : UserControl
    {
        #region Instance / Constructor
        /// <summary>
        /// Builds the XAML tree, then refreshes the app-wide IconServerProtocol resource from the
        /// current StrServerProtocol value and logs. The log call passes a bare file name, whereas
        /// the click handler prefixes PublicClass.GetCurrentDirectori().
        /// </summary>
        public ServersIndexUC()
        {
            InitializeComponent();
            Initiallize();
            PublicClass.Log("logVpnWelvitro.txt", " Opening & Closing ServerIndexUC Methoud ");
        }
        #endregion

        #region Fileds
        /// <summary>
        /// Per-instance busy flag shared by BtnServer_Click and BtnProtocl_Click: set before their
        /// async work and cleared after, so a click on either button while one is running returns
        /// at once.
        /// </summary>
        private bool isProccesing = false;
        /// <summary>
        /// Last protocol list shown by BtnProtocl_Click, already sorted by SortProtocols. Being
        /// static, it is the same for every instance, and it stays null until the protocol menu has
        /// been opened once.
        /// </summary>
        public static List<ConfigUserControl> ConfigUserControls;
        #endregion

        #region Methods
        /// <summary>
        /// Compares the StrServerProtocol string against each protocol name and copies the matching
        /// icon resource into IconServerProtocol. The ifs are independent, so every check runs even
        /// after a match, and if nothing matches IconServerProtocol keeps its previous value. Most
        /// checks ignore case with the current culture, so a lowercase name still finds its icon,
        /// but the smart branch uses == and needs an exact match.
        /// </summary>
        public static void Initiallize()
        {
            if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, Config.CISCO.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
            {
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconCISCO");
            }
            if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, Config.L2TP.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
            {
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconL2TP");
            }
            if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, Config.PPTP.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
            {
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconPptp");
            }
            if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, Config.IPSEC.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
            {
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconIpsec");
            }
            if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, Config.IKEV2.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
            {
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconIkev2");
            }
            if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, "ShadowSocks", System.StringComparison.CurrentCultureIgnoreCase))
            {
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconSSR");
            }
            if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, "Binance", System.StringComparison.CurrentCultureIgnoreCase))
            {
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconBinance");
            }
            if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, Config.OPENVPN.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
            {
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconOpenVpn");
            }
            if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, "WELVITRO+", System.StringComparison.CurrentCultureIgnoreCase))
            {
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconWelvitroPlus");
            }
            if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, Config.OPENCONNECT.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
            {
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconOpenConnect");
            }
            if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, Config.KERIO.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
            {
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconKerio");
            }
            // Only this SSTP check is chained to the smart branch below, so the smart test runs
            // whenever the value is not SSTP; it accepts either Config.SMART or Config.هوشمند.
            if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, Config.SSTP.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
            {
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconSSmp");
            }
            else if (Application.Current.FindResource("StrServerProtocol") as string == Config.SMART.ToString() || Application.Current.FindResource("StrServerProtocol") as string == Config.هوشمند.ToString())
            {
                // The smart icon has a dark and a light variant chosen by the saved Dark setting;
                // every other protocol uses a single icon whatever the theme.
                if (Properties.Settings.Default.Dark)
                {
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconSmartConfigDark");
                }
                else
                {
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconSmartConfigWhite");
                }
            }
        }
        /// <summary>
        /// Maps a protocol name to a relative image path under /Assets/drawable/Config, ignoring
        /// case with the invariant culture. A name with no branch, such as Config.VPN, keeps the
        /// default vpn.png. Example: a name equal to Config.OPENVPN.ToString() in any letter case
        /// returns "/Assets/drawable/Config/openvpn.png".
        /// </summary>
        private async Task<string> GetImgSource(string name)
        {
            string path = "/Assets/drawable/Config/vpn.png";
            // The comparisons run on a thread-pool thread and write the captured path variable; it
            // is read only after the await, so the caller gets the final value.
            await Task.Run(() =>
            {
                if (string.Equals(name, Config.CISCO.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                {
                    path = "/Assets/drawable/Config/cisco.png";
                }
                if (string.Equals(name, Config.IKEV2.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                {
                    path = "/Assets/drawable/Config/Ikv2.png";
                }
                if (string.Equals(name, Config.OPENVPN.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                {
                    path = "/Assets/drawable/Config/openvpn.png";
                }
                if (string.Equals(name, "ShadowSocks", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    path = "/Assets/drawable/Config/SSR.png";
                }
                if (string.Equals(name, "Binance", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    path = "/Assets/drawable/Config/binance.png";
                }
                if (string.Equals(name, "WELVITRO+", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    path = "/Assets/drawable/Config/infooplus.png";
                }
                if (string.Equals(name, Config.IPSEC.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                {
                    path = "/Assets/drawable/Config/ipsek.png";
                }
                if (string.Equals(name, Config.L2TP.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                {
                    path = "/Assets/drawable/Config/l2tp.png";
                }
                if (string.Equals(name, Config.PPTP.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                {
                    path = "/Assets/drawable/Config/pptp.png";
                }
                if (string.Equals(name, Config.OPENCONNECT.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                {
                    path = "/Assets/drawable/Config/Openconnect.png";
                }
                if (string.Equals(name, Config.SSTP.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                {
                    path = "/Assets/drawable/Config/SSmp.png";
                }
                // Only the Kerio check has an else, so the smart branch runs for any name that is
                // not Kerio; the theme setting then picks between the two smart images.
                if (string.Equals(name, Config.KERIO.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                {
                    path = "/Assets/drawable/Config/Kerio.png";
                }
                else if (string.Equals(name, Config.SMART.ToString(), System.StringComparison.InvariantCultureIgnoreCase) || string.Equals(name, Config.هوشمند.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                {
                    if (Properties.Settings.Default.Dark)
                    {
                        path = "/Assets/drawable/Config/SmartConfigDark.png";
                    }
                    else
                    {
                        path = "/Assets/drawable/Config/SmartConfigWhite.png";
                    }
                }
            });

            return path;
        }
        /// <summary>
        /// Returns Visible when the name equals the saved ServerType setting and Collapsed for
        /// every other name; GetLisConfig stores it as the entry's isSelcted, so only entries named
        /// like the saved type are marked.
        /// </summary>
        private async Task<Visibility> GetSelectedItem(string name)
        {
            Visibility isSeleted = Visibility.Collapsed;
            await Task.Run(() =>
            {
                // Case is ignored with the current culture, so an uppercased key from GetLisConfig
                // still matches a ServerType saved in another case.
                if (string.Equals(name, Properties.Settings.Default.ServerType, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    isSeleted = Visibility.Visible;
                }
            });

            return isSeleted;
        }
        /// <summary>
        /// Gives the highlight brush for the saved ServerType, using the same comparison as
        /// GetSelectedItem so the brush and the selection mark agree; any other name gets a new
        /// transparent brush.
        /// </summary>
        private async Task<Brush> GetBrushItem(string name)
        {
            Brush brush = new SolidColorBrush(Colors.Transparent);
            await Task.Run(() =>
            {
                if (string.Equals(name, Properties.Settings.Default.ServerType, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    // If the SolidColorOverlay resource is not a SolidColorBrush, the as cast
                    // makes brush null in place of the transparent default.
                    brush = Application.Current.Resources["SolidColorOverlay"] as SolidColorBrush;
                }
            });

            return brush;
        }
        /// <summary>
        /// Builds the protocol menu in a fixed sequence: the smart entry, one entry per key in
        /// winSplash.Servers, a PPTP entry, the Binance entry when Binance servers exist.
        /// SortProtocols then puts them in display order and drops any name it has no rank for.
        /// </summary>
        public async Task<List<ConfigUserControl>> GetLisConfig()
        {
            List<ConfigUserControl> configUsers = null;
            // Dispatcher.Invoke with an async lambda returns that lambda's Task, which is awaited
            // here, so the list is built on the UI thread and configUsers is assigned before it is
            // returned.
            await Application.Current.Dispatcher.Invoke(async () =>
            {
                // The smart entry is always placed at index 0; SortProtocols examines index 0 only
                // on its first pass, and that pass is where it takes the smart entry.
                var newConfigList = new List<ConfigUserControl>
                {
                    new ConfigUserControl { Name = Config.SMART.ToString() , Config_Icon = new System.Uri(await GetImgSource(Config.SMART.ToString()), System.UriKind.Relative), isSelcted=await GetSelectedItem(Config.SMART.ToString()),brush= await GetBrushItem(Config.SMART.ToString()) },
                };

                foreach (var item in winSplash.Servers)
                {
                    // The VPN key appears in the menu as L2TP; PPTP, appended after the loop, maps
                    // back to this same VPN group in LoadServers.
                    if (string.Equals(item.Key, Config.VPN.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        newConfigList.Add(new ConfigUserControl { Name = Config.L2TP.ToString(), Config_Icon = new System.Uri(await GetImgSource(Config.L2TP.ToString()), System.UriKind.Relative), isSelcted = await GetSelectedItem(Config.L2TP.ToString()), brush = await GetBrushItem(Config.L2TP.ToString()) });
                    }
                    else
                    {
                        // The shown name is uppercased, but icon and selection use the original
                        // key. For example, a ShadowSocks key shows as SHADOWSOCKS, which
                        // SortProtocols still ranks because it ignores case for that name.
                        newConfigList.Add(new ConfigUserControl { Name = item.Key.ToUpper(), Config_Icon = new System.Uri(await GetImgSource(item.Key), System.UriKind.Relative), isSelcted = await GetSelectedItem(item.Key), brush = await GetBrushItem(item.Key) });
                    }
                }
                // PPTP is appended unconditionally after every key-derived entry; if
                // winSplash.Servers also has a PPTP key, SortProtocols keeps just one of the two.
                newConfigList.Add(new ConfigUserControl { Name = Config.PPTP.ToString(), Config_Icon = new System.Uri(await GetImgSource(Config.PPTP.ToString()), System.UriKind.Relative), isSelcted = await GetSelectedItem(Config.PPTP.ToString()), brush = await GetBrushItem(Config.PPTP.ToString()) });
                // Adds the Binance entry only when winSplash.BinanceServers holds at least one
                // server.
                await AddBinanceSevers(newConfigList);

                configUsers = SortProtocols(newConfigList);
            });
            return configUsers ;
        }
        /// <summary>
        /// Builds the display order by scanning oldList repeatedly. The smart-config entry
        /// (SmartConfig or GlobalConfig) is taken once, when first seen, and leaves counter as it
        /// is. Otherwise counter is the rank being searched for, 0 to 11: WELVITRO+, Binance,
        /// ShadowSocks, OpenVPN, IKE, IKEv2, OpenConnect, PPTP, L2TP, Kerio, SSTP, IPsec. Names with
        /// no rank here never reach newList. A protocol added to the menu needs a rank of its own. An
        /// empty oldList returns an empty list.
        /// </summary>
        public List<ConfigUserControl> SortProtocols(List<ConfigUserControl> oldList)
        {
            // Rank being searched for. It rises by one on every match and on every pass that ends
            // without one, and restarts stop at 12, so the loop makes at most 13 passes over
            // oldList.
            int counter = 0;
            // Keeps a second smart entry out: once one is taken, later smart names fall through to
            // the rank checks, which none of them match, so they are dropped.
            bool globalConfigIsAdded = false;

            List<ConfigUserControl> newList = new List<ConfigUserControl>();
            // Worked example for [SmartConfig, OPENVPN, L2TP, PPTP]. The first pass takes
            // SmartConfig, and the passes for ranks 0, 1 and 2 find nothing. OPENVPN matches rank 3
            // despite the case, and the passes for IKE to OpenConnect find nothing. PPTP and L2TP
            // follow, giving [SmartConfig, OPENVPN, PPTP, L2TP].
            for (int i = 0; i < oldList.Count; i++)
            {
                // Smart names are compared with ==, so only an exact-case match counts. The entry
                // is taken wherever the scan meets it, which puts it first only when it sits at
                // index 0, as GetLisConfig arranges.
                if ((oldList[i].Name == Config.SMART.ToString() || oldList[i].Name == Config.هوشمند.ToString()) && !globalConfigIsAdded)
                {
                    newList.Add(oldList[i]);
                    globalConfigIsAdded = true;
                }
                else if (counter == 0 && string.Equals(oldList[i].Name, "WELVITRO+", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    newList.Add(oldList[i]);
                    // Setting i to 0 restarts the scan, and the loop's i++ then moves it to 1, so
                    // each new pass begins at index 1. Each rank takes only the first match found,
                    // because counter moves on right after it; a duplicate name, such as a second
                    // PPTP, is dropped.
                    i = 0;
                    counter++;
                }
                else if (counter == 1 && string.Equals(oldList[i].Name, "Binance", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    newList.Add(oldList[i]);
                    i = 0;
                    counter++;
                }
                else if (counter == 2 && string.Equals(oldList[i].Name, "ShadowSocks", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    newList.Add(oldList[i]);
                    i = 0;
                    counter++;
                }
                else if (counter == 3 && string.Equals(oldList[i].Name, Config.OPENVPN.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                {
                    newList.Add(oldList[i]);
                    i = 0;
                    counter++;
                }
                else if (counter == 4 && string.Equals(oldList[i].Name, Config.CISCO.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                {
                    newList.Add(oldList[i]);
                    i = 0;
                    counter++;
                }
                else if (counter == 5 && string.Equals(oldList[i].Name, Config.IKEV2.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                {
                    newList.Add(oldList[i]);
                    i = 0;
                    counter++;
                }
                else if (counter == 6 && string.Equals(oldList[i].Name, Config.OPENCONNECT.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                {
                    newList.Add(oldList[i]);
                    i = 0;
                    counter++;
                }
                else if (counter == 7 && string.Equals(oldList[i].Name, Config.PPTP.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                {
                    newList.Add(oldList[i]);
                    i = 0;
                    counter++;
                }
                else if (counter == 8 && string.Equals(oldList[i].Name, Config.L2TP.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                {
                    newList.Add(oldList[i]);
                    i = 0;
                    counter++;
                }
                else if (counter == 9 && string.Equals(oldList[i].Name, Config.KERIO.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                {
                    newList.Add(oldList[i]);
                    i = 0;
                    counter++;
                }
                else if (counter == 10 && string.Equals(oldList[i].Name, Config.SSTP.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                {
                    newList.Add(oldList[i]);
                    i = 0;
                    counter++;
                }
                else if (counter == 11 && string.Equals(oldList[i].Name, Config.IPSEC.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                {
                    newList.Add(oldList[i]);
                    i = 0;
                    counter++;
                }
                else if (i == oldList.Count - 1 && counter < 12)
                {
                    // Reached when the last element does not match the current rank: that rank is
                    // skipped and a new pass starts at index 1. Example with [Config.SMART, L2TP]:
                    // SMART is taken at index 0, ranks 0 to 7 each end in this branch, and L2TP
                    // matches at rank 8. Ranks 9 to 11 then fail in turn, and the pass at rank 12
                    // ends the loop, giving [SMART, L2TP].
                    counter++;
                    i = 0;
                }
            }
            return newList;
        }

        /// <summary>
        /// Shows the progress card while LoadServers runs on a worker thread, then hides it. The
        /// await resumes on the UI thread, so the Visibility changes after it need no dispatcher.
        /// </summary>
        private async void BtnServer_Click(object sender, RoutedEventArgs e)
        {
            // Ignored while either button's work is still running.
            if (isProccesing)
                return;

            PublicClass.Log(PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt", "Selecting ServerUC I Time:" + System.DateTime.Now.ToString());
            isProccesing = true;

            // The progress card is shown even when LoadServers then does nothing, as happens while
            // connected or with a smart protocol selected.
            Vpns.winIndexStatic.CardProgressBar.Visibility = Visibility.Visible;
            await Task.Run(() => LoadServers());
            Vpns.winIndexStatic.CardProgressBar.Visibility = Visibility.Collapsed;
            isProccesing = false;
        }
        /// <summary>
        /// Opens the server-country list for the protocol in StrServerProtocol. Because it runs off
        /// the UI thread, creating ServerCountryUc, setting its ItemsSource and swapping GridMenu
        /// all go through Dispatcher.Invoke, as WPF controls must be created and changed on the
        /// dispatcher's thread.
        /// </summary>
        private void LoadServers()
        {
            // Both smart names are excluded, so choosing a server does nothing while a smart
            // protocol is active, just as it does while connected.
            if (vpnPower == VpnState.Disconnected && Application.Current.FindResource("StrServerProtocol") as string != Config.SMART.ToString() && Application.Current.FindResource("StrServerProtocol") as string != Config.هوشمند.ToString())
            {
                ServerCountryUc serverCountry = null;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    serverCountry = new ServerCountryUc();
                });

                // The IKE, OpenVPN and WELVITRO+ checks compare StrServerProtocol case-sensitively;
                // the later ones ignore case.
                if (Application.Current.FindResource("StrServerProtocol") as string == Config.CISCO.ToString())
                {
                    // Within a branch every matching key assigns ItemsSource, so if two keys match
                    // ignoring case, the last one in winSplash.Servers wins. If none match,
                    // ItemsSource stays unset and the empty list is still shown.
                    foreach (var item in winSplash.Servers)
                    {
                        if (string.Equals(item.Key, Config.CISCO.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                serverCountry.ListBoxCountry.ItemsSource = item;
                            });
                        }
                    }
                }
                else if (Application.Current.FindResource("StrServerProtocol") as string == Config.OPENVPN.ToString())
                {
                    foreach (var item in winSplash.Servers)
                    {
                        if (string.Equals(item.Key, Config.OPENVPN.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                serverCountry.ListBoxCountry.ItemsSource = item; ;
                            });
                        }
                    }
                }
                else if (Application.Current.FindResource("StrServerProtocol") as string == "WELVITRO+")
                {
                    foreach (var item in winSplash.Servers)
                    {
                        if (string.Equals(item.Key, "WELVITRO+", System.StringComparison.CurrentCultureIgnoreCase))
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                serverCountry.ListBoxCountry.ItemsSource = item;
                            });
                        }
                    }
                }
                else if (Application.Current.FindResource("StrServerProtocol") as string == Config.IPSEC.ToString())
                {
                    foreach (var item in winSplash.Servers)
                    {
                        if (string.Equals(item.Key, Config.IPSEC.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                serverCountry.ListBoxCountry.ItemsSource = item;
                            });
                        }
                    }
                }
                else if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, Config.L2TP.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                {
                    // L2TP has no group of its own: it lists the servers under the VPN key, the
                    // same key GetLisConfig turned into the L2TP menu entry.
                    foreach (var item in winSplash.Servers)
                    {
                        if (string.Equals(item.Key, Config.VPN.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                        {

                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                serverCountry.ListBoxCountry.ItemsSource = item;
                            });
                        }
                    }
                }
                else if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, Config.PPTP.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                {
                    // PPTP also draws from the VPN group, so L2TP and PPTP list the same servers.
                    foreach (var item in winSplash.Servers)
                    {
                        if (string.Equals(item.Key, Config.VPN.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                        {

                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                serverCountry.ListBoxCountry.ItemsSource = item;
                            });
                        }
                    }
                }
                else if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, Config.IKEV2.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                {
                    foreach (var item in winSplash.Servers)
                    {
                        if (string.Equals(item.Key, Config.IKEV2.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                        {

                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                serverCountry.ListBoxCountry.ItemsSource = item;
                            });
                        }
                    }
                }
                else if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, Config.OPENCONNECT.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                {
                    foreach (var item in winSplash.Servers)
                    {
                        if (string.Equals(item.Key, Config.OPENCONNECT.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                        {

                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                serverCountry.ListBoxCountry.ItemsSource = item;
                            });
                        }
                    }
                }
                else if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, "ShadowSocks", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    foreach (var item in winSplash.Servers)
                    {
                        if (string.Equals(item.Key, "ShadowSocks", System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                serverCountry.ListBoxCountry.ItemsSource = item;
                            });
                        }
                    }
                }
                else if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, "Binance", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    // Binance is the one case not taken from winSplash.Servers; its list comes
                    // straight from winSplash.BinanceServers, which AddBinanceSevers also checks
                    // before offering the entry.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        serverCountry.ListBoxCountry.ItemsSource = winSplash.BinanceServers;
                    });
                }
                else if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, Config.SSTP.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                {
                    foreach (var item in winSplash.Servers)
                    {
                        if (string.Equals(item.Key, Config.SSTP.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                serverCountry.ListBoxCountry.ItemsSource = item;
                            });
                        }
                    }
                }
                else if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, Config.KERIO.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                {
                    foreach (var item in winSplash.Servers)
                    {
                        if (string.Equals(item.Key, Config.KERIO.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                serverCountry.ListBoxCountry.ItemsSource = item;
                            });
                        }
                    }
                }
                else if (string.Equals(Application.Current.FindResource("StrServerProtocol") as string, Config.VPN.ToString(), System.StringComparison.CurrentCultureIgnoreCase))
                {
                    // A StrServerProtocol equal to VPN itself maps to the same VPN group as L2TP
                    // and PPTP.
                    foreach (var item in winSplash.Servers)
                    {
                        if (string.Equals(item.Key, Config.VPN.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                serverCountry.ListBoxCountry.ItemsSource = item; ;
                            });
                        }
                    }
                }

                // Logs only DateTime.Now.Second, a value from 0 to 59, whereas the click handler
                // logs the full timestamp.
                PublicClass.Log(PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt", "Selected ServerUC Time:" + System.DateTime.Now.Second.ToString());
                // Hides the full-screen grid and replaces whatever GridMenu held with the new
                // list. This runs for every protocol that passed the first check, even when no
                // branch set ItemsSource.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Vpns.winIndexStatic.GridFull.Visibility = Visibility.Collapsed;
                    Vpns.winIndexStatic.GridMenu.Children.Clear();
                    Vpns.winIndexStatic.GridMenu.Children.Add(serverCountry);
                });
            }
        }
        /// <summary>
        /// With null or empty BinanceServers the list is left as it was. The entry is named with
        /// the literal Binance, which GetImgSource, SortProtocols and LoadServers all match
        /// ignoring case.
        /// </summary>
        private async Task AddBinanceSevers(List<ConfigUserControl> newConfigList)
        {
            if (winSplash.BinanceServers is not null)
            {
                if (winSplash.BinanceServers.Count > 0)
                {
                    newConfigList.Add(new ConfigUserControl { Name = "Binance", Config_Icon = new System.Uri(await GetImgSource("Binance"), System.UriKind.Relative), isSelcted = await GetSelectedItem("Binance"), brush = await GetBrushItem("Binance") });
                }
            }

        }
        /// <summary>
        /// Builds and shows the protocol picker while disconnected. The ServerConfigUC is created
        /// on the UI thread and GetLisConfig builds the sorted list. That list then becomes its
        /// ItemsSource, the control replaces GridMenu's content, and the list is saved in
        /// ConfigUserControls. When connected, only the busy flag is toggled.
        /// </summary>
        private async void BtnProtocl_Click(object sender, RoutedEventArgs e)
        {
            if (isProccesing)
                return;

            isProccesing = true;
            if (vpnPower == VpnState.Disconnected)
            {
                ServerConfigUC serverProtocol = null;
                // This handler already runs on the UI thread, so the Invoke runs the creation
                // inline.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    serverProtocol = new();
                });

                var newConfigList = await GetLisConfig();

                Application.Current.Dispatcher.Invoke(() =>
                {
                    serverProtocol.ListBoxConfig.ItemsSource = newConfigList;
                    Vpns.winIndexStatic.GridFull.Visibility = Visibility.Collapsed;
                    Vpns.winIndexStatic.GridMenu.Children.Clear();
                    Vpns.winIndexStatic.GridMenu.Children.Add(serverProtocol);

                    // Updated in the same dispatcher call that shows the picker, so it refers to
                    // the very list object bound to ListBoxConfig.
                    ConfigUserControls = newConfigList;

                });


            }

            // Cleared whether or not the picker was shown, so both buttons respond again.
            isProccesing = false;
        }
        #endregion
    }
}
