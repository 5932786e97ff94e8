/*
 * Main window of the client. It loads the saved server and protocol choice into application
 * resources and shows its startup dialogs. One click on the animated control then connects or
 * disconnects with whichever protocol is selected. GridAnim_MouseLeftButtonDown is the hub: while
 * disconnected it may first draw a random protocol and server through
 * SelectRandomServerAndProtocol, SelectRandomServer and SaveConfigInfo. It then reads
 * StrServerProtocol and StrServerAdress back from Application.Current.Resources and branches to
 * the Vpns phonebook helpers, the OpenVPN wrapper, a ShadowsocksController, or the CISCO,
 * OPENCONNECT and KERIO helpers. State passes between steps through static fields (vpnPower,
 * _controller, openVpnNew), Properties.Settings.Default and named resource keys, so each handler
 * reads what earlier steps wrote; the remaining handlers cover the tray icon, theme,
 * notifications, expiry warning, window position and update install.
 */
namespace VpnClient.Wpf.CustomWindows
{
    using Hardcodet.Wpf.TaskbarNotification;
    using MaterialDesignThemes.Wpf;
    using Microsoft.Windows.Controls;
    using Shadowsocks.Controller;
    using Shadowsocks.Model;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Imaging;
    using VpnClient;
    using VpnClient.CustomUserControls;
    using VpnClient.ViewModel;
    using VpnClient.Wpf.CustomUserControls;

    /// <summary>
    /// Interaction logic for winIndex.xaml
    /// </summary>

    public partial class winIndex : Window
    {
        /// <summary>
        /// Connection state shared through a static field: VpnState.Disconnected, 1 while
        /// connecting (set by ChangeToWatingToConnect) and 2 when connected; every protocol branch
        /// of GridAnim_MouseLeftButtonDown decides between connect and teardown from this value.
        /// </summary>
        public static int vpnPower;
        /// <summary>
        /// Tracks whether BtnExit_Click has hidden the window to the tray, so a tray double-click
        /// only calls Show while the window is actually hidden.
        /// </summary>
        private bool isWindowsVisible = true;
        /// <summary>
        /// Set by ValidedBinance when StrServerProtocol was swapped for a stored protocol name; the
        /// end of GridAnim_MouseLeftButtonDown uses it to put the original literal back once the
        /// state is Disconnected again.
        /// </summary>
        private bool binanceMode = false;
        /// <summary>
        /// Created anew by each StartSSR run and kept here for the ShadowSocks teardown branches;
        /// it stays null until StartSSR first runs, which is why the connecting branch stops it
        /// through the ?. operator.
        /// </summary>
        private static ShadowsocksController _controller = null;
        /// <summary>
        /// OpenVPN wrapper shared by every instance of the window; each constructor call replaces
        /// it and wires its status and connection events to the static Vpns handlers.
        /// </summary>
        private static VpnClient.Utilities.OpenVPNNew openVpnNew = null;

