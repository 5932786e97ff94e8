/*
 * Shows the server list, applies a chosen server's connection details to application resources
 * (for the bound UI) and to saved settings, then closes the menu. A choice can come from the list
 * box, whose items are whole lists of server records with element 0 used, or from a mouse press on
 * a row control. The isProccesd flag lets a row press stop the list box handler from applying the
 * choice a second time. Each loaded row gets a two-second timer that pings its address and
 * repaints its ping text and four-bar chart, and closing the menu stops every timer. The row that
 * matches the saved address is highlighted, and the scroll viewer animates toward it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using VpnClient.Properties;
using VpnClient.Utilitis;
using VpnClient.ViewModel;
using VpnClient.Wpf.CustomWindows;
using static VpnClient.Wpf.Vpns;

namespace VpnClient.Wpf.CustomUserControls
{
    /// <summary>
    /// Interaction logic for ServerCountryUC.xaml
    /// </summary>
    public partial class ServerCountryUc : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Read and cleared by ServerRowUC_MouseLeftButtonDown: when true, a row press refreshes
        /// that row's ping instead of choosing the server. Being static, one value is shared by
        /// every instance of this control.
        /// </summary>
        public static bool IsClickOnPing;
        /// <summary>
        /// Set true by any row press, so that ListBoxCountry_Selected, finding it set, does nothing
        /// but clear it.
        /// </summary>
        private bool isProccesd = false;
        /// <summary>
        /// Grows by 40 for each loaded row and is reset to 0 right after animating to the current
        /// server's row. GoDownWithAnmation scrolls to offset minus 35, so a match found on the
        /// third loaded row gives 120 and a target of 85.
        /// </summary>
        private int offset = 0;
        /// <summary>
        /// Holds one timer per row, with the row in Tag. UpdateUi checks the tags so no row gets a
        /// second timer, and BtnBack_Click stops every timer in the list.
        /// </summary>
        List<DispatcherTimer> dispatcherTimers;
        public ServerCountryUc()
        {
            // The log lines before and after InitializeComponent show in the log whether loading
            // the XAML finished.
            PublicClass.Log(PublicClass.GetCurrentDirectori() + "\\logVpnWelvitro.txt", "Running ServerCountryUC Time:" + DateTime.Now);

            InitializeComponent();

            PublicClass.Log(PublicClass.GetCurrentDirectori() + "\\logVpnWelvitro.txt", "Runed ServerCountryUC Time:" + DateTime.Now);

            // Created in the constructor, before any row's Loaded event can reach UpdateUi and add
            // a timer.
            dispatcherTimers = new List<DispatcherTimer>();
        }

        /// <summary>
        /// Applies the selected item when it is a List of Server or of BinanceServer records,
        /// taking element 0 from it. An empty list throws at index 0, and an item of any other type
        /// changes nothing.
        /// </summary>
        private void ListBoxCountry_Selected(object sender, RoutedEventArgs e)
        {
            if (!isProccesd)
            {
                // The as cast gives null for other item types, and an item cannot be both list
                // types, so at most one of the two blocks runs.
                List<Server> list = ListBoxCountry.SelectedItem as List<Server>;
                if (list != null)
                {
                    BitmapImage img = new BitmapImage(list[0].countery_icon);
                    Application.Current.Resources["IconServerCountry"] = img;
                    Application.Current.Resources["StrServerAdress"] = list[0].address;
                    Application.Current.Resources["StrPreShareKey"] = list[0].presharekey;
                    // The TCP configuration is used when present, and the UDP one only when the
                    // TCP value is null.
                    if (list[0].tcp_openvpn == null)
                        Settings.Default.CfgOpenVpn = list[0].udp_openvpn;
                    else
                        Settings.Default.CfgOpenVpn = list[0].tcp_openvpn;
                    // Both language names are stored whatever the language, so ServerNameEn and
                    // ServerNameFa are both ready if the language changes later. Only ServerName
                    // and the displayed resource follow the En setting.
                    if (Settings.Default.En)
                    {
                        Settings.Default.ServerName = list[0].ipName.ToUpper();
                        Settings.Default.ServerNameEn = list[0].ipName.ToUpper();
                        Settings.Default.ServerNameFa = list[0].perIpName;
                        Application.Current.Resources["StrServerCountry"] = list[0].ipName.ToUpper();
                    }
                    else
                    {
                        Settings.Default.ServerName = list[0].perIpName;
                        Settings.Default.ServerNameFa = list[0].perIpName;
                        Settings.Default.ServerNameEn = list[0].ipName.ToUpper();
                        Application.Current.Resources["StrServerCountry"] = list[0].perIpName;
                    }
                    // Resets the protocol to "0" for this server kind, so a protocol left from an
                    // earlier choice of the other kind is not kept.
                    Settings.Default.BinanceProtocol = "0";
                    // SaveImageFromWeb gets the icon URI's original string and two file paths
                    // under the current directory, and the value it returns is what gets saved as
                    // the icon setting.
                    Settings.Default.ServerCountryIcon = PublicClass.SaveImageFromWeb(list[0].countery_icon.OriginalString, Environment.CurrentDirectory + "/IconCountry.png", Environment.CurrentDirectory + "/IconCountry1.png");
                    Settings.Default.PresharedKey = list[0].presharekey;
                    Settings.Default.ServerAddres = list[0].address;

                    Application.Current.Resources["StrPortShadowsocks"] = list[0].port_shadowsocks;
                    Application.Current.Resources["StrPasswordShadowsocks"] = list[0].password_shadowsocks;
                    Application.Current.Resources["StrObfsShadowsocks"] = list[0].obfs_shadowsocks;
                    Application.Current.Resources["StrEncryptionShadowsocks"] = list[0].encryption_shadowsocks;
                    Application.Current.Resources["StrssrLinkShadowsocks"] = list[0].ssrlink_shadowsocks;

                    Settings.Default.SSRPort = list[0].port_shadowsocks;
                    Settings.Default.SSRLink = list[0].ssrlink_shadowsocks;
                    Settings.Default.SSRPassword = list[0].password_shadowsocks;
                    Settings.Default.SSREncription = list[0].encryption_shadowsocks;
                    Settings.Default.SSROBFS = list[0].obfs_shadowsocks;
                    // Settings are saved before the menu closes, so the choice is persisted even
                    // if nothing else saves them later.
                    Settings.Default.Save();

                    // BtnBack_Click ignores its arguments, so null is passed for both.
                    BtnBack_Click(null, null);
                }
                List<BinanceServer> binanceServers = ListBoxCountry.SelectedItem as List<BinanceServer>;
                if (binanceServers != null)
                {
                    // The protocol is changed only when the ServerType setting matches. Otherwise
                    // this block leaves the previous BinanceProtocol value as it was, with no
                    // reset to "0".
                    if (Settings.Default.ServerType == "Binance")
                    {
                        string NewProtocol = winIndex.GetCorrectedProtocolName(binanceServers[0].name_protocol);
                        Application.Current.Resources["StrBinaceNameProtocol"] = NewProtocol;
                        Settings.Default.BinanceProtocol = NewProtocol;
                    }
                    BitmapImage img = new BitmapImage(binanceServers[0].Photoserver);
                    Application.Current.Resources["IconServerCountry"] = img;
                    Application.Current.Resources["StrServerAdress"] = binanceServers[0].ip;
                    Application.Current.Resources["StrPreShareKey"] = binanceServers[0].presharekey;
                    if (binanceServers[0].tcp_openvpn == null)
                        Settings.Default.CfgOpenVpn = binanceServers[0].udp_openvpn;
                    else
                        Settings.Default.CfgOpenVpn = binanceServers[0].tcp_openvpn;
                    if (Settings.Default.En)
                    {
                        Settings.Default.ServerName = binanceServers[0].eng_nameserver.ToUpper();
                        Settings.Default.ServerNameEn = binanceServers[0].eng_nameserver.ToUpper();
                        Settings.Default.ServerNameFa = binanceServers[0].per_nameserver;
                        Application.Current.Resources["StrServerCountry"] = binanceServers[0].eng_nameserver.ToUpper();
                    }
                    else
                    {
                        Settings.Default.ServerName = binanceServers[0].per_nameserver;
                        Settings.Default.ServerNameFa = binanceServers[0].per_nameserver;
                        Settings.Default.ServerNameEn = binanceServers[0].eng_nameserver.ToUpper();
                        Application.Current.Resources["StrServerCountry"] = binanceServers[0].per_nameserver;
                    }
                    Settings.Default.ServerCountryIcon = PublicClass.SaveImageFromWeb(binanceServers[0].Photoserver.OriginalString, Environment.CurrentDirectory + "/IconCountry.png", Environment.CurrentDirectory + "/IconCountry1.png");
                    Settings.Default.PresharedKey = binanceServers[0].presharekey;
                    Settings.Default.ServerAddres = binanceServers[0].ip;
                    Settings.Default.Save();
                    BtnBack_Click(null, null);
                }
            }
            else
            {
                // The press already applied the choice, so this selection only clears the flag,
                // ready for the next one.
                isProccesd = false;
            }
        }

        /// <summary>
        /// The flag is cleared first and set again only when the sender is a ServerRowUC, so a
        /// press from any other sender leaves the next list box selection to work normally.
        /// </summary>
        private void ServerRowUC_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ServerRowUC row = sender as ServerRowUC;
            isProccesd = false;
            if (row != null)
            {
                isProccesd = true;
                if (IsClickOnPing)
                {
                    // AddressServer is pinged when present, else IpServerB, the address field of
                    // the other row kind.
                    GetPing(row.AddressServer ?? row.IpServerB, sender);
                    IsClickOnPing = false;
                }
                else
                {
                    IsClickOnPing = false;
                    BitmapImage img;
                    // A non-null ImgRow marks a row of the first server kind. Otherwise the row's
                    // B fields (ImgRowB, IpServerB, NameServer*B, ProtocolNameB) are used.
                    if (row.ImgRow != null)
                    {
                        img = new BitmapImage(row.ImgRow);
                        Application.Current.Resources["StrServerAdress"] = row.AddressServer;
                        if (Settings.Default.En)
                        {
                            Settings.Default.ServerName = row.TxtHiddenEn.ToUpper();
                            Settings.Default.ServerNameEn = row.TxtHiddenEn.ToUpper();
                            Settings.Default.ServerNameFa = row.TxtHiddenFa;
                            Application.Current.Resources["StrServerCountry"] = row.TxtHiddenEn.ToUpper();
                        }
                        else
                        {
                            Settings.Default.ServerName = row.TxtHiddenFa;
                            Settings.Default.ServerNameFa = row.TxtHiddenFa;
                            Settings.Default.ServerNameEn = row.TxtHiddenEn.ToUpper();
                            Application.Current.Resources["StrServerCountry"] = row.TxtHiddenFa;
                        }
                        Settings.Default.BinanceProtocol = "0";
                        Settings.Default.ServerCountryIcon = PublicClass.SaveImageFromWeb(row.ImgRow.OriginalString, Environment.CurrentDirectory + "/IconCountry.png", Environment.CurrentDirectory + "/IconCountry1.png");
                        Settings.Default.PresharedKey = row.PreSharedKey;
                        Settings.Default.ServerAddres = row.AddressServer;
                        Settings.Default.PresharedKey = row.PreSharedKey;
                    }
                    else
                    {
                        img = new BitmapImage(row.ImgRowB);
                        Application.Current.Resources["StrServerAdress"] = row.IpServerB;
                        if (Settings.Default.En)
                        {
                            Settings.Default.ServerName = row.NameServerEnB.ToUpper();
                            Settings.Default.ServerNameEn = row.NameServerEnB.ToUpper();
                            Settings.Default.ServerNameFa = row.NameServerFaB;
                            Application.Current.Resources["StrServerCountry"] = row.NameServerEnB.ToUpper();
                        }
                        else
                        {
                            Settings.Default.ServerName = row.NameServerFaB;
                            Settings.Default.ServerNameFa = row.NameServerFaB;
                            Settings.Default.ServerNameEn = row.NameServerEnB.ToUpper();
                            Application.Current.Resources["StrServerCountry"] = row.NameServerFaB;
                        }
                        Settings.Default.ServerCountryIcon = PublicClass.SaveImageFromWeb(row.ImgRowB.OriginalString, Environment.CurrentDirectory + "/IconCountry.png", Environment.CurrentDirectory + "/IconCountry1.png");
                        Settings.Default.ServerAddres = row.IpServerB;
                        Settings.Default.PresharedKey = row.PreSharedKey;
                        // The row's protocol name goes through winIndex.GetCorrectedProtocolName
                        // before it is shown and saved.
                        string NewProtocol = winIndex.GetCorrectedProtocolName(row.ProtocolNameB);
                        Application.Current.Resources["StrBinaceNameProtocol"] = NewProtocol;
                        Settings.Default.BinanceProtocol = NewProtocol;
                    }

                    // These tunnel fields are set from the row in both branches, so a choice never
                    // keeps the values of the previously chosen server.
                    Application.Current.Resources["StrPortShadowsocks"] = row.SSRPort;
                    Application.Current.Resources["StrPasswordShadowsocks"] = row.SSRPassword;
                    Application.Current.Resources["StrObfsShadowsocks"] = row.SSrOBFS;
                    Application.Current.Resources["StrEncryptionShadowsocks"] = row.SSREncription;
                    Application.Current.Resources["StrssrLinkShadowsocks"] = row.SSRLink;

                    Settings.Default.SSRPort = row.SSRPort;
                    Settings.Default.SSRLink = row.SSRLink;
                    Settings.Default.SSRPassword = row.SSRPassword;
                    Settings.Default.SSREncription = row.SSREncription;
                    Settings.Default.SSROBFS = row.SSrOBFS;

                    Application.Current.Resources["IconServerCountry"] = img;
                    // As in the list box handler, TCP is preferred and UDP is used only when the
                    // TCP configuration is null.
                    if (row.ConfigOpenVpnTcp == null)
                        Settings.Default.CfgOpenVpn = row.ConfigOpenVpnUdp;
                    else
                        Settings.Default.CfgOpenVpn = row.ConfigOpenVpnTcp;
                    Settings.Default.Save();
                    BtnBack_Click(null, null);
                }
            }
        }

        /// <summary>
        /// Closes the menu by clearing GridMenu's children and showing GridFull, then stops every
        /// ping timer. The timers stay in the list, so a row loading again in this same instance
        /// finds its tag and gets no new timer.
        /// </summary>
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            winIndexStatic.GridMenu.Children.Clear();
            winIndexStatic.GridFull.Visibility = Visibility.Visible;
            Application.Current.Resources["Delay"] = 50d;

            foreach (DispatcherTimer timer in dispatcherTimers)
            {
                timer.Stop();
            }
        }

        private void ListBoxCountry_SourceUpdated(object sender, DataTransferEventArgs e)
        {
        }

        /// <summary>
        /// Task.Run moves UpdateUi off the UI thread, but UpdateUi sends its real work back through
        /// Dispatcher.Invoke. So only the log write runs in the background. Being async void, an
        /// exception here is not returned to the caller.
        /// </summary>
        private async void ServerRow_Loaded(object sender, RoutedEventArgs e)
        {
            await Task.Run(() => UpdateUi(sender));
        }


        /// <summary>
        /// Called once per row Loaded event. It counts the row into offset, hides the unused
        /// language's text, highlights and scrolls to the current server, and starts that row's
        /// ping timer.
        /// </summary>
        private void UpdateUi(object sender)
        {
            PublicClass.Log(PublicClass.GetCurrentDirectori() + "\\logVpnWelvitro.txt", "Runed UpdatedUiServerCountry Time:" + DateTime.Now);

            // Assigned inside the Invoke lambda, and the timer lambdas capture it from there.
            ServerRowUC Rowserver=null;

            Application.Current.Dispatcher.Invoke(() =>
            {
                // Counted here, on the UI thread, so rows loading at once do not race on offset.
                offset += 40;
                Rowserver = (ServerRowUC)sender;
                // Blanks the text of the language not in use, so the row shows only one language's
                // name.
                if (Settings.Default.En)
                {
                    Rowserver.TxtRow2 = "";
                    Rowserver.NameServerFaB = "";
                }
                else
                {
                    Rowserver.TxtRow = "";
                    Rowserver.NameServerEnB = "";
                }
                // A row counts as the current server when either of its two address fields equals
                // the saved address.
                if (Settings.Default.ServerAddres == Rowserver.AddressServer || Settings.Default.ServerAddres == Rowserver.IpServerB)
                {
                    Rowserver.bgColor = Application.Current.Resources["SolidColorOverlay"] as System.Windows.Media.SolidColorBrush;
                    Rowserver.isChbChecked = Visibility.Visible;

                
                    // The animation reads offset before it is reset, so the target depends on how
                    // many rows loaded up to and including this one.
                    GoDownWithAnmation();
                    offset = 0;
                }

                // A row that is loaded again keeps the one timer it already has.
                if (dispatcherTimers.Exists(t => t.Tag == Rowserver))
                    return;
                // The two branches differ only in which address the tick pings. The lambda reads
                // the address on every tick, so a later change to the row's address is picked up.
                if (Rowserver.AddressServer != null)
                {
                    DispatcherTimer dispatcherTimer = new DispatcherTimer
                    {
                        Interval = TimeSpan.FromSeconds(2),
                        Tag = Rowserver
                    };
                    dispatcherTimer.Tick += (s, p) =>
                    {
                        GetPing(Rowserver.AddressServer, Rowserver);
                    };
                    dispatcherTimers.Add(dispatcherTimer);
                    dispatcherTimer.Start();
                }
                else
                {
                    DispatcherTimer dispatcherTimer = new DispatcherTimer()
                    {
                        Interval = TimeSpan.FromSeconds(2),
                        Tag = Rowserver
                    };
                    dispatcherTimer.Tick += (s, p) =>
                    {
                        GetPing(Rowserver.IpServerB, Rowserver);
                    };
                    dispatcherTimers.Add(dispatcherTimer);
                    dispatcherTimer.Start();
                }
            });

        }

        /// <summary>
        /// Pings the address, picks the bar brushes, and writes the result into the row. It is
        /// called from a row press and from each timer tick. Being async void and static, callers
        /// cannot await it or see its exceptions.
        /// </summary>
        public async static void GetPing(string address, object row)
        {   
            var pingTime = await PublicClass.Ping(address);
            var brushes = GetChartPercent(pingTime);
            // Invoke puts the control updates on the UI thread, whatever thread the await resumed
            // on. row must be a ServerRowUC, or the cast throws inside the dispatcher call.
            Application.Current.Dispatcher.Invoke(() =>
            {
                    ((ServerRowUC)row).TxtPing = pingTime.ToString() + " ms";
                    ((ServerRowUC)row).Chart.ColorBrush = brushes[0];
                    ((ServerRowUC)row).Chart.ColorBrush2 = brushes[1];
                    ((ServerRowUC)row).Chart.ColorBrush3 = brushes[2];
                    ((ServerRowUC)row).Chart.ColorBrush4 = brushes[3];
                    ((ServerRowUC)row).TextBlockPing.Visibility = Visibility.Visible;
                    ((ServerRowUC)row).Chart.Visibility = Visibility.Visible;
            });
        }

        /// <summary>
        /// The progress bar in the main window is hidden once the list box has loaded.
        /// </summary>
        private void ListBoxCountry_Loaded(object sender, RoutedEventArgs e)
        {
            winIndexStatic.CardProgressBar.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Always returns exactly four brushes, in bar order, built from two colour values. Zero
        /// gives four in the second colour. Up to 150 gives four in the first colour, 151 to 300
        /// gives three, and above 300 gives one, with the rest in the second colour. For example,
        /// 180 gives three bars in the first colour and the fourth in the second. Negative values
        /// fall into the up-to-150 case.
        /// </summary>
        public static List<SolidColorBrush> GetChartPercent(long ping)
        {
            var list = new List<SolidColorBrush>();
            if (ping == 0) {
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#c9ddc5")));
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#c9ddc5")));
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#c9ddc5")));
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#c9ddc5")));
            }
            else if (ping <= 150) { /* عالی  */
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#42a5f5")));
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#42a5f5")));
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#42a5f5")));
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#42a5f5")));
            }
            else if (ping > 150 && ping <= 200) { /* خوب */
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#42a5f5")));
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#42a5f5")));
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#42a5f5")));
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#c9ddc5")));
            }
            else if (ping > 200 && ping <= 300)
            {  /* متوسط */
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#42a5f5")));
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#42a5f5")));
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#42a5f5")));
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#c9ddc5")));
            }
            else if (ping > 300) {
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#42a5f5")));
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#c9ddc5")));
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#c9ddc5")));
                list.Add(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#c9ddc5")));
            }
            return list;
        }

        private void ServerRow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// Animates MyOffset from 0 to offset minus 35 over two seconds, so the list always scrolls
        /// down from the top. With offset 40 the target is 5.
        /// </summary>
        void GoDownWithAnmation()
        {
            DoubleAnimation ani = new DoubleAnimation(0, (offset - 35), new Duration(TimeSpan.FromSeconds(2)));
            myScroll.BeginAnimation(MyScrollViewer.MyOffsetProperty, ani);
        }
        /// <summary>
        /// Marks the original event handled and raises a copy on myScroll, with the same device,
        /// timestamp, delta and source, so myScroll receives the wheel scroll itself.
        /// </summary>
        private void myScroll_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = e.Source;
            myScroll.RaiseEvent(eventArg);
        }

    }

    /// <summary>
    /// ScrollViewer's VerticalOffset is read-only and cannot be animated. This subclass adds an
    /// animatable double property whose change callback scrolls the viewer.
    /// </summary>
    public class MyScrollViewer : ScrollViewer
    {
        /// <summary>
        /// The metadata registers onChanged, which turns each new value of this property, including
        /// every animation frame, into a scroll call.
        /// </summary>
        public static readonly DependencyProperty MyOffsetProperty =
            DependencyProperty.Register("MyOffset", typeof(Double), typeof(MyScrollViewer), new PropertyMetadata(onChanged));

        /// <summary>
        /// The getter reports the viewer's actual vertical offset. The setter only calls
        /// ScrollToVerticalOffset and stores nothing in MyOffsetProperty.
        /// </summary>
        public Double MyOffset
        {
            get { return (Double)GetValue(VerticalOffsetProperty); }
            set { ScrollToVerticalOffset(value); }
        }

        /// <summary>
        /// Passes each new value through the CLR setter, so the viewer scrolls to that offset.
        /// </summary>
        private static void onChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MyScrollViewer)d).MyOffset = (Double)e.NewValue;
        }
    }
}