        /// <summary>
        /// Builds the window in a fixed order: Initialize must follow InitializeComponent because
        /// it touches named controls such as DialogHostUpdateInstall and PackIconChangeTheme, and
        /// the popup and settings steps index winSplash.UnSeenPopUpNotifs, Users[0] and
        /// AppShares[0], so those collections have to be filled before this window is created.
        /// </summary>
        public winIndex()
        {
            // The disconnected view in GridConnections reads the protocol while the XAML loads.
            Application.Current.Resources["StrServerProtocol"] = VpnClient.Properties.Settings.Default.ServerType;
            this.InitializeComponent();
            this.Initialize();
            // Only the first unseen notification is offered here; the rest are chained one at a
            // time through BtnCancel_Click.
            this.ShowPopUp();
            // Throws if winSplash.Users[0].userList[0].day is not an integer, because
            // ShowPopUpExpireAccount reads it with int.Parse.
            this.ShowPopUpExpireAccount();
            this.InilitizSettingDrIfoo();

            // OpenVpn
            openVpnNew = new VpnClient.Utilities.OpenVPNNew((VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\OpenVPN\openvpn.exe"));
            // Both handlers are static Vpns methods, so OpenVPN status changes reach the UI
            // through Vpns rather than through this instance.
            openVpnNew.onStatusChanged += new VpnClient.Utilities.ConnectionStatusChanged(Vpns.OpenVpnNew_onStatusChanged);
            openVpnNew.onConnectionChanged += new VpnClient.Utilities.ConnectionChangedEvent(Vpns.OpenVpnNew_onConnectionChanged);

            // Position restore runs on Loaded, after construction has finished and the controls
            // exist.
            this.Loaded += this.WinIndex_Loaded;
            // Closing goes through the two-step winSplash.AllAppClose flag handled in
            // WinIndex_Closing.
            base.Closing += new CancelEventHandler(this.WinIndex_Closing);
        }

        /// <summary>
        /// The close is never cancelled. When winSplash.AllAppClose is false the handler only sets
        /// it to true; when it is already true it saves size and position, kills two processes by
        /// name and ends the process with Environment.Exit(0), so nothing after this handler runs
        /// on that path.
        /// </summary>
        private void WinIndex_Closing(object sender, CancelEventArgs e)
        {
            if (!winSplash.AllAppClose)
            {
                winSplash.AllAppClose = true;
            }
            else
            {
                // Preferences are written before the KillApp calls, so size and position reach
                // disk even if one of those calls ends this process.
                this.SavePreferece();
                VpnClient.Utilitis.PublicClass.KillApp("VpnClient");
                VpnClient.Utilitis.PublicClass.KillApp("Dr Welvitro");
                Environment.Exit(0);
            }

        }

        /// <summary>
        /// Restores the saved window position once the window has loaded.
        /// </summary>
        private void WinIndex_Loaded(object sender, RoutedEventArgs e)
        {
            this.SetPreference();
        }

        /// <summary>
        /// Copies the persisted server choice from Properties.Settings.Default into the application
        /// resources that the XAML and GridAnim_MouseLeftButtonDown read: protocol, country,
        /// address, pre-shared key, the Shadowsocks fields and the stored alternate protocol name.
        /// An empty ServerType is replaced by SMART for both type and name, so a first run starts
        /// in random-selection mode.
        /// </summary>
        private void Initialize()
        {
            VpnClient.Utilitis.PublicClass.Log("logVpnWelvitro.txt", " Opening winIndex-->Initilize ");
            if (VpnClient.Properties.Settings.Default.ServerType == "")
            {
                // With SMART in ServerType the next connect click draws both a random protocol and
                // a random server.
                VpnClient.Properties.Settings.Default.ServerType = VpnClient.ViewModel.ConfigType.Config.SMART.ToString();
                VpnClient.Properties.Settings.Default.ServerName = VpnClient.ViewModel.ConfigType.Config.SMART.ToString();
            }
            string server = VpnClient.Properties.Settings.Default.ServerType;
            if (VpnClient.Properties.Settings.Default.ServerType != "")
            {
                Application.Current.Resources["StrServerProtocol"] = VpnClient.Properties.Settings.Default.ServerType;
                Application.Current.Resources["StrServerCountry"] = VpnClient.Properties.Settings.Default.ServerName;

                Application.Current.Resources["StrServerAdress"] = VpnClient.Properties.Settings.Default.ServerAddres;
                Application.Current.Resources["StrPreShareKey"] = VpnClient.Properties.Settings.Default.PresharedKey;

                Application.Current.Resources["StrssrLinkShadowsocks"] = VpnClient.Properties.Settings.Default.SSRLink;
                Application.Current.Resources["StrEncryptionShadowsocks"] = VpnClient.Properties.Settings.Default.SSREncription;
                Application.Current.Resources["StrObfsShadowsocks"] = VpnClient.Properties.Settings.Default.SSROBFS;
                Application.Current.Resources["StrPasswordShadowsocks"] = VpnClient.Properties.Settings.Default.SSRPassword;
                Application.Current.Resources["StrPortShadowsocks"] = VpnClient.Properties.Settings.Default.SSRPort;
                Application.Current.Resources["StrBinaceNameProtocol"] = VpnClient.Properties.Settings.Default.BinanceProtocol;
            }
            // Icons are reloaded from local files written earlier by SaveConfigInfo and
            // SaveImageFromWeb; both files must exist, otherwise the resources keep whatever they
            // already hold, and a path that makes Uri or BitmapImage throw is ignored the same
            // way.
            if (File.Exists(VpnClient.Properties.Settings.Default.ServerCountryIcon) && File.Exists(VpnClient.Properties.Settings.Default.ServerIcon))
            {
                try
                {
                    // ServerIcon and ServerCountryIcon hold local file paths, not web addresses,
                    // as stored by SaveConfigInfo and the two selection methods.
                    Application.Current.Resources["IconServerProtocol"] = new BitmapImage(new Uri(VpnClient.Properties.Settings.Default.ServerIcon));
                    Application.Current.Resources["IconServerCountry"] = new BitmapImage(new Uri(VpnClient.Properties.Settings.Default.ServerCountryIcon));
                }
                catch (Exception)
                {
                }
            }
            // While IsDownloadUpdateFinished is true the install prompt opens at every start;
            // DialoHostInstallUPDATE_Click clears the flag before launching the updater.
            if (VpnClient.Properties.Settings.Default.IsDownloadUpdateFinished)
            {
                DialogHostUpdateInstall.IsOpen = true;
            }
            // Publishes this window through the static Vpns.winIndexStatic;
            // BtnNotifUndrestand_Click later reaches GridFull and GridMenu through that reference.
            Vpns.winIndexStatic = this;
            // The timer animation starts hidden.
            Application.Current.Resources["VisibilityAnimTimer"] = Visibility.Hidden;
            VpnClient.Utilitis.PublicClass.Log("logVpnWelvitro.txt", " Closing winIndex-->Initilize ");
            // The toggle icon is inverted relative to the theme: dark shows ToggleSwitchOff and
            // light shows ToggleSwitch, the same pairing BtnChangeTheme_Click_1 sets after a
            // switch.
            if (VpnClient.Properties.Settings.Default.Dark == true)
                PackIconChangeTheme.Kind = PackIconKind.ToggleSwitchOff;
            else PackIconChangeTheme.Kind = PackIconKind.ToggleSwitch;

        }

        /// <summary>
        /// Loads UserPreferences and applies the saved Top and Left only when they are greater than
        /// 1, so a stored 0, a negative offset or a fraction such as 0.5 leaves the window where
        /// WPF placed it. Saved Height and Width are written by SavePreferece but not applied here.
        /// </summary>
        private void SetPreference()
        {
            VpnClient.Utilities.UserPreferences.Load();

            if (VpnClient.Utilities.UserPreferences._windowTop > 1)
                this.Top = VpnClient.Utilities.UserPreferences._windowTop;
            if (VpnClient.Utilities.UserPreferences._windowLeft > 1)
                this.Left = VpnClient.Utilities.UserPreferences._windowLeft;

        }

        /// <summary>
        /// Image address of the popup notification, assigned by ShowPopUp from image_notification.
        /// </summary>
        public Uri ImgNoificationDialogHost
        {
            get;
            set;
        }


        /// <summary>
        /// Connect and disconnect toggle behind the animated control. An expired account ends it at
        /// once. While disconnected, SMART in ServerType draws a random protocol and server, while
        /// SMART only in ServerName keeps the protocol and draws a server. ValidedBinance may then
        /// replace StrServerProtocol, and the method dispatches on that string together with
        /// vpnPower: VpnState.Disconnected starts a connection, 1 or 2 tears it down. The last
        /// block restores the protocol literal when binanceMode was set and the state is back to
        /// Disconnected.
        /// </summary>
        private async Task GridAnim_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Users[0].userList[0] must exist; every branch below takes its username and password
            // from this same account.
            if (VpnClient.Utilitis.PublicClass.IsUserExpired(VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].expdate))
                return;
            // The log records only DateTime.Now.Second, the seconds field from 0 to 59, not a full
            // timestamp.
            VpnClient.Utilitis.PublicClass.Log((VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt"), "Selecting Random Server and Config Time:" + DateTime.Now.Second);
            // Random selection happens only while disconnected, so a disconnect click never
            // changes the stored server.
            if (vpnPower == VpnState.Disconnected)
            {
                VpnClient.Wpf.CustomUserControls.ServersIndexUC severIndex = new VpnClient.Wpf.CustomUserControls.ServersIndexUC();
                // Either enum name, SMART or هوشمند, counts as random-selection mode.
                if (VpnClient.Properties.Settings.Default.ServerType == VpnClient.ViewModel.ConfigType.Config.SMART.ToString() || VpnClient.Properties.Settings.Default.ServerType == VpnClient.ViewModel.ConfigType.Config.هوشمند.ToString())
                {
                    await this.SelectRandomServerAndProtocol(severIndex);

                }
                else if (VpnClient.Properties.Settings.Default.ServerName == VpnClient.ViewModel.ConfigType.Config.SMART.ToString() || VpnClient.Properties.Settings.Default.ServerName == VpnClient.ViewModel.ConfigType.Config.هوشمند.ToString())
                {
                    // Keeps the chosen protocol and only draws a server inside its group.
                    this.SelectRandomServer();

                }

            }
            // Runs on every click, disconnects included, so the protocol string read next is the
            // substituted one whenever the alternate mode is active.
            ValidedBinance();
            VpnClient.Utilitis.PublicClass.Log((VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt"), "Selected Random Server and Config Time:" + DateTime.Now.Second);
            // FindResource throws when a key is absent; Initialize sets both keys at startup.
            string server = Application.Current.FindResource("StrServerAdress") as string;
            string config = Application.Current.FindResource("StrServerProtocol") as string;
            VpnClient.Utilitis.PublicClass.Log((VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt"), "App Ok SoFar ");
            // L2TP, PPTP, IKEV2, IPSEC and SSTP all connect through Vpns.Connect, each with a .pbk
            // file under Services\Vpns chosen by protocol.
            if (((config == VpnClient.ViewModel.ConfigType.Config.L2TP.ToString()) || (config == VpnClient.ViewModel.ConfigType.Config.PPTP.ToString())) || ((config == VpnClient.ViewModel.ConfigType.Config.IKEV2.ToString()) || (config == VpnClient.ViewModel.ConfigType.Config.IPSEC.ToString())) || (config == VpnClient.ViewModel.ConfigType.Config.SSTP.ToString()))
            {
                if (vpnPower == VpnState.Disconnected)
                {
                    // Sets vpnPower to 1 and the wait animation before connecting, so a second
                    // click during the attempt takes the connecting branch instead of starting
                    // again.
                    this.ChangeToWatingToConnect();
                    string presharedkey = null;
                    try
                    {
                        // The key is read only when the resource holds a string; otherwise
                        // presharedkey stays null and is passed on as null.
                        if (Application.Current.Resources["StrPreShareKey"] is string)
                        {
                            presharedkey = Application.Current.FindResource("StrPreShareKey") as string;
                        }

                        // Phonebook choice on connect: L2TP and IPSEC (the final else) use
                        // L2TP2.pbk, PPTP and SSTP use PPTP.pbk, IKEV2 uses IKEV2.pbk.
                        if (config == VpnClient.ViewModel.ConfigType.Config.L2TP.ToString())
                        {
                            Vpns.Connect(VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].username, VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].password, presharedkey, server, VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\L2TP2.pbk");
                        }
                        else if (config == VpnClient.ViewModel.ConfigType.Config.PPTP.ToString())
                        {
                            Vpns.Connect(VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].username, VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].password, presharedkey, server, VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\PPTP.pbk");
                        }
                        else if (config == VpnClient.ViewModel.ConfigType.Config.SSTP.ToString())
                        {
                            Vpns.Connect(VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].username, VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].password, presharedkey, server, VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\PPTP.pbk");
                        }
                        else if (config == VpnClient.ViewModel.ConfigType.Config.IKEV2.ToString())
                        {
                            Vpns.Connect(VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].username, VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].password, presharedkey, server, VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\IKEV2.pbk");
                        }
                        else
                        {
                            Vpns.Connect(VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].username, VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].password, presharedkey, server, VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\L2TP2.pbk");
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from Connect moves the UI to disconnecting, tears down the
                        // phonebook entry picked by protocol, then forces the UI and vpnPower back
                        // to Disconnected so the next click starts over.
                        Vpns.ChangeUiToWaitngDiscoonect();

                        if (config == VpnClient.ViewModel.ConfigType.Config.L2TP.ToString())
                        {
                            await Vpns.DisConnect(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\L2TP2.pbk");
                        }
                        else if (config == VpnClient.ViewModel.ConfigType.Config.IKEV2.ToString())
                        {
                            await Vpns.DisConnect(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\IKEV2.pbk");
                        }
                        else if (config == VpnClient.ViewModel.ConfigType.Config.PPTP.ToString())
                        {
                            await Vpns.DisConnect(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\PPTP.pbk");
                        }
                        else
                        {
                            await Vpns.DisConnect(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\L2TP2.pbk");
                        }

                        // Runs only after the awaited DisConnect has returned.
                        Vpns.ChangeUiToUnConnected();
                        vpnPower = VpnState.Disconnected;
                    }

                }
                else if (vpnPower == 1)//connecting
                {
                    // Cancelling an attempt in progress and dropping an established link (the
                    // vpnPower 2 branch below) perform the same teardown.
                    Vpns.ChangeUiToWaitngDiscoonect();

                    // Teardown picks the phonebook by protocol; any protocol other than L2TP,
                    // IKEV2 and PPTP uses L2TP2.pbk.
                    if (config == VpnClient.ViewModel.ConfigType.Config.L2TP.ToString())
                    {
                        await Vpns.DisConnect(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\L2TP2.pbk");
                    }
                    else if (config == VpnClient.ViewModel.ConfigType.Config.IKEV2.ToString())
                    {
                        await Vpns.DisConnect(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\IKEV2.pbk");
                    }
                    else if (config == VpnClient.ViewModel.ConfigType.Config.PPTP.ToString())
                    {
                        await Vpns.DisConnect(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\PPTP.pbk");
                    }
                    else
                    {
                        await Vpns.DisConnect(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\L2TP2.pbk");
                    }
                    Vpns.ChangeUiToUnConnected();
                }
                else if (vpnPower == 2) // if connected
                {
                    Vpns.ChangeUiToWaitngDiscoonect();

                    if (config == VpnClient.ViewModel.ConfigType.Config.L2TP.ToString())
                    {
                        await Vpns.DisConnect(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\L2TP2.pbk");
                    }
                    else if (config == VpnClient.ViewModel.ConfigType.Config.IKEV2.ToString())
                    {
                        await Vpns.DisConnect(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\IKEV2.pbk");
                    }
                    else if (config == VpnClient.ViewModel.ConfigType.Config.PPTP.ToString())
                    {
                        await Vpns.DisConnect(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\PPTP.pbk");
                    }
                    else
                    {
                        await Vpns.DisConnect(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\L2TP2.pbk");
                    }
                    Vpns.ChangeUiToUnConnected();

                }
            }
            else if (((config == VpnClient.ViewModel.ConfigType.Config.OPENVPN.ToString())) || (config == "WELVITRO+"))
            {
                // OpenVPN and the second protocol string accepted here share one path: credentials
                // are written to a file, the .ovpn is downloaded from the URL in CfgOpenVpn, and
                // openvpn is started only if that download succeeds.
                if (vpnPower == VpnState.Disconnected)
                {
                    ChangeToWatingToConnect();
                    VpnClient.Utilitis.PublicClass.Log((VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt"), "Code Is Going to Create OpenVpn:" + DateTime.Now);
                    // WriteUserPass stores the account in Autorize.data under the fixed
                    // C:\OpenVpnLogs folder before the config is fetched.
                    VpnClient.Utilitis.OpenVpn.WriteUserPass(VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].username, VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].password, @"C:\OpenVpnLogs\Autorize.data");
                    bool isDownloadSuccces = await VpnClient.Utilitis.PublicClass.SaveConfigOpenVpn(VpnClient.Properties.Settings.Default.CfgOpenVpn, @"C:\OpenVpnLogs\cfg.ovpn");
                    // On a failed download the UI returns to disconnected and the error dialog
                    // shows the StrVpnFailedCantDownloadOVPN text, and the method returns at once.
                    if (!isDownloadSuccces)
                    {
                        Vpns.ChangeUiToUnConnected();
                        TxtDialoHostErrorConnection.Text = Application.Current.Resources["StrVpnFailedCantDownloadOVPN"] as string;
                        DialogHostErrorConnection.IsOpen = true;
                        return;
                    }
                    VpnClient.Utilitis.PublicClass.Log((VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt"), " Log is: C:\\OpenVpnLogs\\OpenVPNNewlog.txt");
                    // The wrapper gets the downloaded config, a log path and an auth.txt name;
                    // from here its status events drive the UI through the Vpns handlers wired in
                    // the constructor.
                    openVpnNew.Connect(VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].username, VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].password, @"C:\OpenVpnLogs\cfg.ovpn", "C:\\OpenVpnLogs\\OpenVPNNewlog.txt", "auth.txt");

                }
                else if (vpnPower == 1)//connecting
                {
                    // Disconnect goes through the shared static wrapper, the same instance Connect
                    // used.
                    openVpnNew.Disconnect();
                }
                if (vpnPower == 2)
                {
                    openVpnNew.Disconnect();
                }
            }
            else if (config == "ShadowSocks")
            {
                // ShadowSocks runs through a ShadowsocksController created by StartSSR instead of
                // through an external executable.
                if (vpnPower == VpnState.Disconnected)
                {
                    ChangeToWatingToConnect();
                    await StartSSR();
                    // vpnPower is checked again after the await: if it was set back to
                    // Disconnected while StartSSR ran, the controller is stopped and the connected
                    // UI is never shown.
                    if (vpnPower == VpnState.Disconnected)
                    {
                        await Task.Run(() => _controller.Stop());
                        return;
                    }
                    // connectCheckTicks is reset to 0 as in the CISCO, OPENCONNECT and KERIO
                    // branches; here the UI is switched to connected right after Start instead of
                    // through status events.
                    Vpns.connectCheckTicks = 0;
                    Vpns.ChangeUiToConnected();
                    // The proxy button is shown only while this ShadowSocks session is up and is
                    // collapsed again in both teardown branches.
                    BtnTelgramProxy.Visibility = Visibility.Visible;
                }
                else if (vpnPower == 1)
                {
                    // Stop runs on a worker thread so the UI thread stays responsive; the async
                    // lambda contains no await and completes when Stop returns.
                    await Task.Run(async () => {
                        _controller?.Stop();
                    });
                    // The control and its animation are disabled before the UI is reset to
                    // unconnected.
                    GridAnim.IsEnabled = false;
                    Anim.IsEnabled = false;
                    Vpns.ChangeUiToUnConnected();
                    BtnTelgramProxy.Visibility = Visibility.Collapsed;

                }
                else if (vpnPower == 2)
                {
                    GridAnim.IsEnabled = false;
                    Anim.IsEnabled = false;
                    await Task.Run(async () =>
                    {
                        _controller.Stop();
                    });
                    Vpns.ChangeUiToUnConnected();
                    // Dispatcher.Invoke runs the lambda synchronously on the UI thread and returns
                    // an already completed Task, so the await resumes only after the button is
                    // collapsed.
                    await Application.Current.Dispatcher.Invoke<Task>(async () =>
                    {
                        BtnTelgramProxy.Visibility = Visibility.Collapsed;
                    });
                }
            }
            else if (config == VpnClient.ViewModel.ConfigType.Config.CISCO.ToString())
            {
                // A new CiscoNew wrapper around Services\OpenConnect\openconnect.exe is created on
                // each click, before the state check, with its events routed to the Vpns handlers.
                VpnClient.Utilities.CiscoNew cisco = new VpnClient.Utilities.CiscoNew(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\OpenConnect\openconnect.exe");
                cisco.onStatusChanged += new VpnClient.Utilities.ConnectionStatusChanged(Vpns.CiscoNew_onStatusChanged);
                cisco.onConnectionChanged += new VpnClient.Utilities.ConnectionChangedEvent(Vpns.CiscoNew_onConnectionChanged);

                if (vpnPower == VpnState.Disconnected)
                {
                    // Empties CiscoNewLogs.txt first, so the log file passed to Connect starts
                    // empty for this attempt.
                    ResetCiscoNewLogs();
                    Vpns.connectCheckTicks = 0;
                    ChangeToWatingToConnect();
                    // The address comes from Settings.ServerAddres rather than the StrServerAdress
                    // resource; the selection methods write both together.
                    cisco.Connect(VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].username, VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].password, VpnClient.Properties.Settings.Default.ServerAddres, "CiscoNewLogs.txt");

                }
                else if (vpnPower == 1)//connecting
                {
                    // Controls are disabled on the UI thread before Disconnect is called.
                    await Application.Current.Dispatcher.Invoke<Task>(async () =>
                    {
                        GridAnim.IsEnabled = false;
                        Anim.IsEnabled = false;
                    });
                    cisco.Disconnect();

                }
                if (vpnPower == 2)
                {
                    await Application.Current.Dispatcher.Invoke<Task>(async () =>
                    {
                        GridAnim.IsEnabled = false;
                        Anim.IsEnabled = false;
                    });
                    cisco.Disconnect();

                }
            }
            else if (config == VpnClient.ViewModel.ConfigType.Config.OPENCONNECT.ToString())
            {
                // OPENCONNECT uses the static OpenConnect helper; a false result from its Connect
                // is reported to the user as the client not being installed.
                if (vpnPower == VpnState.Disconnected)
                {
                    Vpns.connectCheckTicks = 0;
                    ChangeToWatingToConnect();

                    // Address from Settings.ServerAddres, credentials from the first account; the
                    // call is awaited before any UI decision.
                    bool IsOpenConnect = await VpnClient.Utilities.OpenConnect.Connect(VpnClient.Properties.Settings.Default.ServerAddres, VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].username, VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].password);
                    // On success, Vpns.CheckOpenConnectIsConnected is started with the argument
                    // 1000 and the UI stays in the waiting state.
                    if (IsOpenConnect)
                        Vpns.CheckOpenConnectIsConnected(1000);
                    else
                    {

                        // The message is written to StrNoneSelectingConfig in the current language
                        // and then shown by activating SnackBarStart.
                        if (Properties.Settings.Default.En)
                        {
                            Application.Current.Resources["StrNoneSelectingConfig"] = "OpenConnect Not Installed";
                        }
                        else
                        {
                            Application.Current.Resources["StrNoneSelectingConfig"] = "اپن کانکت نصب نشده است";
                        }
                        await Application.Current.Dispatcher.Invoke<Task>(async () =>
                        {
                            SnackBarStart.IsActive = true;
                        });
                        Vpns.ChangeUiToUnConnected();
                    }
                }
                else if (vpnPower == 1)//connecting
                {
                    await Application.Current.Dispatcher.Invoke<Task>(async () =>
                    {
                        GridAnim.IsEnabled = false;
                        Anim.IsEnabled = false;
                    });
                    // Teardown calls GetOutProcessor and clears OpenConnectIsConnected before the
                    // UI is reset.
                    VpnClient.Utilities.OpenConnect.GetOutProcessor();
                    VpnClient.Utilities.OpenConnect.OpenConnectIsConnected = false;
                    Vpns.ChangeUiToUnConnected();

                }
                if (vpnPower == 2)
                {
                    await Application.Current.Dispatcher.Invoke<Task>(async () =>
                    {
                        GridAnim.IsEnabled = false;
                        Anim.IsEnabled = false;
                    });
                    VpnClient.Utilities.OpenConnect.GetOutProcessor();
                    VpnClient.Utilities.OpenConnect.OpenConnectIsConnected = false;
                    Vpns.ChangeUiToUnConnected();
                }

            }
            else if (string.Equals(config, VpnClient.ViewModel.ConfigType.Config.KERIO.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // KERIO is compared with the enum name ignoring case, unlike the other branches,
                // so a stored kerio or Kerio also matches.
                if (vpnPower == VpnState.Disconnected)
                {
                    Vpns.connectCheckTicks = 0;
                    ChangeToWatingToConnect();

                    // A false result from Kerio.Create is reported to the user as the client not
                    // being installed, the same way as OPENCONNECT.
                    bool IsKerio = await VpnClient.Utilitis.Kerio.Create(VpnClient.Properties.Settings.Default.ServerAddres, VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].username, VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].password);
                    if (IsKerio)
                        Vpns.CheckKerioIsConnected(1000);
                    else
                    {

                        if (Properties.Settings.Default.En)
                        {
                            Application.Current.Resources["StrNoneSelectingConfig"] = "Kerio Not Installed";
                        }
                        else
                        {
                            Application.Current.Resources["StrNoneSelectingConfig"] = "کریو نصب نشده است";
                        }
                        await Application.Current.Dispatcher.Invoke<Task>(async () =>
                        {
                            SnackBarStart.IsActive = true;
                        });
                        Vpns.ChangeUiToUnConnected();
                    }
                }
                else if (vpnPower == 1)//connecting
                {
                    // Teardown calls DisConect and then clears KerioIsConnect before resetting the
                    // UI.
                    VpnClient.Utilitis.Kerio.DisConect();
                    VpnClient.Utilitis.Kerio.KerioIsConnect = false;
                    Vpns.ChangeUiToUnConnected();
                }
                if (vpnPower == 2)
                {
                    VpnClient.Utilitis.Kerio.DisConect();
                    VpnClient.Utilitis.Kerio.KerioIsConnect = false;
                    Vpns.ChangeUiToUnConnected();
                }
            }
            // After a failed connect or a teardown leaves the state Disconnected, the protocol
            // resource goes back to the literal ValidedBinance replaced, binanceMode is cleared
            // and ServersIndexUC is re-initialized; after a connect start the substituted name
            // stays in place until then.
            if ((binanceMode && (vpnPower == VpnState.Disconnected)))
            {
                Application.Current.Resources["StrServerProtocol"] = "Binance";
                binanceMode = false;
                VpnClient.Wpf.CustomUserControls.ServersIndexUC.Initiallize();
            }
        }

        /// <summary>
        /// Puts the UI in the waiting state: vpnPower becomes 1, the caption and colours switch,
        /// and StrThreadMustBeClose becomes n, which makes MenuItemExit_Click refuse to exit.
        /// Called from the UI thread, Dispatcher.Invoke runs the lambda synchronously, so the new
        /// state holds as soon as the call returns.
        /// </summary>
        private void ChangeToWatingToConnect()
        {
            Application.Current.Dispatcher.Invoke<Task>(async () =>
            {
                winIndex.vpnPower = 1;
                this.ChangeStrAnim("Wait", "صبر کنید");
                this.ChangeAnimColor("#fccf1c", "#fc7255");
                Application.Current.Resources["StrThreadMustBeClose"] = "n";
            });
        }

        /// <summary>
        /// Truncates CiscoNewLogs.txt in the current directory by overwriting it with one empty
        /// line. If opening the file fails, for example because another process holds it,
        /// openconnect processes are killed and the write is tried once more; a second failure is
        /// not caught and reaches the caller.
        /// </summary>
        internal static void ResetCiscoNewLogs()
        {
            try
            {
                using (StreamWriter writer = new StreamWriter("CiscoNewLogs.txt"))
                {
                    writer.WriteLine("");
                }
            }
            catch (Exception)
            {
                VpnClient.Utilitis.PublicClass.KillApp("openconnect");

                using (StreamWriter writer = new StreamWriter("CiscoNewLogs.txt"))
                {
                    writer.WriteLine("");
                }
            }
        }


        /// <summary>
        /// Draws a random non-SMART protocol from the list ServersIndexUC returns and stores it
        /// through SaveConfigInfo. It then draws a random server from the winSplash.Servers group
        /// whose key matches, and writes that server's address, key, country names and icon,
        /// OpenVPN link and Shadowsocks fields to both the resources and the settings. A null list
        /// leaves everything unchanged.
        /// </summary>
        private async Task SelectRandomServerAndProtocol(ServersIndexUC severIndex)
        {
            List<ConfigUserControl> configList = await severIndex.GetLisConfig();
            Random rand = new Random();
            if (configList != null)
            {
                // Select Protocol
                while (true)
                {
                    // Random.Next excludes its upper bound: with 5 configs the index is 0 to 4,
                    // and a SMART pick just goes round the loop and draws again.
                    int randomNumber = rand.Next(0, configList.Count);
                    if (configList[randomNumber].Name != VpnClient.ViewModel.ConfigType.Config.SMART.ToString())
                    {
                        foreach (var groupitem in VpnClient.Wpf.CustomWindows.winSplash.Servers)
                        {
                            // SaveConfigInfo sees the name before any renaming, so an L2TP pick is
                            // stored as L2TP; once the entry is renamed to VPN below, later
                            // iterations pass VPN, which matches no branch there and changes
                            // nothing.
                            SaveConfigInfo(configList[randomNumber].Name);
                            // Select Server
                            if (configList[randomNumber].Name == VpnClient.ViewModel.ConfigType.Config.L2TP.ToString() || configList[randomNumber].Name == VpnClient.ViewModel.ConfigType.Config.PPTP.ToString())
                            {
                                // L2TP and PPTP are compared against the VPN group key, so the
                                // entry in configList is renamed before the key comparison.
                                configList[randomNumber].Name = VpnClient.ViewModel.ConfigType.Config.VPN.ToString();
                            }
                            // ServersIndexUC.Initiallize runs for each group visited, before the
                            // key test.
                            VpnClient.Wpf.CustomUserControls.ServersIndexUC.Initiallize();
                            if ((string.Equals(groupitem.Key, configList[randomNumber].Name, StringComparison.CurrentCultureIgnoreCase)))
                            {
                                // The matching group is flattened with SelectMany into one list
                                // before the random draw.
                                List<VpnClient.ViewModel.Server> servers = groupitem.SelectMany(a => a).ToList();
                                // Rand Server
                                Random randServer = new Random();
                                VpnClient.ViewModel.Server server = servers[randServer.Next(0, servers.Count)];

                                // Save OpenVpn Cfg link
                                if (server.tcp_openvpn == null)
                                {
                                    // The TCP OpenVPN link is used when present; the UDP link is
                                    // stored only when tcp_openvpn is null.
                                    VpnClient.Properties.Settings.Default.CfgOpenVpn = server.udp_openvpn;
                                }
                                else
                                {
                                    VpnClient.Properties.Settings.Default.CfgOpenVpn = server.tcp_openvpn;
                                }
                                // Save
                                BitmapImage countryImg = new BitmapImage(server.countery_icon);
                                Application.Current.Resources["IconServerCountry"] = countryImg;
                                Application.Current.Resources["StrServerAdress"] = server.address;
                                Application.Current.Resources["StrPreShareKey"] = server.presharekey;
                                // SaveImageFromWeb receives the icon URL and two local target
                                // paths, and its returned path is stored so Initialize can reload
                                // the icon from disk at the next start.
                                VpnClient.Properties.Settings.Default.ServerCountryIcon = VpnClient.Utilitis.PublicClass.SaveImageFromWeb(server.countery_icon.OriginalString, VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + "/IconCountry.png", Environment.CurrentDirectory + "/IconCountry1.png");
                                VpnClient.Properties.Settings.Default.ServerAddres = server.address;
                                VpnClient.Properties.Settings.Default.PresharedKey = server.presharekey;
                                // The resource shows the name in the current language while both
                                // language names are saved; here the English name is upper-cased,
                                // so germany is stored and shown as GERMANY.
                                if (VpnClient.Properties.Settings.Default.En)
                                {
                                    Application.Current.Resources["StrServerCountry"] = server.ipName.ToUpper();
                                    VpnClient.Properties.Settings.Default.ServerNameEn = server.ipName.ToUpper();
                                    VpnClient.Properties.Settings.Default.ServerNameFa = server.perIpName;
                                }
                                else
                                {
                                    Application.Current.Resources["StrServerCountry"] = server.perIpName;
                                    VpnClient.Properties.Settings.Default.ServerNameEn = server.ipName.ToUpper();
                                    VpnClient.Properties.Settings.Default.ServerNameFa = server.perIpName;
                                }
                                Application.Current.Resources["StrPortShadowsocks"] = server.port_shadowsocks;
                                Application.Current.Resources["StrPasswordShadowsocks"] = server.password_shadowsocks;
                                Application.Current.Resources["StrObfsShadowsocks"] = server.obfs_shadowsocks;
                                Application.Current.Resources["StrEncryptionShadowsocks"] = server.encryption_shadowsocks;
                                Application.Current.Resources["StrssrLinkShadowsocks"] = server.ssrlink_shadowsocks;

                                VpnClient.Properties.Settings.Default.SSRPort = server.port_shadowsocks;
                                VpnClient.Properties.Settings.Default.SSRLink = server.ssrlink_shadowsocks;
                                VpnClient.Properties.Settings.Default.SSRPassword = server.password_shadowsocks;
                                VpnClient.Properties.Settings.Default.SSREncription = server.encryption_shadowsocks;
                                VpnClient.Properties.Settings.Default.SSROBFS = server.obfs_shadowsocks;
                                // A single Save covers every field above, then the inner break
                                // stops at the first matching group.
                                VpnClient.Properties.Settings.Default.Save();
                                break;
                            }
                        }
                        // Leaves the retry loop after one full pass over the groups, whether or
                        // not a group key matched.
                        break;
                    }

                }
            }
        }

        /// <summary>
        /// Keeps the current StrServerProtocol and draws a random server for it. L2TP and PPTP look
        /// up the VPN group. The literal name that ValidedBinance checks draws from
        /// winSplash.BinanceServers instead and also stores that server's protocol, mapped by
        /// GetCorrectedProtocolName, in StrBinaceNameProtocol and BinanceProtocol. Any other name
        /// searches winSplash.Servers ignoring case and does nothing when no group key matches.
        /// </summary>
        private void SelectRandomServer()
        {
            string protocol = Application.Current.Resources["StrServerProtocol"] as string;
            if ((protocol == VpnClient.ViewModel.ConfigType.Config.L2TP.ToString() || protocol == VpnClient.ViewModel.ConfigType.Config.PPTP.ToString()))
            {
                protocol = VpnClient.ViewModel.ConfigType.Config.VPN.ToString();
            }
            if (protocol == "Binance")
            {
                Random randServer = new Random();
                // The upper bound is exclusive: with 3 servers the index is 0, 1 or 2.
                ViewModel.BinanceServer server = VpnClient.Wpf.CustomWindows.winSplash.BinanceServers[randServer.Next(0, VpnClient.Wpf.CustomWindows.winSplash.BinanceServers.Count)];
                // The two log lines bracket the icon download, so its duration shows in whole
                // seconds.
                VpnClient.Utilitis.PublicClass.Log((VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt"), "Downloading BinanceCountry Img Time:" + DateTime.Now.Second);
                string countryImgPath = VpnClient.Utilitis.PublicClass.SaveImageFromWeb(server.Photoserver.OriginalString, VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + "/IconCountry.png", Environment.CurrentDirectory + "/IconCountry1.png");
                VpnClient.Utilitis.PublicClass.Log((VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt"), "Downloaded Country Img Time:" + DateTime.Now.Second);
                // Save OpenVpn Cfg link
                if (server.tcp_openvpn == null)
                {
                    // As in the other selection paths, the UDP link is stored only when
                    // tcp_openvpn is null.
                    VpnClient.Properties.Settings.Default.CfgOpenVpn = server.udp_openvpn;
                }
                else
                {
                    VpnClient.Properties.Settings.Default.CfgOpenVpn = server.tcp_openvpn;
                }

                // The resource icon is loaded straight from the web address, while the settings
                // keep the path of the local copy for the next start.
                Application.Current.Resources["IconServerCountry"] = new BitmapImage(server.Photoserver);
                VpnClient.Properties.Settings.Default.ServerCountryIcon = countryImgPath;

                VpnClient.Properties.Settings.Default.Save();
                if (VpnClient.Properties.Settings.Default.En)
                {
                    Application.Current.Resources["StrServerCountry"] = server.eng_nameserver;
                    VpnClient.Properties.Settings.Default.ServerNameEn = server.eng_nameserver;
                    VpnClient.Properties.Settings.Default.ServerNameFa = server.per_nameserver;
                    VpnClient.Properties.Settings.Default.ServerName = server.eng_nameserver;
                }
                else
                {
                    Application.Current.Resources["StrServerCountry"] = server.per_nameserver;
                    VpnClient.Properties.Settings.Default.ServerNameEn = server.eng_nameserver;
                    VpnClient.Properties.Settings.Default.ServerNameFa = server.per_nameserver;
                    VpnClient.Properties.Settings.Default.ServerName = server.per_nameserver;
                }
                Application.Current.Resources["StrServerAdress"] = server.ip;
                Application.Current.Resources["StrPreShareKey"] = server.presharekey;
                VpnClient.Properties.Settings.Default.ServerAddres = server.ip;
                VpnClient.Properties.Settings.Default.PresharedKey = server.presharekey;

                // For example a server whose name_protocol is ssr is stored as ShadowSocks and one
                // with vpn as PPTP; ValidedBinance swaps this name into StrServerProtocol on the
                // next click.
                string NewNameBinaceProtocol = GetCorrectedProtocolName(server.name_protocol);
                Application.Current.Resources["StrBinaceNameProtocol"] = NewNameBinaceProtocol;
                VpnClient.Properties.Settings.Default.BinanceProtocol = NewNameBinaceProtocol;
                VpnClient.Properties.Settings.Default.Save();
            }
            else
            {
                // Group keys are matched ignoring case, so a protocol of openvpn finds an OPENVPN
                // group.
                foreach (var groupitem in VpnClient.Wpf.CustomWindows.winSplash.Servers)
                {
                    if (string.Equals(groupitem.Key, protocol, StringComparison.CurrentCultureIgnoreCase))
                    {

                        List<VpnClient.ViewModel.Server> servers = groupitem.SelectMany(a => a).ToList();
                        // Rand Server
                        Random randServer = new Random();
                        // A fresh Random is created for the draw; the index stays below
                        // servers.Count.
                        VpnClient.ViewModel.Server server = servers[randServer.Next(0, servers.Count)];
                        VpnClient.Utilitis.PublicClass.Log((VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt"), "Downloading Country Img Time:" + DateTime.Now.Second);
                        string countryImgPath = VpnClient.Utilitis.PublicClass.SaveImageFromWeb(server.countery_icon.OriginalString, VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + "/IconCountry.png", Environment.CurrentDirectory + "/IconCountry1.png");
                        VpnClient.Utilitis.PublicClass.Log((VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt"), "Downloaded Country Img Time:" + DateTime.Now.Second);
                        // Save OpenVpn Cfg link
                        if (server.tcp_openvpn == null)
                        {
                            VpnClient.Properties.Settings.Default.CfgOpenVpn = server.udp_openvpn;
                        }
                        else
                        {
                            VpnClient.Properties.Settings.Default.CfgOpenVpn = server.tcp_openvpn;
                        }

                        Application.Current.Resources["IconServerCountry"] = new BitmapImage(server.countery_icon);
                        VpnClient.Properties.Settings.Default.ServerCountryIcon = countryImgPath;

                        VpnClient.Properties.Settings.Default.Save();
                        if (VpnClient.Properties.Settings.Default.En)
                        {
                            Application.Current.Resources["StrServerCountry"] = server.ipName;
                            VpnClient.Properties.Settings.Default.ServerNameEn = server.ipName;
                            VpnClient.Properties.Settings.Default.ServerNameFa = server.perIpName;
                            VpnClient.Properties.Settings.Default.ServerName = server.ipName;
                        }
                        else
                        {
                            Application.Current.Resources["StrServerCountry"] = server.perIpName;
                            VpnClient.Properties.Settings.Default.ServerNameEn = server.ipName;
                            VpnClient.Properties.Settings.Default.ServerNameFa = server.perIpName;
                            VpnClient.Properties.Settings.Default.ServerName = server.perIpName;
                        }
                        // After Initialize copies this 0 into StrBinaceNameProtocol at the next
                        // start, ValidedBinance finds 0 and substitutes nothing.
                        VpnClient.Properties.Settings.Default.BinanceProtocol = "0";
                        Application.Current.Resources["StrServerAdress"] = server.address;
                        Application.Current.Resources["StrPreShareKey"] = server.presharekey;
                        VpnClient.Properties.Settings.Default.ServerAddres = server.address;
                        VpnClient.Properties.Settings.Default.PresharedKey = server.presharekey;
                        Application.Current.Resources["StrPortShadowsocks"] = server.port_shadowsocks;
                        Application.Current.Resources["StrPasswordShadowsocks"] = server.password_shadowsocks;
                        Application.Current.Resources["StrObfsShadowsocks"] = server.obfs_shadowsocks;
                        Application.Current.Resources["StrEncryptionShadowsocks"] = server.encryption_shadowsocks;
                        Application.Current.Resources["StrssrLinkShadowsocks"] = server.ssrlink_shadowsocks;

                        VpnClient.Properties.Settings.Default.SSRPort = server.port_shadowsocks;
                        VpnClient.Properties.Settings.Default.SSRLink = server.ssrlink_shadowsocks;
                        VpnClient.Properties.Settings.Default.SSRPassword = server.password_shadowsocks;
                        VpnClient.Properties.Settings.Default.SSREncription = server.encryption_shadowsocks;
                        VpnClient.Properties.Settings.Default.SSROBFS = server.obfs_shadowsocks;
                        VpnClient.Properties.Settings.Default.Save();
                        break;
                    }
                }

            }

        }

        /// <summary>
        /// Runs on a worker task: reads the Shadowsocks fields and the address from the application
        /// resources, writes them into the first server of the controller's configuration, saves it
        /// and starts the controller. Afterwards it strips each of those values from
        /// gui-config.json by plain string replacement, so every occurrence of the text goes,
        /// including matches inside unrelated fields; a password of 1 would also remove every 1 in
        /// the file.
        /// </summary>
        private Task StartSSR()
        {
            return Task.Run(() =>
            {

                // Resources are read inside the task; each value must be a string, or the as cast
                // yields null.
                string portid = Application.Current.Resources["StrPortShadowsocks"] as string;
                string pass = Application.Current.Resources["StrPasswordShadowsocks"] as string;
                string obfs = Application.Current.Resources["StrObfsShadowsocks"] as string;
                string enc = Application.Current.Resources["StrEncryptionShadowsocks"] as string;
                string ssrLink = Application.Current.Resources["StrssrLinkShadowsocks"] as string;
                string serverAdress = Application.Current.Resources["StrServerAdress"] as string;

                // A new controller is created on each connect and kept in the static field for the
                // teardown branches.
                _controller = new ShadowsocksController();
                // The loaded configuration must contain at least one server entry; only configs[0]
                // is overwritten.
                Configuration c = _controller.GetCurrentConfiguration();
                c.configs[0].password = pass;
                // ushort.Parse throws on a null, non-numeric or out-of-range port such as 70000,
                // which faults the returned task and surfaces at the awaiting click handler.
                c.configs[0].server_port = ushort.Parse(portid);
                c.configs[0].obfs = obfs;
                c.configs[0].method = enc;
                c.configs[0].server = serverAdress;


                _controller.SaveServersConfig(c);

                // Init
                _controller.Start();

                // gui-config.json is read relative to the current directory, after Start has been
                // called.
                string guiConfig = System.IO.File.ReadAllText(@"gui-config.json");
                // Replace throws on an empty search string, so the password and obfs are only
                // removed when non-empty.
                if (!string.IsNullOrEmpty(pass))
                    guiConfig = guiConfig.Replace(pass, "");
                guiConfig = guiConfig.Replace(serverAdress, "");
                if (!string.IsNullOrEmpty(obfs))
                    guiConfig = guiConfig.Replace(obfs, "");
                guiConfig = guiConfig.Replace(enc, "");
                if (!string.IsNullOrEmpty(obfs))
                    guiConfig = guiConfig.Replace(obfs, "");

                System.IO.File.WriteAllText(@"gui-config.json", guiConfig);



            });


        }

        private void ValidSSROption(ShadowsocksController shadowsocksController)
        {

        }

        /// <summary>
        /// When StrServerProtocol holds the literal alternate protocol name and
        /// StrBinaceNameProtocol is not 0, the resource is replaced by the stored protocol, for
        /// example CISCO, and binanceMode is set. The click handler then connects with that
        /// protocol and restores the literal afterwards. Both FindResource calls throw when a key
        /// is absent.
        /// </summary>
        private void ValidedBinance()
        {
            string current = Application.Current.FindResource("StrServerProtocol") as string;
            string oldName = VpnClient.Properties.Settings.Default.ServerType;
            string NameBinancePrototol = Application.Current.FindResource("StrBinaceNameProtocol") as string;

            if (current == "Binance" && NameBinancePrototol != "0")
            {
                Application.Current.Resources["StrServerProtocol"] = NameBinancePrototol;
                binanceMode = true;
            }
        }

        /// <summary>
        /// Maps a server's protocol tag, ignoring case, to the name the click handler dispatches
        /// on: cisco to CISCO, vpn and pptp to PPTP, ikev2 to IKEV2, l2tp to L2TP, ssr to
        /// ShadowSocks, openvpn to OPENVPN. Any other tag, for example kerio, is returned
        /// unchanged, and a null argument throws NullReferenceException because Equals is called on
        /// it.
        /// </summary>
        public static string GetCorrectedProtocolName(string unCorrectedName)
        {
            string CorrectedName = "";

            if (unCorrectedName.Equals("cisco", StringComparison.InvariantCultureIgnoreCase))
            {
                CorrectedName = VpnClient.ViewModel.ConfigType.Config.CISCO.ToString();
            }
            else if (unCorrectedName.Equals("vpn", StringComparison.InvariantCultureIgnoreCase))
            {
                CorrectedName = VpnClient.ViewModel.ConfigType.Config.PPTP.ToString();
            }
            else if (unCorrectedName.Equals("ikev2", StringComparison.InvariantCultureIgnoreCase))
            {
                CorrectedName = VpnClient.ViewModel.ConfigType.Config.IKEV2.ToString();
            }
            else if (unCorrectedName.Equals("l2tp", StringComparison.InvariantCultureIgnoreCase))
            {
                CorrectedName = VpnClient.ViewModel.ConfigType.Config.L2TP.ToString();
            }
            else if (unCorrectedName.Equals("pptp", StringComparison.InvariantCultureIgnoreCase))
            {
                CorrectedName = VpnClient.ViewModel.ConfigType.Config.PPTP.ToString();
            }
            else if (unCorrectedName.Equals("ssr", StringComparison.InvariantCultureIgnoreCase))
            {
                CorrectedName = "ShadowSocks";
            }
            else if (unCorrectedName.Equals("openvpn", StringComparison.InvariantCultureIgnoreCase))
            {
                CorrectedName = VpnClient.ViewModel.ConfigType.Config.OPENVPN.ToString();
            }

            else
            {
                /* Random */
                /* AutoSelect */

                return unCorrectedName;
            }

            return CorrectedName;

        }

        #region "Ui"

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {

            }
            catch (Exception)
            {
            }



        }


        private void BtnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// Does not close the app: saves the position, shows a tray balloon with the
        /// StrMinimizeAppDes text, makes the tray icon visible and hides the window;
        /// MyNotifyIcon_TrayMouseDoubleClick or MenuItemShowApp_Click brings it back.
        /// </summary>
        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            this.SavePreferece();


            this.MyNotifyIcon.ShowBalloonTip(Application.Current.Resources["StrMinimizeAppDes"] as string, "Dr Welvitro", BalloonIcon.Info);
            this.MyNotifyIcon.Visibility = Visibility.Visible;
            this.MyNotifyIcon.BringIntoView();

            this.Hide();
            this.isWindowsVisible = false;
        }

        /// <summary>
        /// Show runs only while hidden, so double-clicking the tray icon of a visible window does
        /// nothing.
        /// </summary>
        private void MyNotifyIcon_TrayMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            if (!this.isWindowsVisible)
            {
                this.Show();
                this.isWindowsVisible = true;
            }
        }


        private void MenuItemShowApp_Click(object sender, RoutedEventArgs e)
        {
            this.Show();
            this.isWindowsVisible = true;
        }

        /// <summary>
        /// Copies size and position into UserPreferences and saves them; SetPreference reads back
        /// only Top and Left.
        /// </summary>
        private void SavePreferece()
        {
            VpnClient.Utilities.UserPreferences._windowHeight = base.Height;
            VpnClient.Utilities.UserPreferences._windowWidth = base.Width;
            VpnClient.Utilities.UserPreferences._windowTop = base.Top;
            VpnClient.Utilities.UserPreferences._windowLeft = base.Left;
            VpnClient.Utilities.UserPreferences.Save();
        }

        /// <summary>
        /// Exits only when StrThreadMustBeClose is y: it logs, hides and disposes the tray icon and
        /// calls Close, which raises WinIndex_Closing. Any other value, including the n that
        /// ChangeToWatingToConnect writes, shows a warning balloon and brings the window back
        /// instead.
        /// </summary>
        private void MenuItemExit_Click(object sender, RoutedEventArgs e)
        {
            if ((Application.Current.Resources["StrThreadMustBeClose"] as string) == "y")
            {
                VpnClient.Utilitis.PublicClass.Log((VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt"), "***Exit App***");
                VpnClient.Utilitis.PublicClass.Log((VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt"), Environment.NewLine);
                MyNotifyIcon.Visibility = Visibility.Hidden;
                this.MyNotifyIcon.CloseBalloon();
                this.MyNotifyIcon.Dispose();

                base.Close();
            }
            else
            {
                // Balloon title and text come from StrTitleMustDisConnectFirst and
                // StrDesMustDisConnectFirst.
                this.MyNotifyIcon.ShowBalloonTip(Application.Current.Resources["StrTitleMustDisConnectFirst"] as string, Application.Current.Resources["StrDesMustDisConnectFirst"] as string, BalloonIcon.Warning);
                base.Show();

            }

        }


        private void SnackbarMessage_ActionClick(object sender, RoutedEventArgs e)
        {
            SnackBarStart.IsActive = false;
        }

        /// <summary>
        /// DragMove throws InvalidOperationException unless the left button is down; that exception
        /// is swallowed here.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ChangedButton == MouseButton.Left)
                    this.DragMove();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the animation caption for the current language into StrAnimationOpration.
        /// </summary>
        public void ChangeStrAnim(string strEn, string strFa)
        {
            if (VpnClient.Properties.Settings.Default.En)
            {
                Application.Current.Resources["StrAnimationOpration"] = strEn;
            }
            else
            {
                Application.Current.Resources["StrAnimationOpration"] = strFa;
            }
        }

        /// <summary>
        /// ColorConverter parses colour strings such as #RRGGBB; an invalid string throws
        /// FormatException.
        /// </summary>
        public void ChangeAnimColor(string color1, string color2)
        {
            Anim.Color1 = (Color)ColorConverter.ConvertFromString(color1);
            Anim.Color2 = (Color)ColorConverter.ConvertFromString(color2);
        }

        /// <summary>
        /// Makes a protocol the current one: sets StrServerProtocol and the protocol icon resource,
        /// saves the matching packed image through PublicClass.Save with IconConfig.png and
        /// IconConfig1.png as target paths for Initialize to reload, and persists ServerType and
        /// ServerIcon. ShadowSocks and the literal alternate protocol match ignoring case, the rest
        /// exactly; a name with no branch, such as VPN or SMART, changes nothing.
        /// </summary>
        private void SaveConfigInfo(string config)
        {
            if ((config == VpnClient.ViewModel.ConfigType.Config.CISCO.ToString()))
            {
                Application.Current.Resources["StrServerProtocol"] = VpnClient.ViewModel.ConfigType.Config.CISCO.ToString();
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconCISCO") as ImageSource;
                // Pack URI into this assembly's Assets/drawable/Config folder, built from the
                // executing assembly's name so the resource resolves under that name.
                var uri = new Uri(@"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/" + "/Assets/drawable/Config/cisco.png", UriKind.Absolute);
                BitmapImage img = new BitmapImage(uri);
                VpnClient.Properties.Settings.Default.ServerType = VpnClient.ViewModel.ConfigType.Config.CISCO.ToString();
                VpnClient.Properties.Settings.Default.ServerIcon = VpnClient.Utilitis.PublicClass.Save(img, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                VpnClient.Properties.Settings.Default.Save();
            }
            else if ((config == VpnClient.ViewModel.ConfigType.Config.L2TP.ToString()))
            {
                Application.Current.Resources["StrServerProtocol"] = VpnClient.ViewModel.ConfigType.Config.L2TP.ToString();
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconL2TP") as ImageSource;
                var uri = new Uri(@"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/" + "/Assets/drawable/Config/l2tp.png", UriKind.Absolute);
                BitmapImage img = new BitmapImage(uri);
                VpnClient.Properties.Settings.Default.ServerType = VpnClient.ViewModel.ConfigType.Config.L2TP.ToString();
                VpnClient.Properties.Settings.Default.ServerIcon = VpnClient.Utilitis.PublicClass.Save(img, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                VpnClient.Properties.Settings.Default.Save();
            }
            else if ((config == VpnClient.ViewModel.ConfigType.Config.PPTP.ToString()))
            {
                Application.Current.Resources["StrServerProtocol"] = VpnClient.ViewModel.ConfigType.Config.PPTP.ToString();
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconPptp") as ImageSource;
                var uri = new Uri(@"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/" + "/Assets/drawable/Config/pptp.png", UriKind.Absolute);
                BitmapImage img = new BitmapImage(uri);
                VpnClient.Properties.Settings.Default.ServerType = VpnClient.ViewModel.ConfigType.Config.PPTP.ToString();
                VpnClient.Properties.Settings.Default.ServerIcon = VpnClient.Utilitis.PublicClass.Save(img, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                VpnClient.Properties.Settings.Default.Save();
            }
            else if ((config == VpnClient.ViewModel.ConfigType.Config.OPENVPN.ToString()))
            {
                Application.Current.Resources["StrServerProtocol"] = VpnClient.ViewModel.ConfigType.Config.OPENVPN.ToString();
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconOpenVpn") as ImageSource;
                var uri = new Uri(@"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/" + "/Assets/drawable/Config/openvpn.png", UriKind.Absolute);
                BitmapImage img = new BitmapImage(uri);
                VpnClient.Properties.Settings.Default.ServerType = VpnClient.ViewModel.ConfigType.Config.OPENVPN.ToString();
                VpnClient.Properties.Settings.Default.ServerIcon = VpnClient.Utilitis.PublicClass.Save(img, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                VpnClient.Properties.Settings.Default.Save();
            }
            else if ((config == "WELVITRO+"))
            {
                Application.Current.Resources["StrServerProtocol"] = "WELVITRO+";
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconWelvitroPlus") as ImageSource;
                var uri = new Uri(@"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/" + "/Assets/drawable/Config/infooplus.png", UriKind.Absolute);
                BitmapImage img = new BitmapImage(uri);
                VpnClient.Properties.Settings.Default.ServerType = "WELVITRO+";
                VpnClient.Properties.Settings.Default.ServerIcon = VpnClient.Utilitis.PublicClass.Save(img, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                VpnClient.Properties.Settings.Default.Save();
            }
            else if (config.Equals("ShadowSocks", StringComparison.CurrentCultureIgnoreCase))
            {
                Application.Current.Resources["StrServerProtocol"] = "ShadowSocks";
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconSSR") as ImageSource;
                var uri = new Uri(@"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/" + "/Assets/drawable/Config/ssr.png", UriKind.Absolute);
                BitmapImage img = new BitmapImage(uri);
                VpnClient.Properties.Settings.Default.ServerType = "ShadowSocks";
                VpnClient.Properties.Settings.Default.ServerIcon = VpnClient.Utilitis.PublicClass.Save(img, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                VpnClient.Properties.Settings.Default.Save();
            }
            else if (config.Equals("Binance", StringComparison.CurrentCultureIgnoreCase))
            {
                Application.Current.Resources["StrServerProtocol"] = "Binance";
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconBinance") as ImageSource;
                var uri = new Uri(@"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/" + "/Assets/drawable/Config/binance.png", UriKind.Absolute);
                BitmapImage img = new BitmapImage(uri);
                VpnClient.Properties.Settings.Default.ServerType = "Binance";
                VpnClient.Properties.Settings.Default.ServerIcon = VpnClient.Utilitis.PublicClass.Save(img, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                VpnClient.Properties.Settings.Default.Save();
            }
            else if ((config == VpnClient.ViewModel.ConfigType.Config.IPSEC.ToString()))
            {
                Application.Current.Resources["StrServerProtocol"] = VpnClient.ViewModel.ConfigType.Config.IPSEC.ToString();
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconIpsec") as ImageSource;
                var uri = new Uri(@"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/" + "/Assets/drawable/Config/ipsek.png", UriKind.Absolute);
                BitmapImage img = new BitmapImage(uri);
                VpnClient.Properties.Settings.Default.ServerType = VpnClient.ViewModel.ConfigType.Config.IPSEC.ToString();
                VpnClient.Properties.Settings.Default.ServerIcon = VpnClient.Utilitis.PublicClass.Save(img, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                VpnClient.Properties.Settings.Default.Save();
            }
            else if ((config == VpnClient.ViewModel.ConfigType.Config.IKEV2.ToString()))
            {
                Application.Current.Resources["StrServerProtocol"] = VpnClient.ViewModel.ConfigType.Config.IKEV2.ToString();
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconIkev2") as ImageSource;
                var uri = new Uri(@"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/" + "/Assets/drawable/Config/Ikv2.png", UriKind.Absolute);
                BitmapImage img = new BitmapImage(uri);
                VpnClient.Properties.Settings.Default.ServerType = VpnClient.ViewModel.ConfigType.Config.IKEV2.ToString();
                VpnClient.Properties.Settings.Default.ServerIcon = VpnClient.Utilitis.PublicClass.Save(img, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                VpnClient.Properties.Settings.Default.Save();
            }
            else if ((config == VpnClient.ViewModel.ConfigType.Config.OPENCONNECT.ToString()))
            {
                Application.Current.Resources["StrServerProtocol"] = VpnClient.ViewModel.ConfigType.Config.OPENCONNECT.ToString();
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconOpenConnect") as ImageSource;
                var uri = new Uri(@"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/" + "/Assets/drawable/Config/Openconnect.png", UriKind.Absolute);
                BitmapImage img = new BitmapImage(uri);
                VpnClient.Properties.Settings.Default.ServerType = VpnClient.ViewModel.ConfigType.Config.OPENCONNECT.ToString();
                VpnClient.Properties.Settings.Default.ServerIcon = VpnClient.Utilitis.PublicClass.Save(img, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                VpnClient.Properties.Settings.Default.Save();
            }
            else if ((config == VpnClient.ViewModel.ConfigType.Config.SSTP.ToString()))
            {
                Application.Current.Resources["StrServerProtocol"] = VpnClient.ViewModel.ConfigType.Config.SSTP.ToString();
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconSSmp") as ImageSource;
                var uri = new Uri(@"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/" + "/Assets/drawable/Config/SSmp.png", UriKind.Absolute);
                BitmapImage img = new BitmapImage(uri);
                VpnClient.Properties.Settings.Default.ServerType = VpnClient.ViewModel.ConfigType.Config.SSTP.ToString();
                VpnClient.Properties.Settings.Default.ServerIcon = VpnClient.Utilitis.PublicClass.Save(img, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                VpnClient.Properties.Settings.Default.Save();
            }
            else if ((config == VpnClient.ViewModel.ConfigType.Config.KERIO.ToString()))
            {
                Application.Current.Resources["StrServerProtocol"] = VpnClient.ViewModel.ConfigType.Config.KERIO.ToString();
                Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconKerio") as ImageSource;
                var uri = new Uri(@"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/" + "/Assets/drawable/Config/Kerio.png", UriKind.Absolute);
                BitmapImage img = new BitmapImage(uri);
                VpnClient.Properties.Settings.Default.ServerType = VpnClient.ViewModel.ConfigType.Config.KERIO.ToString();
                VpnClient.Properties.Settings.Default.ServerIcon = VpnClient.Utilitis.PublicClass.Save(img, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                VpnClient.Properties.Settings.Default.Save();
            }
        }

        private void Window_Closed_1(object sender, EventArgs e)
        {
            MenuItem_Click(null, null);
        }

        /// <summary>
        /// Swaps the notification button: the second becomes visible and the first is removed from
        /// GridTitle; a repeated call has nothing left to remove.
        /// </summary>
        public void OffNotificaionAnim()
        {
            this.BtnNotfication2.Visibility = Visibility.Visible;
            this.GridTitle.Children.Remove(this.BtnNotfication);
        }

        #endregion

        /// <summary>
        /// Shows the first entry of winSplash.UnSeenPopUpNotifs only when its show_popup is 1,
        /// filling the English or Persian title and text for the current language and the image
        /// Uri. Only index 0 is examined, so an entry whose show_popup is not 1 shows nothing even
        /// if later entries would.
        /// </summary>
        private void ShowPopUp()
        {
            if (VpnClient.Wpf.CustomWindows.winSplash.UnSeenPopUpNotifs.Count > 0)
            {
                if (VpnClient.Wpf.CustomWindows.winSplash.UnSeenPopUpNotifs[0].show_popup == "1")
                {
                    var popUpNotif = VpnClient.Wpf.CustomWindows.winSplash.UnSeenPopUpNotifs[0];
                    if (VpnClient.Properties.Settings.Default.En)
                    {
                        TxtNotifDesEn.Text = popUpNotif.eng_description;
                        TxtNotifTitleEn.Text = popUpNotif.eng_title;
                    }
                    else
                    {
                        TxtNotifDesFa.Text = popUpNotif.per_description;
                        TxtNotifTitleFa.Text = popUpNotif.per_title;
                    }
                    // new Uri throws UriFormatException for a malformed or relative image string.
                    ImgNoificationDialogHost = new Uri(popUpNotif.image_notification);
                    DialoHostNotif.IsOpen = true;
                }
            }
        }
        private void BtnCloseAppSeeting_Click(object sender, RoutedEventArgs e)
        {
            DialoHostSetting.IsOpen = false;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Fills the two settings text boxes from the first AppShares entry, English or default
        /// fields by language, when the list and its Array are present and non-empty, then centres
        /// every block in both documents. It runs at construction and again each time
        /// BtnAppName_Click opens the settings dialog, so the texts follow a language change.
        /// </summary>
        private void InilitizSettingDrIfoo()
        {

            if (VpnClient.Properties.Settings.Default.En)
            {
                if (VpnClient.Wpf.CustomWindows.winSplash.AppShares != null)
                {
                    if (VpnClient.Wpf.CustomWindows.winSplash.AppShares[0].Array != null)
                    {
                        if (VpnClient.Wpf.CustomWindows.winSplash.AppShares[0].Array.Count > 0)
                        {
                            RichTextBoxHtmlDevelopment.Text = VpnClient.Wpf.CustomWindows.winSplash.AppShares[0].Array[0].eng_development;
                            RichTextBoxHtmlLaw.Text = VpnClient.Wpf.CustomWindows.winSplash.AppShares[0].Array[0].eng_law;
                        }
                    }
                }
            }
            else
            {
                if (VpnClient.Wpf.CustomWindows.winSplash.AppShares != null)
                {
                    if (VpnClient.Wpf.CustomWindows.winSplash.AppShares[0].Array != null)
                    {
                        if (VpnClient.Wpf.CustomWindows.winSplash.AppShares[0].Array.Count > 0)
                        {
                            RichTextBoxHtmlDevelopment.Text = VpnClient.Wpf.CustomWindows.winSplash.AppShares[0].Array[0].development;
                            RichTextBoxHtmlLaw.Text = VpnClient.Wpf.CustomWindows.winSplash.AppShares[0].Array[0].law;
                        }
                    }
                }
            }

            // Centring runs over whatever blocks the boxes hold, even when no text was assigned
            // above.
            foreach (var line in RichTextBoxHtmlDevelopment.Document.Blocks)
            {
                line.TextAlignment = TextAlignment.Center;
            }
            foreach (var line in RichTextBoxHtmlLaw.Document.Blocks)
            {
                line.TextAlignment = TextAlignment.Center;
            }
        }

        /// <summary>
        /// Opens the expiry dialog when the remaining day count is 3 or less: day 2 shows it, day 4
        /// does not, and a negative count also shows it. The text User in StrExpireWarningTip is
        /// replaced by the username. int.Parse throws on a non-numeric day, and Replace fails if
        /// the resource is missing.
        /// </summary>
        private void ShowPopUpExpireAccount()
        {
            string exp = VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].day;
            string text = Application.Current.Resources["StrExpireWarningTip"] as string;
            if (int.Parse(exp) <= 3)
            {
                this.TxtExpireWariningTip.Text = text.Replace("User", VpnClient.Wpf.CustomWindows.winSplash.Users[0].userList[0].username);
                this.DialoHostExpireRemaining.IsOpen = true;
            }
        }
        private void BtnDialogHostExpireRemaining_Click(object sender, RoutedEventArgs e)
        {
            this.DialoHostExpireRemaining.IsOpen = false;
        }

        /// <summary>
        /// Flips the theme through winSplash.ChangeTheme without touching PackIconChangeTheme,
        /// unlike BtnChangeTheme_Click_1.
        /// </summary>
        private void BtnChangeTheme_Click(object sender, RoutedEventArgs e)
        {
            if (VpnClient.Properties.Settings.Default.Dark)
            {
                VpnClient.Wpf.CustomWindows.winSplash.ChangeTheme(false);
            }
            else
            {
                VpnClient.Wpf.CustomWindows.winSplash.ChangeTheme(true);
            }
        }

        /// <summary>
        /// Fetches full details for the first unseen popup by its id, language and theme, then
        /// builds a NotificationMoreUC. The control gets only the current language's text, a media
        /// list and an HTML file, starts its media and replaces the content of GridMenu. The popup
        /// is removed and the dialog closed only when the reply holds a notification; a null or
        /// empty reply leaves the dialog open.
        /// </summary>
        private async void BtnNotifUndrestand_Click(object sender, RoutedEventArgs e)
        {
            string language;
            string theme;
            // Language and theme are sent as the strings Eng or Fa and Dark or White;
            // winSplash.myProxy is passed along with the request.
            if (VpnClient.Properties.Settings.Default.En)
            {
                language = "Eng";
            }
            else
            {
                language = "Fa";
            }
            if (VpnClient.Properties.Settings.Default.Dark)
            {
                theme = "Dark";
            }
            else
            {
                theme = "White";
            }
            List<VpnClient.ViewModel.ArrayNotif> request = await VpnClient.Utilitis.JsonToClass.GetNitificationIdAsync(VpnClient.Properties.Settings.Default.UrlApi, VpnClient.Wpf.CustomWindows.winSplash.UnSeenPopUpNotifs[0].id.ToString(), language, theme,winSplash.myProxy);
            if (request != null)
            {
                if (request.Count > 0)
                {
                    if (request[0].Notifications != null)
                    {
                        if (request[0].Notifications.Count > 0)
                        {
                            // NotificationMoreUC.Id is static, so it holds the id of the most
                            // recently opened notification.
                            VpnClient.CustomUserControls.NotificationMoreUC.Id = request[0].Notifications[0].id;
                            VpnClient.CustomUserControls.NotificationMoreUC notificationMore = new VpnClient.CustomUserControls.NotificationMoreUC { EnTime = request[0].Notifications[0].create_at, FaTime = request[0].Notifications[0].iran_time, EnTitle = request[0].Notifications[0].eng_title, FaTitle = request[0].Notifications[0].per_title, EnNoteImportant = request[0].Notifications[0].eng_important, FaNoteImportant = request[0].Notifications[0].per_important, UriImageSlider = VpnClient.Wpf.CustomWindows.winSplash.UnSeenPopUpNotifs[0].image_notification, ViewCount = request[0].Notifications[0].View_notification };
                            notificationMore.MediaElement.idNotifMore = request[0].Notifications[0].id.ToString();
                            notificationMore.MediaElement.MediaSource = VpnClient.Wpf.CustomWindows.winSplash.UnSeenPopUpNotifs[0].image_notification;
                            // The other language's fields are blanked after construction, so the
                            // control shows only the current language.
                            if (Properties.Settings.Default.En)
                            {
                                notificationMore.FaTime = "";
                                notificationMore.FaTitle = "";
                                notificationMore.FaNoteImportant = "";
                            }
                            else
                            {
                                notificationMore.EnNoteImportant = "";
                                notificationMore.EnTime = "";
                                notificationMore.EnTitle = "";
                            }
                            // Media order: the popup image first, then every slider image, then
                            // every slider video.
                            List<string> listMedia = new List<string>();
                            listMedia.Add(VpnClient.Wpf.CustomWindows.winSplash.UnSeenPopUpNotifs[0].image_notification);
                            VpnClient.Utilitis.PublicClass.Log("logVpnWelvitro.txt", " Notification==>Default Image Looks Good ");
                            // Slider lists may be null; each item is added by AbsoluteUri, which
                            // needs absolute URIs.
                            if (request[0].Notifications[0].Image_slider != null)
                            {
                                foreach (var item in request[0].Notifications[0].Image_slider)
                                {
                                    listMedia.Add(item.AbsoluteUri);
                                }
                            }
                            if (request[0].Notifications[0].Video_slider != null)
                            {
                                foreach (var item in request[0].Notifications[0].Video_slider)
                                {
                                    listMedia.Add(item.AbsoluteUri);
                                }
                            }
                            // Media
                            notificationMore.list = listMedia;
                            // Html
                            notificationMore.htmlPath = VpnClient.Wpf.CustomUserControls.NotificationListUC.CreateHtmlAndReturnPath(request[0].Notifications[0]);
                            // Start Media
                            notificationMore.MediaElement.NotificationMoreUC = notificationMore;
                            // Playback starts before the control is placed in GridMenu.
                            notificationMore.MediaElement.DownloadAndPlay();

                            // Show Notif UC
                            Vpns.winIndexStatic.GridFull.Visibility = System.Windows.Visibility.Collapsed;
                            // GridFull is hidden and GridMenu replaced through
                            // Vpns.winIndexStatic, which Initialize set to this window.
                            Vpns.winIndexStatic.GridMenu.Children.Clear();
                            Vpns.winIndexStatic.GridMenu.Children.Add(notificationMore);


                            // Removing index 0 makes the next unseen popup the first for a later
                            // ShowPopUp.
                            VpnClient.Wpf.CustomWindows.winSplash.UnSeenPopUpNotifs.RemoveAt(0);
                            DialoHostNotif.IsOpen = false;

                        }

                    }
                }
            }

        }
        /// <summary>
        /// Dismisses the current popup and calls ShowPopUp again, so popups are offered one after
        /// another until the list is empty or its first entry is not a popup.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            VpnClient.Wpf.CustomWindows.winSplash.UnSeenPopUpNotifs.RemoveAt(0);
            DialoHostNotif.IsOpen = false;
            ShowPopUp();
        }

        /// <summary>
        /// Flips the theme and sets the toggle icon to the state Initialize uses for the new theme.
        /// </summary>
        private void BtnChangeTheme_Click_1(object sender, RoutedEventArgs e)
        {
            if (VpnClient.Properties.Settings.Default.Dark)
            {
                VpnClient.Wpf.CustomWindows.winSplash.ChangeTheme(false);
                PackIconChangeTheme.Kind = PackIconKind.ToggleSwitch;
            }
            else
            {
                VpnClient.Wpf.CustomWindows.winSplash.ChangeTheme(true);
                PackIconChangeTheme.Kind = PackIconKind.ToggleSwitchOff;


            }

        }

        /// <summary>
        /// Refreshes the settings texts before opening the dialog.
        /// </summary>
        private void BtnAppName_Click(object sender, RoutedEventArgs e)
        {
            InilitizSettingDrIfoo();
            DialoHostSetting.IsOpen = true;
        }
        /// <summary>
        /// Shows a new Menu control in GridMenu and hides GridFull; whatever GridMenu held before
        /// is removed.
        /// </summary>
        private void BtnMenu_Click(object sender, RoutedEventArgs e)
        {
            GridMenu.Children.Clear();
            GridMenu.Children.Add(new VpnClient.Wpf.CustomUserControls.Menu());
            GridFull.Visibility = System.Windows.Visibility.Collapsed;

        }

        /// <summary>
        /// Lists winSplash.Notifs[0].Notifications when Notifs is set; otherwise the list control
        /// is shown empty.
        /// </summary>
        private void BtnNotfication_Click(object sender, RoutedEventArgs e)
        {

            NotificationListUC notificationListUC = new NotificationListUC();
            if (VpnClient.Wpf.CustomWindows.winSplash.Notifs != null)
            {
                notificationListUC.ListBoxNtif.ItemsSource = VpnClient.Wpf.CustomWindows.winSplash.Notifs[0].Notifications;
            }
            GridMenu.Children.Clear();
            GridMenu.Children.Add(notificationListUC);
            GridFull.Visibility = System.Windows.Visibility.Collapsed;

        }

        /// <summary>
        /// Button route to the animated toggle; sender and event args are passed as null, and the
        /// handler does not read them.
        /// </summary>
        private async void BtnAnimStartVpn_Click(object sender, RoutedEventArgs e)
        {
            await GridAnim_MouseLeftButtonDown(null, null);
        }

        /// <summary>
        /// Opens a SOCKS proxy setup link for port 1080 on the local machine through the default
        /// URL handler; the button is visible only after a ShadowSocks connect.
        /// </summary>
        private void BtnTelgramProxy_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("http://t.me/socks?server=127.0.0.1&port=1080");
        }

        public void ChangeSizeModeToCanResize()
        {
            ResizeMode = System.Windows.ResizeMode.CanResize;
        }
        /// <summary>
        /// Fixes the window at 350 wide by 450 high and turns resizing off.
        /// </summary>
        public void ChangeSizeModeToNoResize()
        {
            ResizeMode = System.Windows.ResizeMode.NoResize;
            Height = 450;
            Width = 350;
        }

        private void DialoHostErrorConnection_Click(object sender, RoutedEventArgs e)
        {
            DialogHostErrorConnection.IsOpen = false;
        }

        private void DialoHostUpdateInstall_Click(object sender, RoutedEventArgs e)
        {
            DialogHostUpdateInstall.IsOpen = false;
        }

        private async void DialoHostInstallUPDATE_Click(object sender, RoutedEventArgs e)
        {
            if (File.Exists(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Update\update.exe"))
            {
                VpnClient.Properties.Settings.Default.IsDownloadUpdateFinished = false;
                VpnClient.Properties.Settings.Default.Save();

                Process.Start(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Update\update.exe");
                VpnClient.Utilitis.PublicClass.KillApp("openconnect");
                VpnClient.Utilitis.PublicClass.KillApp("openvpn");
                VpnClient.Utilitis.PublicClass.KillApp("Privoxy");
                DialogHostUpdateInstall.IsOpen = false;
                // All three phonebooks are disconnected and awaited one by one, whichever protocol
                // was in use.
                await VpnClient.Wpf.Vpns.DisConnect(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\L2TP2.pbk");
                await VpnClient.Wpf.Vpns.DisConnect(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\IKEV2.pbk");
                await VpnClient.Wpf.Vpns.DisConnect(VpnClient.Utilitis.PublicClass.GetCurrentDirectori() + @"\Services\Vpns\PPTP.pbk");
                VpnClient.Utilitis.PublicClass.KillApp("VpnClient");
                VpnClient.Utilitis.PublicClass.KillApp("Dr Welvitro");

                Application.Current.Shutdown(0);
            }
        }
    }
}
