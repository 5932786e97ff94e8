/*
 * Runs the client's startup behind a splash screen, then hands over to the main window or the
 * login window and closes itself. The constructor restores window geometry and theme, reads the
 * proxy and starts Initialize. Initialize tears down leftover tunnels, applies the language,
 * probes the API, fetches the server data into static properties and checks for an update. It then
 * validates the saved login, keeping the splash up for a minimum time before opening the next
 * window. Seen and unseen notifications are tracked against a local data file, and a dialog offers
 * Retry, address change, DNS and Exit whenever the probe or a fetch fails. A static network-change
 * handler resets the connected UI when the tunnel behind it is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using VpnClient.Utilities;
using VpnClient.Utilitis;
using VpnClient.Wpf.CustomUserControls;
using VpnClient.Wpf.Pages;
using VpnClient.ViewModel;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using System.IO;
using VpnClient.CustomUserControls;
using System.Configuration;
using VpnClient.CustomWindows;
using Microsoft.Win32;

namespace VpnClient.Wpf.CustomWindows
{
    /// <summary>
    /// Interaction logic for winSplash.xaml
    /// </summary>
    public partial class winSplash : Window
    {
        /// <summary>
        /// Created only on the online path.
        /// </summary>
        public static List<DispatcherTimer> DispatcherTimers;
        /// <summary>
        /// Replaced by a new empty list on every pass of Initialize, Retry passes included; nothing
        /// in this file adds entries to it.
        /// </summary>
        public static List<string> MediaPlayerListIsDownlading;
        /// <summary>
        /// The start in seconds on the UTC clock, so that neither midnight nor a daylight-saving
        /// change holds the splash. CheckTime waits until the clock passes it by 7.5.
        /// </summary>
        public double startSeconds;

        /// <summary>
        /// Each static value below is filled during a pass of Initialize. Being static, they
        /// outlive this window, which closes itself once the next window is shown, and a later pass
        /// overwrites them.
        /// </summary>
        public static IList<IGrouping<string, List<Server>>> Servers { get; set; }
        /// <summary>
        /// Set only when a saved login passes GetArrayUser with time left; ChangeLang reads its
        /// first entry for the two date resources and does nothing with it while it is null.
        /// </summary>
        public static List<ArrayUser> Users { get; set; }
        public static List<ArrayNotif> Notifs { get; set; }
        /// <summary>
        /// Both lists are created afresh by NotificationChanged. UnSeenPopUpNotifs takes
        /// notifications whose ids the local file had not yet recorded, and UnSeenNotifs takes
        /// those recorded but still marked unseen. On a first run with no file, every notification
        /// goes into both lists.
        /// </summary>
        public static List<NotificationSeen> UnSeenPopUpNotifs { get; set; }
        public static List<NotificationSeen> UnSeenNotifs { get; set; }
        public static List<ArrayAppShare> AppShares { get; set; }
        public static List<BinanceServer> BinanceServers { get; set; }
        /// <summary>
        /// Questions and Profiles hold single objects rather than lists. Profiles is assigned only
        /// on the saved-password path, so it keeps its earlier value, possibly null, when the login
        /// window is opened instead.
        /// </summary>
        public static ArrayQuestion Questions { get; set; }
        public static Profile Profiles { get; set; }
        /// <summary>
        /// Incremented once for each newly recorded notification whose show_popup is not "1".
        /// Nothing in this file resets it, so repeated passes of NotificationChanged keep adding to
        /// it.
        /// </summary>
        public static int NotSeenNotifsCount { get; set; }

        /// <summary>
        /// Set once in the constructor and passed to the connectivity probe and to every
        /// JsonToClass request. A Retry runs Initialize again without reading the proxy again here.
        /// </summary>
        public static MyProxy myProxy = null;
        /// <summary>
        /// Fallback API host. CheckUrl writes it into the saved UrlApi setting when that setting is
        /// null, empty or contains a space.
        /// </summary>
        public static string DefaultAiUrl = "vpnapi.example";
        /// <summary>
        /// Starts true; the only assignment in this file is the false written by CloseApp just
        /// before it closes a window.
        /// </summary>
        public static bool AllAppClose = true;

        /// <summary>
        /// Forces the per-user configuration to be parsed before any setting is read. A malformed
        /// user config file raises ConfigurationErrorsException, whose Filename names that file,
        /// and the file is deleted so later reads of Properties.Settings fall back to default
        /// values instead of throwing. The returned configuration object is not read further; only
        /// the parse and its exception matter.
        /// </summary>
        private void CheckCorruptionSetting()
        {
            try
            {
                // PerUserRoamingAndLocal merges the machine, roaming and local user levels, so a
                // broken file at either user level surfaces here.
                System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            }
            catch (ConfigurationErrorsException ex)
            {
                PublicClass.Log("logVpnWelvitro.txt", "Settings are Corrupt!!");
                System.IO.File.Delete(ex.Filename);
            }
        }
        /// <summary>
        /// Order matters here. The settings check comes before any settings read. Theme and size
        /// are applied before the window first renders. startSeconds marks the start of the minimum
        /// splash time. The proxy is read before Initialize, which passes it to every request.
        /// </summary>
        public winSplash()
        {
            InitializeComponent();

            PublicClass.Log("logVpnWelvitro.txt", " DrWelvitro Is statred ");
            CheckCorruptionSetting();
            SetPreference();
            PublicClass.Log("logVpnWelvitro.txt", " Set Prefrence Done! ");

            // ChangeTheme writes the flag back into Dark and saves settings, so the saved choice
            // is persisted again on every start even though it has not changed.
            if (Properties.Settings.Default.Dark)
            {
                ChangeTheme(true);
            }
            else
            {
                ChangeTheme(false);
            }
            PublicClass.Log("logVpnWelvitro.txt", " DrWelvitro Is statred 2");
            startSeconds = (DateTime.UtcNow - DateTime.MinValue).TotalSeconds;
            PublicClass.Log("logVpnWelvitro.txt", " DrWelvitro Is statred 3");

            // The handler is static and subscribed to a static event. Nothing in this file removes
            // it, so it keeps reacting to address changes after the splash has closed, for the
            // life of the process.
            Loaded += WinSplash_Loaded;
            NetworkChange.NetworkAddressChanged += NetworkChange_NetworkAddressChanged;
            // Called before the proxy read and Initialize. InstalDriverCISCO swallows every
            // exception it meets, so startup continues whether or not the device check or the
            // install succeeds.
            InstalDriverCISCO();
            PublicClass.Log("logVpnWelvitro.txt", " Loaded 1");

            myProxy = Utilities.ProxyMethods.GetProxy();
            PublicClass.Log("logVpnWelvitro.txt", " Loaded2");
            Initialize();

            // The returned task is not awaited, so the constructor returns while this call and
            // Initialize are both still in progress.
            Vpns.CreateVpnAsync("google.com", "", Convert.ToString(ViewModel.ConfigType.Config.PPTP));

        }

        /// <summary>
        /// Acts only when the active local adapter's Description equals the StrCurrentNetwork
        /// resource and StrThreadMustBeClose holds "n". When no active adapter is found, or either
        /// test fails, only the two log lines are written.
        /// </summary>
        private static void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            PublicClass.Log("logVpnWelvitro.txt", " Opening NetworkChange Methoud ");
            // The as-casts give null when a resource is missing or not a string. Null never equals
            // "n", so a missing StrThreadMustBeClose leaves the handler idle.
            string kill = Application.Current.Resources["StrThreadMustBeClose"] as string;
            var adaptor = PublicClass.GetLocalActiveNetworkAdaptor();
            if (adaptor != null)
            {
                var name = Application.Current.Resources["StrCurrentNetwork"] as string;
                if (name == adaptor.Description && kill == "n")
                {
                    // firstTimeConnect works as a one-shot skip: the first matching address change
                    // after it is set is consumed here by clearing it, without resetting the UI;
                    // later changes go on to the protocol check.
                    if (!Vpns.firstTimeConnect)
                    {
                        CheckNetworkForCHnageUI();
                    }
                    else
                    {
                        Vpns.firstTimeConnect = false;
                    }
                }

            }
            PublicClass.Log("logVpnWelvitro.txt", " Closing NetworkChange Methoud ");
        }

        /// <summary>
        /// Chooses the reset by the protocol name held in StrServerProtocol. For the OPENVPN name,
        /// and for the CISCO or OPENCONNECT names, the UI is reset only when ExistAppInProcessor
        /// returns 0 for the matching process, so a tunnel process that is still running keeps the
        /// connected UI. For the four dialer-based names the UI is reset unconditionally. Any other
        /// value, null included, does nothing. The caller does not await this async void method.
        /// </summary>
        private static async void CheckNetworkForCHnageUI()
        {
            var currentProtocol = Application.Current.Resources["StrServerProtocol"] as string;
            if (currentProtocol == Convert.ToString(ViewModel.ConfigType.Config.OPENVPN))
            {
                if (PublicClass.ExistAppInProcessor("openvpn") == 0)
                {
                    Vpns.ChangeUiToUnConnected();
                }
            }
            else if (currentProtocol == Convert.ToString(ViewModel.ConfigType.Config.CISCO) || currentProtocol == Convert.ToString(ViewModel.ConfigType.Config.OPENCONNECT))
            {
                if (PublicClass.ExistAppInProcessor("openconnect") == 0)
                {
                    Vpns.ChangeUiToUnConnected();
                }
            }
            else if (currentProtocol == Convert.ToString(ViewModel.ConfigType.Config.PPTP) || currentProtocol == Convert.ToString(ViewModel.ConfigType.Config.IKEV2) ||
              currentProtocol == Convert.ToString(ViewModel.ConfigType.Config.L2TP) || currentProtocol == Convert.ToString(ViewModel.ConfigType.Config.IPSEC))

            {
                // The UI is reset before the teardown starts; the three phonebook entries are then
                // disconnected one after another, each awaited before the next begins, so an
                // exception in one stops the ones after it.
                Vpns.ChangeUiToUnConnected();
                await Vpns.DisConnect(PublicClass.GetCurrentDirectori() + "\\Services\\Vpns\\L2TP2.pbk");
                await Vpns.DisConnect(PublicClass.GetCurrentDirectori() + "\\Services\\Vpns\\IKEV2.pbk");
                await Vpns.DisConnect(PublicClass.GetCurrentDirectori() + "\\Services\\Vpns\\PPTP.pbk");
            }
        }

        private void WinSplash_Loaded(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Startup sequence, also started again by the Retry button. It is
        /// async void and the constructor does not await it, so the constructor carries on as soon
        /// as the first await here yields. Leftover tunnel processes and the three phonebook
        /// connections are torn down first, so nothing from an earlier run is still up when the
        /// checks begin.
        /// </summary>
        private async void Initialize()
        {
            PublicClass.KillApp("openconnect");
            PublicClass.KillApp("openvpn");
            PublicClass.KillApp("Privoxy");

            await Vpns.DisConnect(PublicClass.GetCurrentDirectori() + "\\Services\\Vpns\\L2TP2.pbk");
            await Vpns.DisConnect(PublicClass.GetCurrentDirectori() + "\\Services\\Vpns\\IKEV2.pbk");
            await Vpns.DisConnect(PublicClass.GetCurrentDirectori() + "\\Services\\Vpns\\PPTP.pbk");


            PublicClass.Log("logVpnWelvitro.txt", " Initilize1");
            // Runs on every pass, Retry included; CreateKeyRegeditInternetExplorer writes only
            // when its value is absent, so later passes leave the existing entry untouched.
            CreateKeyRegeditInternetExplorer();
            PublicClass.Log("logVpnWelvitro.txt", " Initilize2");

            // The language is applied here rather than in the constructor. On a first pass Users
            // is still null, so ChangeLang leaves the expiry and first-login resources unset. It
            // also copies the language-specific server name into ServerName and saves settings.
            if (Properties.Settings.Default.En)
            {
                ChangeLang(true);

            }
            else
            {
                ChangeLang(false);
            }
            PublicClass.Log("logVpnWelvitro.txt", " Initilize3");
            MediaPlayerListIsDownlading = new List<string>();

            PublicClass.Log("logVpnWelvitro.txt", " Check Internet Methoud ");
            Vpns.CheckBuildNumber();

            CheckUrl();

            // Each ChangeTextWating call sets the status text before the await that follows, so
            // the splash names the step in progress. Both languages are passed and the En setting
            // picks one.
            ChangeTextWating("Checking Internet", "در حال چک کردن اتصال به اینترنت");
            // The probe is the only gate for the online path. When it succeeds, the six fetches
            // run one after another, each awaited in turn so they never overlap, and each result
            // is stored as soon as its request completes.
            if (await CheckInternet.CheckConnection("http://" + Properties.Settings.Default.UrlApi + "/login", myProxy))
            {
                PublicClass.Log("logVpnWelvitro.txt", " Check Internet:Good Methoud ");

                ChangeTextWating("Getting Updates", "در حال دریافت آپدیت ها");
                // The update result is held in a local until after the status-code check, so a bad
                // status from any fetch sends the user to the retry dialog before any update is
                // offered.
                var version = await JsonToClass.GetUpdateAsync(Properties.Settings.Default.UrlApi, myProxy);

                ChangeTextWating("Getting Servers", "در حال دریافت سرورها");
                Servers = await JsonToClass.GetServersAsync(Properties.Settings.Default.UrlApi, myProxy);

                ChangeTextWating("Getting Notifications", "در حال دریافت اعلانات");
                Notifs = await JsonToClass.GetNitificationAsync(Properties.Settings.Default.UrlApi, myProxy);

                ChangeTextWating("Getting App Setting", "در حال دریافت تنظیمات برنامه");
                AppShares = await JsonToClass.GetAppSettingAsync(Properties.Settings.Default.UrlApi, myProxy);

                ChangeTextWating("Getting Questions", "در حال دریافت سوالات");
                Questions = await JsonToClass.GetQuestions(Properties.Settings.Default.UrlApi, myProxy);

                ChangeTextWating("Getting Binance Servers", "در حال دریافت سرورهای بایننس");
                BinanceServers = await JsonToClass.GetBinanceServersAsync(Properties.Settings.Default.UrlApi, myProxy);

                // If any fetch above raised BadStatusCodeCounter, the counter is cleared and the
                // retry dialog opens; its Retry button starts the whole sequence over from the
                // process kills. The return stops this pass from going on to the version check
                // and login.
                if (PublicClass.BadStatusCodeCounter > 0)
                {
                    PublicClass.BadStatusCodeCounter = 0;
                    // Retry dialog.
                    DialogHostNoInternet.IsOpen = true;
                    return;
                }

                // When the update fetch returns null, only the version check is skipped; the
                // steps below still run, including login.
                if (version != null)
                {
                    // An update is offered only when the first entry's id, parsed as an integer,
                    // is greater than the saved VersionId. Example: a server id of "42" against a
                    // saved "41" gives 42 > 41, so winUpdate opens; "41" against "41" does not.
                    // Only the changes text for the current language is filled in.
                    if (version[0].array != null && version[0].array.Count > 0 && int.Parse(version[0].array[0].id) > int.Parse(Properties.Settings.Default.VersionId))
                    {
                        var win = new CustomUserControls.winUpdate();
                        win.link = version[0].array[0].link_download_app;
                        win.txtVer.Text = version[0].array[0].version;
                        if (Properties.Settings.Default.En)
                        {
                            win.txtChangesEn.Text = version[0].array[0].changes_en;
                        }
                        else
                        {
                            win.txtChangesPer.Text = version[0].array[0].changes_pr;
                        }
                        // ShowDialog holds this pass until winUpdate is closed; the splash is
                        // closed through CloseApp only after that.
                        win.ShowDialog();
                        CloseApp(this);
                    }
                }
                ChangeTextWating("Getting KillSwitch List", "در حال دریافت لیست کیل سوئیچ");
                // The kill-switch app list is read into the static
                // KillSwitchListUC.killSwitchItems before any next window is created, on both the
                // saved-login path and the login-window path.
                KillSwitchListUC.killSwitchItems = KillSwitchListUC.ReadkillSwitchApps();

                // The pattern is true only when the saved password is a non-null string. With
                // no saved password, the login window opens.
                if ((Properties.Settings.Default["Password"] as string) is string)
                {
                    // SetNameApp and NotificationChanged run before the login requests on both
                    // branches. NotificationChanged creates UnSeenNotifs, which the badge check
                    // after login reads, so it has to stay ahead of that check.
                    SetNameApp();
                    NotificationChanged();
                    ChangeTextWating("authorising", "در حال اعتبار سنجی");
                    // The saved password is kept in protected form in settings. It is unprotected
                    // here only for the profile and login requests, and the plain value stays in a
                    // local.
                    var password = PublicClass.UnprotectPassword(Properties.Settings.Default["Password"] as String);
                    var username = Properties.Settings.Default["Username"] as string;
                    // The profile is fetched with the saved credentials before the login itself is
                    // validated, so Profiles is set even when the login then fails and the login
                    // window opens.
                    Profiles = await JsonToClass.GetProfileAsync(Properties.Settings.Default.UrlApi, myProxy, username, password);

                    // GetArrayUser returns null both for a failed request and for an account with
                    // no days or hours left; either case leads to the login window below.
                    var result = await GetArrayUser(username, password);
                    // Awaited after the login requests and before any window opens, so the splash
                    // stays up for its minimum time even when the requests return quickly.
                    await CheckTime();
                    PublicClass.Log("logVpnWelvitro.txt", "Processing1 Login");
                    if (result != null)
                    {
                        PublicClass.Log("logVpnWelvitro.txt", "Processing2 Login");
                        if (result.Count > 0)
                        {
                            Users = result;
                            var win = new winIndex();
                            PublicClass.Log("logVpnWelvitro.txt", "Processing3 Login");
                            // UnSeenNotifs was filled by NotificationChanged earlier in this pass.
                            // When it has entries, the badge is made visible, shows their count
                            // and the bell animation starts, all before the window is shown.
                            if (UnSeenNotifs.Count > 0)
                            {
                                win.BorderNotof.Visibility = Visibility.Visible;
                                win.TxtNotifCount.Text = UnSeenNotifs.Count.ToString();
                                PublicClass.Log("logVpnWelvitro.txt", "Processing5 Login");
                                PlayAnimNotificationIcon(win);
                            }
                            PublicClass.Log("logVpnWelvitro.txt", "Processing4 Login");
                            // The new window is shown before the splash is closed, so a window is
                            // already open when CloseApp runs.
                            win.Show();
                            CloseApp(this);
                        }
                        else
                        {
                            new winLogin().Show();
                            CloseApp(this);
                        }
                    }
                    else
                    {
                        // A null result opens the login window; the saved credentials are left in
                        // settings untouched.
                        new winLogin().Show();
                        CloseApp(this);
                    }
                }
                else
                {
                    // No saved password: login window.
                    SetNameApp();
                    NotificationChanged();
                    new winLogin().Show();
                    CloseApp(this);
                }
                // The timer list is created only on the online path.
                DispatcherTimers = new List<DispatcherTimer>();
            }
            else
            {
                // Offline path: a new controller's Stop runs, the failure is logged and the retry
                // dialog opens. No data is fetched, so the static properties keep whatever an
                // earlier pass left in them.
                new Shadowsocks.Controller.ShadowsocksController().Stop();
                PublicClass.Log("logVpnWelvitro.txt", " Check Internet:bad Methoud ");
                DialogHostNoInternet.IsOpen = true;
            }

        }

        /// <summary>
        /// window must be a Window: the as-cast turns anything else into null. AllAppClose is cleared
        /// before Close, so it is already false while the window's Closing handlers run.
        /// </summary>
        public static void CloseApp(object window)
        {
            AllAppClose = false;
            (window as Window).Close();
        }
        /// <summary>
        /// Restores the saved window geometry from UserPreferences. A saved size of 0 means nothing
        /// was stored, so the size from the XAML stays. Top and Left are applied only when above 1,
        /// so a saved position of 0, 1 or below is ignored; for example a saved Left of -300 is
        /// dropped and the XAML position stays. Any exception, from Load included, is logged to
        /// LogPropertis.txt, and values already applied before it remain.
        /// </summary>
        private void SetPreference()
        {
            try
            {
                UserPreferences.Load();
                if (UserPreferences._windowHeight != 0)
                {
                    this.Height = UserPreferences._windowHeight;
                }

                if (UserPreferences._windowWidth != 0)
                {
                    this.Width = UserPreferences._windowWidth;
                }

                if (UserPreferences._windowTop > 1)
                {
                    this.Top = UserPreferences._windowTop;
                }

                if (UserPreferences._windowLeft > 1)
                {
                    this.Left = UserPreferences._windowLeft;
                }
            }
            catch (Exception ex)
            {
                PublicClass.Log("LogPropertis.txt", ex.Message);
            }
        }
        /// <summary>
        /// Sets an endless iteration and then the RotateNotification settings as the primary
        /// animation on the bell button of the main window passed in. A failure is only logged, so
        /// the badge stays visible without the animation.
        /// </summary>
        private void PlayAnimNotificationIcon(winIndex winIndex)
        {
            try
            {
                var animation = Application.Current.Resources["RotateNotification"] as XamlFlair.CompoundSettings;
                XamlFlair.Animations.SetIterationBehavior(winIndex.BtnNotfication, XamlFlair.IterationBehavior.Forever);
                XamlFlair.Animations.SetPrimary(winIndex.BtnNotfication, animation);
            }
            catch (Exception ex)
            {
                PublicClass.Log("logVpnWelvitro.txt", ex.Message);
            }
        }

        /// <summary>
        /// Null is tested in its own branch first, since Contains on a null string would throw.
        /// Both branches write DefaultAiUrl and save; a value that is non-empty and has no space is
        /// kept and not saved again. Example: "api host.example" contains a space and is replaced.
        /// </summary>
        private void CheckUrl()
        {
            if (Properties.Settings.Default.UrlApi == null)
            {
                Properties.Settings.Default.UrlApi = DefaultAiUrl;
                Properties.Settings.Default.Save();
            }
            else if (Properties.Settings.Default.UrlApi == "" || Properties.Settings.Default.UrlApi.Contains(" "))
            {
                Properties.Settings.Default.UrlApi = DefaultAiUrl;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Keeps the splash open until at least 7.5 seconds have passed since startSeconds was taken
        /// in the constructor. It polls once a second, so it can return up to about a second late.
        /// Example: start at 100.0 s and login done at 103.2 s; the checks at 103.2, 104.2 … 107.2
        /// fail, and the one at 108.2 (&gt; 107.5) returns. If login already took longer than 7.5
        /// s, the first check returns at once.
        /// </summary>
        private async Task CheckTime()
        {
            while (true)
            {
                if ((DateTime.UtcNow - DateTime.MinValue).TotalSeconds > startSeconds + 7.5)
                    return;
                await Task.Delay(1000);
            }
        }

        /// <summary>
        /// Reads only the first app share's first entry and puts its app_name into the StrZalsaTia
        /// resource. Each level, the list, its Array and the Array's count, is checked in turn, and
        /// any gap leaves the resource at its earlier value.
        /// </summary>
        private void SetNameApp()
        {
            if (AppShares != null)
            {
                if (AppShares[0].Array != null)
                {
                    if (AppShares[0].Array.Count > 0)
                    {
                        Application.Current.Resources["StrZalsaTia"] = AppShares[0].Array[0].app_name;
                    }
                }
            }
        }

        /// <summary>
        /// Logs in with the given credentials and returns the server's list only when its first
        /// user has time left: day parsed above 0, or failing that hour above 0. Example: day "0"
        /// and hour "5" return the list; day "0" and hour "0" return null. A null or empty result,
        /// a null or empty userList, a failed parse and any other exception all give null, and
        /// exceptions are logged.
        /// </summary>
        public async Task<List<ViewModel.ArrayUser>> GetArrayUser(string username, string password)
        {
            try
            {

                var result = await JsonToClass.GetLoginAsync(Properties.Settings.Default.UrlApi, username, password, myProxy);
                if (result != null)
                {
                    if (result.Count > 0)
                    {
                        if (result[0].userList != null)
                        {
                            if (result[0].userList.Count > 0)
                            {
                                if (int.Parse(result[0].userList[0].day) > 0)
                                    return result;
                                else if (int.Parse(result[0].userList[0].hour) > 0)
                                    return result;
                            }
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                PublicClass.Log("logVpnWelvitro.txt", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Writes the UI strings, the flow direction and two icon kinds into
        /// Application.Current.Resources, so elements that use dynamic resource references to these
        /// keys switch language at once. It also copies the language's server name into ServerName
        /// and saves settings. It touches only static and application-wide state, so it needs no
        /// splash instance.
        /// </summary>
        public static void ChangeLang(bool langEn)
        {
            #region Lang En
            if (langEn)
            {
                // FlowEn carries the layout direction for the whole UI: left-to-right here,
                // right-to-left in the other branch.
                Application.Current.Resources["FlowEn"] = FlowDirection.LeftToRight;
                Application.Current.Resources["StrUserName"] = "Username";
                Application.Current.Resources["StrUsername"] = "Username";
                Application.Current.Resources["StrPassword"] = "Password";
                Application.Current.Resources["StrLogin"] = "Login";
                Application.Current.Resources["StrBuyNewAccountStrBuyNewAccount"] = "Buy New Account";
                Application.Current.Resources["StrForgetAccount"] = "Did You Forget Your Account";
                Application.Current.Resources["StrMenuTitle"] = "Menu";
                Application.Current.Resources["StrBasicInfo"] = "Basic Info";
                Application.Current.Resources["StrOthers"] = "Others";
                Application.Current.Resources["StrFirstLoginDate"] = "First Login Date";
                Application.Current.Resources["StrExpireDate"] = "Expire Date";
                Application.Current.Resources["StrRemaingDay"] = "remaining Day";
                Application.Current.Resources["StrWhatsapp"] = "Wahtsapp Support";
                Application.Current.Resources["StrTelegramBlue"] = "Telegram Channel";
                Application.Current.Resources["StrTelegramYellow"] = "Telegram Channel";
                Application.Current.Resources["StrSetting"] = "Setting";
                Application.Current.Resources["StrChangePassword"] = "Change Password";
                Application.Current.Resources["StrLogOut"] = "LogOut";
                Application.Current.Resources["StrUpload"] = "Upload";
                Application.Current.Resources["StrDownload"] = "Download";
                Application.Current.Resources["StrService"] = "Your Service";
                Application.Current.Resources["StrServerCountryUc"] = "Select Server";
                Application.Current.Resources["StrServerConfigUc"] = "Select Protocol";
                Application.Current.Resources["StrStartMessage"] = "Welcome To Zalsatia Vpn App";
                Application.Current.Resources["StrNoInternet"] = "There is a problem connecting. Please select one of the following options";
                Application.Current.Resources["StrWrongInfoLogin"] = "Worng Info Login";
                Application.Current.Resources["StrExpireLogin"] = "Expire User";
                Application.Current.Resources["StrNoneSelectingConfig"] = "You Should Select A Country";
                Application.Current.Resources["StrAnimation"] = "Start";
                Application.Current.Resources["StrWhiteMode"] = "Dark Mode";
                Application.Current.Resources["StrSelectLang"] = "Select Language";
                Application.Current.Resources["StrEnLanguage"] = "English";
                Application.Current.Resources["StrFaLanguage"] = "فارسی";
                Application.Current.Resources["StrHoverMinimize"] = "Minimize";
                Application.Current.Resources["StrHoverExit"] = "Exit";
                Application.Current.Resources["StrHoverNotification"] = "Notifiaction";
                Application.Current.Resources["StrHoverMenu"] = "Menu";
                Application.Current.Resources["StrNotficationTitle"] = "Notifications";
                Application.Current.Resources["StrAnimationOpration"] = "Start";
                Application.Current.Resources["StrRemove"] = "Remove";
                Application.Current.Resources["StrKillSwitch"] = "KillSwitch";
                Application.Current.Resources["StrRecieve"] = "Recieve";
                Application.Current.Resources["StrVersion"] = "Version ";
                Application.Current.Resources["StrChanges"] = "Changes";
                Application.Current.Resources["StrUpdate"] = "Update";
                Application.Current.Resources["StrNext"] = "Later";
                Application.Current.Resources["StrRetry"] = "Retry";
                Application.Current.Resources["StrChangeUrl"] = "Change Api URL";
                Application.Current.Resources["StrAddProxy"] = "Add Proxy";
                Application.Current.Resources["StrWarning"] = "Warning";
                Application.Current.Resources["StrAddProgramKillSwitch"] = "Add App";
                Application.Current.Resources["StrAppShare"] = "App Share";
                Application.Current.Resources["StrUndrestand"] = "I Understand";
                Application.Current.Resources["StrCopied"] = "Link Copied";
                Application.Current.Resources["StrDesMustDisConnectFirst"] = "You Must Disconnct the Connection First ...";
                Application.Current.Resources["StrTitleMustDisConnectFirst"] = "Warning";
                Application.Current.Resources["StrExit"] = "Exit";
                Application.Current.Resources["StrShowApp"] = "ShowApp";
                Application.Current.Resources["StrMinimizeAppDes"] = "App Minimize To System Tray... ";
                Application.Current.Resources["StrConfirm"] = "Confirm";
                Application.Current.Resources["StrExeptionIp"] = "Exception Ip";
                Application.Current.Resources["StrCHangeDomainTip"] = "Do not leave www and / Contact the Administrator to get a new address";
                Application.Current.Resources["StrExceptionIpWarnng"] = "Webpage Must start with WWW";
                Application.Current.Resources["StrFilterDomain"] = "Break Filter Domain";
                Application.Current.Resources["StrImportant"] = "Importance";
                Application.Current.Resources["StrMore"] = "More";
                Application.Current.Resources["StrProxy"] = "Proxy";
                Application.Current.Resources["StrQuestions"] = "Question";
                Application.Current.Resources["StrCurrentLocation"] = "Current Location";
                Application.Current.Resources["StrTerms"] = "Terms";
                Application.Current.Resources["StrCopyRight"] = "CopyRight";
                Application.Current.Resources["StrAddress"] = "Address";
                Application.Current.Resources["StrPort"] = "Port";
                Application.Current.Resources["StrClearCache"] = "Clear Cache";
                Application.Current.Resources["StrExpireWarning"] = "Expire Warning";
                // Environment.NewLine puts the greeting on its own line above the message.
                Application.Current.Resources["StrExpireWarningTip"] = "Dear User" + Environment.NewLine + "Your Account will expire soon.Please contact the seller from whom you created the account to renew it.";
                Application.Current.Resources["StrSnakbarIntallUpdate"] = "Intall Update";
                Application.Current.Resources["StrByPassFilter"] = "ByPass Filter";
                Application.Current.Resources["StrDataUsage"] = "Data Usage";
                Application.Current.Resources["StrDataUsageDesc"] = "Shows the data downloaded and uploaded through the VPN since the last reset. Reset sets both counters to zero.";
                Application.Current.Resources["StrLanguageDesc"] = "Choose the language of the app: English or Persian. The change applies at once and is kept for the next start.";
                Application.Current.Resources["StrDownloadBytes"] = "DownloadBytes";
                Application.Current.Resources["StrUploadBytes"] = "UploadBytes";
                Application.Current.Resources["StrReset"] = "Reset";
                Application.Current.Resources["StrSetDns"] = "Set Dns";
                Application.Current.Resources["StrDns"] = "Your Dns";
                Application.Current.Resources["StrDnsNotif"] = "Dns is Set ! ";
                Application.Current.Resources["StrUnSet"] = "UnSet Dns";
                Application.Current.Resources["StrDnsTitle"] = "Change Dns";
                Application.Current.Resources["StrDefaultProxySystem"] = "Default System";
                Application.Current.Resources["StrChangeAddressSystem"] = "Change Address System";
                Application.Current.Resources["StrEnableProxySystem"] = "Enable Proxy System";
                Application.Current.Resources["StrSaveAdReturn"] = "Save And Return";
                Application.Current.Resources["StrEnableRecursiveProxy"] = "Set Telegram Recursive Proxy";
                Application.Current.Resources["StrSelectYourDns"] = "Select Your Dns";
                Application.Current.Resources["StrSelectBestDNS"] = "Select Best DNS";
                Application.Current.Resources["StrDefaultDNSSystem"] = "Default DNS System (DHCP)";
                Application.Current.Resources["StrOpenUAC"] = "Open UAC";
                Application.Current.Resources["StrInstallOrignalDriverOpenCisco"] = "Install Orignal Driver OpenVpn & Cisco";
                Application.Current.Resources["StrDelAndInstallDriverOpenCisco"] = "Delete And Install Driver OpenVpn & Cisco";
                Application.Current.Resources["StrDriverFix"] = "Driver Fix";
                Application.Current.Resources["StrInstallDriver"] = "Driver Is Installed.";
                Application.Current.Resources["StrChangeUsername"] = "Change Username";
                Application.Current.Resources["StrRecoveryAccount"] = "Forget Account";
                Application.Current.Resources["StrInsertPhone"] = "Insert Phone";
                Application.Current.Resources["StrWarningCodeIsIncorrect"] = "SMS is incorrect";
                Application.Current.Resources["StrWarningDoesNotExits"] = "There is no User wih this Description";
                Application.Current.Resources["StrWarningPhone"] = "Phone Should Start With 09 And 11 Length";
                Application.Current.Resources["StrConfirmatonPassword"] = "Insert Confirmation Password";
                Application.Current.Resources["StrInsertPassword"] = "Insert Password";
                Application.Current.Resources["StrInsertUserName"] = "Insert Username";
                Application.Current.Resources["StrInsertSMS"] = "Isert SMS";
                Application.Current.Resources["StrSMS"] = "SMS";
                Application.Current.Resources["StrPhone"] = "Phone";
                Application.Current.Resources["StrWarningSuccesfullRecoveryAccount"] = "Recovrey Account is succesful";
                Application.Current.Resources["StrWarningSuccesfullChangePass"] = "Change Password is succesful";
                Application.Current.Resources["StrWarningSuccesfullChangeUser"] = "Change Username is succesful";
                Application.Current.Resources["StrHintSamePass"] = "Password And Confirm Password Must be Same";
                Application.Current.Resources["StrCantAccessApi"] = "App Cant Acces API";
                Application.Current.Resources["StrWaitingSplash"] = "Please Wait";
                Application.Current.Resources["StrProfile"] = "Profile";
                Application.Current.Resources["StrEditProfile"] = "Edit Profile";
                Application.Current.Resources["StrChat"] = "Online Support";
                Application.Current.Resources["StrInstallerEadge"] = "Install Edge webview2";
                Application.Current.Resources["StrResultRecovery"] = "Recovery Result";
                Application.Current.Resources["StrNameAccount"] = "Account Name";
                Application.Current.Resources["StrIsOldWindows"] = "Old Windows";
                Application.Current.Resources["StrQuestionMark"] = "?";
                Application.Current.Resources["StrInsertInfo"] = "Insert Your Info";
                Application.Current.Resources["StrUserNameNew"] = "New Username";
                Application.Current.Resources["StrPasswordNew"] = "New Password";
                Application.Current.Resources["StrConfirmationPasswordNew2"] = "Confirmation New Password";
                Application.Current.Resources["StrFamily"] = "First and LastName";
                Application.Current.Resources["StrOldWindowsDesc"] = "If I am using old Windows and the online support and news do not work for us, we must enable this option.\r\nNote: In new Windows, instead of enabling this option, we must install the edge webview2 program from the driver repair section";
                Application.Current.Resources["StrDriverFixDesc"] = "\r\nIf we hit a protocol like open vpn and it turns red immediately after startup and does not connect, there is a driver problem.\r\n We need to install the desired installation file from the driver repair section.";
                Application.Current.Resources["StrDnsDesc"] = "Sometimes it happens to all of us that we turn on vpn but it does not run a site like YouTube.Just enter this section and use the default dns or dns that we got from our ISP to fix the problem.";
                Application.Current.Resources["StrByPassDesc"] = "The application may be filtered by Filter, which has not happened to us over the years.\r\nBy entering this section, we have two pasts\r\nDoom change: If the program is filtered, the domain administrator announces a replacement. By entering it in this section, we can easily bypass the filtering until we introduce a new version without filtering. We can use all the features of the application.\r\n Enabling the proxy: Like Telegram, we can set up the socks5 proxy and bypass the application from filtering mode.";
                Application.Current.Resources["StrExeptionDesc"] = "In order to be able to run internal sites such as banks, we have to turn off their vpn.\r\n By entering this section and adding the desired site, for example, www.irancell.ir to the list when the vpn is on, we can enter the desired site without any problems.";
                Application.Current.Resources["StrKillSwitchDesc"] = " we use application or sites that should not recognize our original ip, by activating the key switch when the vpn connection is disconnected, the system will be closed for the application we want and the original ip will not be recognized by that program.\r\n Just enter this section, turn on the key switch and, for example, add Google Chrome to the list.";
                Application.Current.Resources["StrMyJobs"] = "My Jobs";
                Application.Current.Resources["StrLogs"] = "Logs";
                Application.Current.Resources["StrPayment"] = "Payment";
                Application.Current.Resources["StrPrice"] = "Price";
                Application.Current.Resources["StrFactorName"] = "Factor Name";
                Application.Current.Resources["StrCreateDate"] = "Create Date";
                Application.Current.Resources["StrSuccessRecoveryUpdate"] = "Your account has been successfully updated";
                Application.Current.Resources["StrFailedRecoveryUpdate"] = "The desire account has not been updated";
                Application.Current.Resources["StrVpnFailedAutentication"] = "Login Failed. Please try again in a few minutes";
                Application.Current.Resources["StrDriverMissing"] = "Driver Is Missing\n\t Please Go to DriverFix's  window and Click On \"Install Orignal Driver OpenVpn & Cisco\" ";
                Application.Current.Resources["StrDescOnlineChat"] = "Before using the online support section of the driver repair section, be sure to install the edge webview2 file.";
                Application.Current.Resources["StrVpnFailedCantDownloadOVPN"] = "Cant Download Config File, Please Try Agian";
                // The icon kinds differ by language as well: Settings and ArrowBackBold here,
                // SettingsOutline and ArrowBack in the other branch.
                Application.Current.Resources["PackIconSetting"] = MaterialDesignThemes.Wpf.PackIconKind.Settings;
                Application.Current.Resources["PackIconBack"] = MaterialDesignThemes.Wpf.PackIconKind.ArrowBackBold;
                // The date resources are set only once Users holds a login result. This branch
                // reads expdate and flogin_date from the first entry of the first user's userList;
                // the other branch reads iran_expdate and iran_flogin_date from the first user
                // itself.
                if (Users != null)
                {
                    Application.Current.Resources["StrExpireDateAns"] = Users[0].userList[0].expdate;
                    Application.Current.Resources["StrFirstLoginAns"] = Users[0].userList[0].flogin_date;
                }

                // StrServerCountry and the saved ServerName both take the English server name, so
                // switching language also switches the displayed server name, and Save persists it
                // at once.
                Application.Current.Resources["StrServerCountry"] = Properties.Settings.Default.ServerNameEn;
                Properties.Settings.Default.ServerName = Properties.Settings.Default.ServerNameEn;
                Properties.Settings.Default.Save();
            }
            #endregion
            #region Lang Fa
            else
            {
                // Sets the UI keys for the other language, with right-to-left flow. Any key that
                // this branch does not set keeps the value it had before.
                Application.Current.Resources["FlowEn"] = FlowDirection.RightToLeft;
                Application.Current.Resources["StrUserName"] = "نام کاربری";
                Application.Current.Resources["StrUsername"] = "نام کاربری";
                Application.Current.Resources["StrPassword"] = "کلمه عبور";
                Application.Current.Resources["StrIsOldWindows"] = "ویندوز قدیمی";
                Application.Current.Resources["StrLogin"] = "وارد شدن";
                Application.Current.Resources["StrBuyNewAccountStrBuyNewAccount"] = "خرید اکانت جدید ";
                Application.Current.Resources["StrForgetAccount"] = "کلمه عبور خود را فراموش کرده اید؟";
                Application.Current.Resources["StrMenuTitle"] = "منو";
                Application.Current.Resources["StrBasicInfo"] = "اطلاعات پایه";
                Application.Current.Resources["StrOthers"] = "دیگر";
                Application.Current.Resources["StrFirstLoginDate"] = "تاریخ اولین اتصال";
                Application.Current.Resources["StrExpireDate"] = "تاریخ انقضا";
                Application.Current.Resources["StrRemaingDay"] = "روز مانده";
                Application.Current.Resources["StrWhatsapp"] = "پشتیبانی";
                Application.Current.Resources["StrTelegramBlue"] = "کانال تلگرام";
                Application.Current.Resources["StrTelegramYellow"] = "کانال تلگرام";
                Application.Current.Resources["StrSetting"] = "تنظیمات";
                Application.Current.Resources["StrChangePassword"] = "تغییر پسورد";
                Application.Current.Resources["StrLogOut"] = "خروج";
                Application.Current.Resources["StrUpload"] = "آپلود";
                Application.Current.Resources["StrDownload"] = "دانلود";
                Application.Current.Resources["StrService"] = "سرویس شما";
                Application.Current.Resources["StrServerCountryUc"] = "انتخاب سرور";
                Application.Current.Resources["StrServerConfigUc"] = "انتخاب پروتکل";
                Application.Current.Resources["StrStartMessage"] = "به برنامه وی پی ان خوش امدید ";
                Application.Current.Resources["StrNoInternet"] = "مشکلی در اتصال است لطفا یکی از گزینه های زیر را انتخاب کنید";
                Application.Current.Resources["StrWrongInfoLogin"] = "اطلاعات ورودی اشتباه است";
                Application.Current.Resources["StrExpireLogin"] = "کاربر منقضی شده";
                Application.Current.Resources["StrNoneSelectingConfig"] = "حتما باید یه کشور انتخاب کنید ... ";
                Application.Current.Resources["StrAnimation"] = "شروع";
                Application.Current.Resources["StrWhiteMode"] = "حالت تاریک";
                Application.Current.Resources["StrSelectLang"] = "انتخاب زبان";
                Application.Current.Resources["StrEnLanguage"] = "English";
                Application.Current.Resources["StrFaLanguage"] = "فارسی";
                Application.Current.Resources["StrHoverMinimize"] = "کمینه کردن";
                Application.Current.Resources["StrHoverExit"] = "خروج";
                Application.Current.Resources["StrHoverNotification"] = "اعلانات";
                Application.Current.Resources["StrHoverMenu"] = "منو";
                Application.Current.Resources["StrNotficationTitle"] = "اعلانات";
                Application.Current.Resources["StrAnimationOpration"] = "شروع";
                Application.Current.Resources["StrRemove"] = "حذف";
                Application.Current.Resources["StrKillSwitch"] = "کیل سوئیچ";
                Application.Current.Resources["StrRecieve"] = "دریافت";
                Application.Current.Resources["StrVersion"] = "نسخه ";
                Application.Current.Resources["StrChanges"] = "تغییرات";
                Application.Current.Resources["StrUpdate"] = "بروزرسانی";
                Application.Current.Resources["StrNext"] = "بعدا";
                Application.Current.Resources["StrAddProgramKillSwitch"] = "اضافه";
                Application.Current.Resources["StrAppShare"] = "اشتراک گذاری برنامه";
                Application.Current.Resources["StrUndrestand"] = "متوجه شدم";
                Application.Current.Resources["StrCopied"] = "لینک برنامه کپی شد";
                Application.Current.Resources["StrDesMustDisConnectFirst"] = "ابتدا باید کانکشن وی پی ان را قطع کنید";
                Application.Current.Resources["StrTitleMustDisConnectFirst"] = "اخطار";
                Application.Current.Resources["StrExit"] = "خروج";
                Application.Current.Resources["StrRetry"] = "تلاش دوباره";
                Application.Current.Resources["StrChangeUrl"] = "تغییر آدرس دامنه";
                Application.Current.Resources["StrAddProxy"] = "اضافه کردن پروکسی";
                Application.Current.Resources["StrWarning"] = "اخطار";
                Application.Current.Resources["StrShowApp"] = "نمایش برنامه";
                Application.Current.Resources["StrMinimizeAppDes"] = "برنامه کمینه شده ";
                Application.Current.Resources["StrConfirm"] = "تایید";
                Application.Current.Resources["StrExeptionIp"] = "استثنا کردن دامنه";
                Application.Current.Resources["StrCHangeDomainTip"] = "از گذاشتن www و / خودداری فرمایید\r\nبرای گرفتن آدرس جدید با Administrator ارتباط برقرار فرمایید";
                Application.Current.Resources["StrExceptionIpWarnng"] = "دامنه حتما باید با www آغاز شود";
                Application.Current.Resources["StrFilterDomain"] = "شکستن فیلتر دامنه";
                Application.Current.Resources["StrImportant"] = "مهم";
                Application.Current.Resources["StrProxy"] = "پراکسی";
                Application.Current.Resources["StrMore"] = "بیشتر";
                Application.Current.Resources["StrQuestions"] = "سوالات عمومی";
                Application.Current.Resources["StrCurrentLocation"] = "کشور کنونی";
                Application.Current.Resources["StrTerms"] = "قوانین و مقررات";
                Application.Current.Resources["StrCopyRight"] = "کپی رایت";
                Application.Current.Resources["StrAddress"] = "آدرس";
                Application.Current.Resources["StrPort"] = "پورت";
                Application.Current.Resources["StrClearCache"] = "حذف حافظه پنهان";
                Application.Current.Resources["StrExpireWarning"] = "هشدار تمدید حساب";
                Application.Current.Resources["StrExpireWarningTip"] = "کاربر User" + Environment.NewLine + "اعتبار اکانت شما به زودی به اتمام می رسد. لطفا جهت تمدید آن به فروشنده ای که از آن اکانت را تهیه کرده اید مراجعه فرمایید.";
                Application.Current.Resources["StrSnakbarIntallUpdate"] = "نصب اپدیت";
                Application.Current.Resources["StrByPassFilter"] = "دور زدن فیلتر";
                Application.Current.Resources["StrDataUsage"] = "مصرف داده";
                Application.Current.Resources["StrDataUsageDesc"] = "میزان دانلود و آپلود از طریق vpn از آخرین بازنشانی را نشان می دهد. بازنشانی هر دو را صفر می کند.";
                Application.Current.Resources["StrLanguageDesc"] = "زبان برنامه را انتخاب کنید: انگلیسی یا فارسی. تغییر بلافاصله اعمال و برای اجرای بعدی ذخیره می شود.";
                Application.Current.Resources["StrDownloadBytes"] = "میزان دانلود";
                Application.Current.Resources["StrUploadBytes"] = "میزان آپلود";
                Application.Current.Resources["StrReset"] = "بازنشانی";
                Application.Current.Resources["StrSetDns"] = "اعمال DNS";
                Application.Current.Resources["StrDns"] = "دلخواه";
                Application.Current.Resources["StrDnsNotif"] = "Dns اعمال شد!";
                Application.Current.Resources["StrUnSet"] = "حذف DNS";
                Application.Current.Resources["StrDnsTitle"] = "DNS";
                Application.Current.Resources["StrDefaultProxySystem"] = " پیش فرض";
                Application.Current.Resources["StrChangeAddressSystem"] = "تغییر دامنه ";
                Application.Current.Resources["StrEnableProxySystem"] = "فعال کردن پروکسی";
                Application.Current.Resources["StrSaveAdReturn"] = "ذخیره و بازگشت ";
                Application.Current.Resources["StrEnableRecursiveProxy"] = "اعمال پروکسی بازگشتی";
                Application.Current.Resources["StrSelectYourDns"] = "Dns دلخواه";
                Application.Current.Resources["StrSelectBestDNS"] = "لیست سریعترین Dns ها";
                Application.Current.Resources["StrDefaultDNSSystem"] = "Dns پیش فرض سیستم";
                Application.Current.Resources["StrOpenUAC"] = "باز کردن UAC";
                Application.Current.Resources["StrInstallOrignalDriverOpenCisco"] = "نصب درایور اصلی OpenVpn & Cisco";
                Application.Current.Resources["StrDelAndInstallDriverOpenCisco"] = "نصب و حذف درایور OpenVpn & Cisco";
                Application.Current.Resources["StrDriverFix"] = "تعمیر درایور";
                Application.Current.Resources["StrInstallDriver"] = "درایور نصب شد";
                Application.Current.Resources["StrChangeUsername"] = "تغییر نام کاربری";
                Application.Current.Resources["StrRecoveryAccount"] = "فراموشی اکانت";
                Application.Current.Resources["StrInsertPhone"] = "تلفن خود را وارد کنید";
                Application.Current.Resources["StrWarningCodeIsIncorrect"] = "پیامک وارده اشتباه است";
                Application.Current.Resources["StrWarningDoesNotExits"] = "کاربر مورد نظر با چنین مشخصاتی وجود ندارد";
                Application.Current.Resources["StrWarningPhone"] = "شماره همراه باید 11 رقم و با پیش شماره09  شروع شود";
                Application.Current.Resources["StrConfirmatonPassword"] = "تایید پسورد را وارد کنید";
                Application.Current.Resources["StrInsertPassword"] = "پسورد خود را وارد کنید";
                Application.Current.Resources["StrInsertUserName"] = "نام کاربری خود  وارد کنید";
                Application.Current.Resources["StrInsertSMS"] = "پیامک ارسال شده را وارد کنید";
                Application.Current.Resources["StrSMS"] = "کد تایید";
                Application.Current.Resources["StrPhone"] = "شماره همراه";
                Application.Current.Resources["StrWarningSuccesfullRecoveryAccount"] = "بازیابی اکانت با موفقیت انجام شد";
                Application.Current.Resources["StrWarningSuccesfullChangePass"] = "تغییر پسورد با موفقیت انجام شد";
                Application.Current.Resources["StrWarningSuccesfullChangeUser"] = "تغییر نام کاربری با موفقیت انجام شد";
                Application.Current.Resources["StrHintSamePass"] = "پسورد و تایید پسورد باید یکسان باشند";
                Application.Current.Resources["StrCantAccessApi"] = "عدم دسترسی به API";
                Application.Current.Resources["StrWaitingSplash"] = "لطفا صبرکنید";
                Application.Current.Resources["StrProfile"] = "پروفایل";
                Application.Current.Resources["StrEditProfile"] = "ویرایش پروفایل";
                Application.Current.Resources["StrChat"] = "پشتیبانی آنلاین";
                Application.Current.Resources["StrInstallerEadge"] = "نصب Edge webview2";
                Application.Current.Resources["StrResultRecovery"] = "نتیجه ریکاوری";
                Application.Current.Resources["StrNameAccount"] = "نام اکانت";
                Application.Current.Resources["StrQuestionMark"] = "؟";
                Application.Current.Resources["StrInsertInfo"] = "اطلاعات خواسته شده را وارد نمایید";
                Application.Current.Resources["StrUserNameNew"] = "نام کاربری جدید";
                Application.Current.Resources["StrPasswordNew"] = "کلمه عبور جدید";
                Application.Current.Resources["StrConfirmationPasswordNew2"] = "تایید کلمه عبور جدید";
                Application.Current.Resources["StrFamily"] = "نام و نام خانوادگی";
                Application.Current.Resources["StrOldWindowsDesc"] = "اگر از ویندوز 7 قدیمی استفاده می کنید برای نمایش بهتر دکمه ویندوز قدیمی را روشن کنید";
                // These five keys were already assigned a few statements earlier in this branch;
                // the assignments here run later, so their values are the ones that remain.
                Application.Current.Resources["StrInsertInfo"] = "وارد کردن اطلاعات";
                Application.Current.Resources["StrUserNameNew"] = "نام کاربری جدید";
                Application.Current.Resources["StrPasswordNew"] = "پسورد جدید";
                Application.Current.Resources["StrConfirmationPasswordNew2"] = "تایید پسورد";
                Application.Current.Resources["StrFamily"] = "نام و نام خانوادگی";
                Application.Current.Resources["StrOldWindowsDesc"] = "اگر از ویندوز قدیمی استفاده می کینم و بخش پشتیبانی آنلاین و اخبارها برای ما اجرا نمی شوند باید این گذینه را فعال کنیم.\r\nنکته:در ویندوز های جدید بجای فعال کردن این گزینه باید برنامه edge webview2 را از بخش تعمیر درایور نصب کنیم";
                Application.Current.Resources["StrDriverFixDesc"] = "اگر پروتکلی مثل open vpn را زدیم و بعد از استارت سریعا قرمز شد و وصل نشد مشکل درایور دارد.\r\nباید از بخش تعمیر درایور،فایل نصبی مورد نظر را نصب کنیم.";
                Application.Current.Resources["StrDnsDesc"] = "گاهی برای همه ما پیش می آید که vpn را روشن می کنیم اما سایتی مثل یوتیوب باز نمی شود.\r\nکافی است وارد این بخش شویم و از dns پیش فرض یا dns که از ISP خود گرفته ایم استفاده کنیم تا مشکل برطرف شود.";
                Application.Current.Resources["StrByPassDesc"] = "ممکن است اپ توسط فیلترنیک فیلتر شود که این اتفاق تابحال طی این سال ها برای ما پیش نیامده است.\r\nبا وارد شدن به این بخش دو گزینه داریم\r\n⭕\uFE0Fتغییر دامنه:در صورت فیلتر شدن برنامه ادمین دامنه جایگزینی را اعلام می نماید با وارد کردن آن در این بخش فیلترینگ را به راحتی دور می زنیم تا زمان معرفی نسخه جدید بدون فیلتر می توانیم از تمامیه امکانات برنامه استفاده کنیم.\r\n⭕\uFE0Fفعال کردن پروکسی:مانند تلگرام می توانیم پروکسی ساکس۵ را تنظیم نماییم و برنامه را از حالت فیلترینگ دور بزنیم.";
                Application.Current.Resources["StrExeptionDesc"] = "برای اینکه بتوانیم سایت های داخلی مانند بانک ها را اجرا کنیم مجبور هستیم که vpn خود را خاموش کنند.\r\nبا وارد شدن به این بخش و اضافه کردن سایت مورد نظر مثلا www.irancell.ir به لیست در زمان روشن بودن vpn هم بدون مشکل می توانیم وارد سایت مورد نظر شویم.";
                Application.Current.Resources["StrKillSwitchDesc"] = "اگر از برنامه ها یا سایت هایی استفاده می کنیم که نباید ip اصلی ما را شناسایی کنند با فعال کردن کیل سوییچ در زمان قطع شدن اتصال vpn نت سیستم برای برنامه مورد نظر ما بسته می شود و ip اصلی توسط آن برنامه شناسایی نمی شود.\r\nکافی است وارد این بخش شویم،کیل سوییچ را روشن کنیم و مثلا گوگل کروم را به لیست اضافه نماییم.";
                Application.Current.Resources["StrMyJobs"] = "کار های من";
                Application.Current.Resources["StrLogs"] = "لاگ ها";
                Application.Current.Resources["StrPayment"] = "نوع پرداخت";
                Application.Current.Resources["StrPrice"] = "قیمت";
                Application.Current.Resources["StrFactorName"] = "نام فاکتور";
                Application.Current.Resources["StrCreateDate"] = "تاریخ ساخت";
                Application.Current.Resources["StrSuccessRecoveryUpdate"] = "اکانت شما با موفقیت اپدیت شد";
                Application.Current.Resources["StrFailedRecoveryUpdate"] = "اکانت شما اپدیت نشد";
                Application.Current.Resources["StrVpnFailedAutentication"] = "اعتبار سنجی حساب ناموفق بود لطفا چند ثانیه دیگر امتحان کنید";
                Application.Current.Resources["StrDescOnlineChat"] = "قبل از استفاده از بخش پشتیبانی آنلاین از بخش تعمیر درایور فایل edge webview2 را حتما نصب نمایید.";
                Application.Current.Resources["StrDriverMissing"] = "درایور فیلتر شکن نصب نیست\n\t برای نصب به صفحه تعمیر درایور رفته  بر روی\"نصب درایور اصلی OpenVpn & Cisco\" کلیک کنید";
                Application.Current.Resources["StrVpnFailedCantDownloadOVPN"] = "خطا در دانلود فایل کانفیگ سرور، لطفا دوباره تلاش کنید";
                Application.Current.Resources["PackIconSetting"] = MaterialDesignThemes.Wpf.PackIconKind.SettingsOutline;
                Application.Current.Resources["PackIconBack"] = MaterialDesignThemes.Wpf.PackIconKind.ArrowBack;
                if (Users != null)
                {
                    Application.Current.Resources["StrExpireDateAns"] = Users[0].iran_expdate;
                    Application.Current.Resources["StrFirstLoginAns"] = Users[0].iran_flogin_date;
                }

                // Same as the English branch, but with ServerNameFa copied into both the resource
                // and the saved ServerName.
                Application.Current.Resources["StrServerCountry"] = Properties.Settings.Default.ServerNameFa;

                Properties.Settings.Default.ServerName = Properties.Settings.Default.ServerNameFa;
                Properties.Settings.Default.Save();
            }
            #endregion
        }


        /// <summary>
        /// Switches every theme-dependent resource and stores the chosen mode in the Dark setting.
        /// When the saved ServerType is a smart config, the country icon, the protocol icon and the
        /// saved config icon all change; when only ServerName is smart, just the country icon
        /// changes. The shared icons, brushes, background and opacity are then replaced and
        /// settings are saved. Any exception is logged to LogPropertis.txt, and the resources set
        /// before it stay switched.
        /// </summary>
        public static void ChangeTheme(bool DarkMode)
        {
            try
            {
                #region Light Mode
                if (DarkMode == false)
                {
                    Properties.Settings.Default.Dark = false;
                    // ServerType is tested before ServerName, so a smart ServerType takes the
                    // first branch whatever ServerName holds. Each test accepts either of the two
                    // Config member names compared here.
                    if (Properties.Settings.Default.ServerType == Convert.ToString(ViewModel.ConfigType.Config.SMART) || Properties.Settings.Default.ServerType == Convert.ToString(ViewModel.ConfigType.Config.هوشمند))
                    {
                        var img = new System.Windows.Media.Imaging.BitmapImage(new Uri(PublicClass.GetCurrentDirectori() + "\\SmartLocationWhite.png"));
                        // The setting keeps the same path the image was just loaded from, so the
                        // saved value and the resource point at one file.
                        Properties.Settings.Default.ServerCountryIcon = PublicClass.GetCurrentDirectori() + "\\SmartLocationWhite.png";
                        Application.Current.Resources["IconServerCountry"] = img;

                        // FindResource throws when the key is missing; that lands in the catch
                        // below and skips the rest of the theme switch, including the final Save.
                        Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconSmartConfigWhite") as ImageSource;
                        var smartImg = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Config/SmartConfigWhite.png", UriKind.Absolute));
                        // PublicClass.Save receives the embedded image and two paths under the
                        // working directory, and its return value becomes the saved ServerIcon.
                        Properties.Settings.Default.ServerIcon = PublicClass.Save(smartImg, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                        Properties.Settings.Default.Save();
                    }
                    else if (Properties.Settings.Default.ServerName == Convert.ToString(ViewModel.ConfigType.Config.SMART) || Properties.Settings.Default.ServerName == Convert.ToString(ViewModel.ConfigType.Config.هوشمند))
                    {
                        var img = new System.Windows.Media.Imaging.BitmapImage(new Uri(PublicClass.GetCurrentDirectori() + "\\SmartLocationWhite.png"));
                        Properties.Settings.Default.ServerCountryIcon = PublicClass.GetCurrentDirectori() + "\\SmartLocationWhite.png";
                        Application.Current.Resources["IconServerCountry"] = img;

                        Properties.Settings.Default.Save();
                    }

                    // The server index control gets a 1-unit border in light mode and 0.5 in dark
                    // mode.
                    Application.Current.Resources["ThiknessForServerIndexUc"] = new Thickness(1);
                    // The light theme takes its world background from the Dark folder and draws it
                    // at 0.15 opacity; the dark theme takes it from the White folder at 0.05.
                    Application.Current.Resources["IconBackground"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Dark/world_back_dark.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["DoubleBackgroundOpacity"] = 0.15;

                    // The remaining icons come from the White folder in this branch and the Dark
                    // folder in the other. Each pack URI is built from the executing assembly's
                    // name, so it resolves to a resource embedded in this assembly.
                    Application.Current.Resources["IconUser"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/White/003-user.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconPassword"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/White/011-password.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconMenu"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/White/004-menu.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconNotification"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/White/005-alarm.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconUpload"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/White/UploadWhite.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconDownload"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/White/DownloadWhite.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconLogo"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/logoWhite.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconSplashAnim"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/Anim/WhiteAnim.gif", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconProfile"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/White/WhiteProfile.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconBackgroundRecovery"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/White/help.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconBackgroundKillSwitchItem"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/White/easy-installation.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconBackgroundKillSwitch"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/White/settings.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconBackgroundRecoveryResult"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/White/recovery.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconBackgroundLogs"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/White/credit-card-payment.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconPhone"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/White/phone-call.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconSMS"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/White/sms.png", UriKind.RelativeOrAbsolute));
                    // Light backgrounds: PrimaryColor1 and PrimaryColor2 share one color and
                    // PrimaryColor3 is darker; both foreground brushes share one dark color.
                    Application.Current.Resources["PrimaryColor1"] = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#f1f1f1")));
                    Application.Current.Resources["PrimaryColor2"] = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#f1f1f1")));
                    Application.Current.Resources["PrimaryColor3"] = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#c9c9c9")));
                    Application.Current.Resources["PrimaryColorForeground1"] = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#2a2a2a")));
                    Application.Current.Resources["PrimaryColorForeground2"] = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#2a2a2a")));

                    // MaterialDesignBody is overwritten too, so the library's default text brush
                    // follows the theme.
                    Application.Current.Resources["MaterialDesignBody"] = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#2a2a2a")));

                }
                #endregion
                #region Dark Mode
                else
                {
                    Properties.Settings.Default.Dark = true;
                    PublicClass.Log("logVpnWelvitro.txt", " ThemeDark1");
                    if (Properties.Settings.Default.ServerType == Convert.ToString(ViewModel.ConfigType.Config.SMART) || Properties.Settings.Default.ServerType == Convert.ToString(ViewModel.ConfigType.Config.هوشمند))
                    {
                        var img = new System.Windows.Media.Imaging.BitmapImage(new Uri(PublicClass.GetCurrentDirectori() + "\\SmartLocationDark.png"));
                        Properties.Settings.Default.ServerCountryIcon = PublicClass.GetCurrentDirectori() + "\\SmartLocationDark.png";
                        Application.Current.Resources["IconServerCountry"] = img;

                        PublicClass.Log("logVpnWelvitro.txt", " ThemeDark5");
                        Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconSmartConfigDark") as ImageSource;
                        var smartImg = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Config/SmartConfigDark.png", UriKind.Absolute));
                        Properties.Settings.Default.ServerIcon = PublicClass.Save(smartImg, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                        Properties.Settings.Default.Save();
                        PublicClass.Log("logVpnWelvitro.txt", " ThemeDark6");
                    }
                    else if (Properties.Settings.Default.ServerName == Convert.ToString(ViewModel.ConfigType.Config.SMART) || Properties.Settings.Default.ServerName == Convert.ToString(ViewModel.ConfigType.Config.هوشمند))
                    {
                        var img = new System.Windows.Media.Imaging.BitmapImage(new Uri(PublicClass.GetCurrentDirectori() + "\\SmartLocationDark.png"));
                        Properties.Settings.Default.ServerCountryIcon = PublicClass.GetCurrentDirectori() + "\\SmartLocationDark.png";
                        Application.Current.Resources["IconServerCountry"] = img;
                        Properties.Settings.Default.Save();
                        PublicClass.Log("logVpnWelvitro.txt", " ThemeDark7");
                    }
                    PublicClass.Log("logVpnWelvitro.txt", " ThemeDark2");
                    // Thinner border and lower background opacity than the light branch, matching
                    // the values noted there.
                    Application.Current.Resources["ThiknessForServerIndexUc"] = new Thickness(0.5);
                    Application.Current.Resources["IconBackground"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/White/world_back_white.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["DoubleBackgroundOpacity"] = 0.05;

                    Application.Current.Resources["IconUser"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Dark/003-user.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconPassword"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Dark/011-password.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconMenu"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Dark/004-menu.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconNotification"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Dark/005-alarm.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconUpload"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Dark/UploadDark.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconDownload"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Dark/DownloadDark.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconLogo"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/LogoDark.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconSplashAnim"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/Anim/DarkAnim.gif", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconProfile"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Dark/DarkProfile.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconBackgroundRecovery"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Dark/help.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconBackgroundKillSwitchItem"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Dark/easy-installation.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconBackgroundKillSwitch"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Dark/settings.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconBackgroundRecoveryResult"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Dark/recovery.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconBackgroundLogs"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Dark/credit-card-payment.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconPhone"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Dark/phone-call.png", UriKind.RelativeOrAbsolute));
                    Application.Current.Resources["IconSMS"] = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Dark/sms.png", UriKind.RelativeOrAbsolute));
                    PublicClass.Log("logVpnWelvitro.txt", " ThemeDark3");

                    // Dark backgrounds: PrimaryColor2 and PrimaryColor3 share a color that differs
                    // from PrimaryColor1; the second foreground and MaterialDesignBody share the
                    // dimmer color.
                    Application.Current.Resources["PrimaryColor1"] = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#0c1221")));
                    Application.Current.Resources["PrimaryColor2"] = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#171a2b")));
                    Application.Current.Resources["PrimaryColor3"] = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#171a2b")));
                    Application.Current.Resources["PrimaryColorForeground1"] = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#dfdfdf")));
                    Application.Current.Resources["PrimaryColorForeground2"] = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#a1a1a1")));
                    Application.Current.Resources["MaterialDesignBody"] = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#a1a1a1")));

                }
                #endregion
                // One Save after both branches persists Dark and any icon paths set above; the
                // smart branches also save on their own before reaching it.
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                PublicClass.Log("LogPropertis.txt", ex.Message);
            }

        }

        /// <summary>
        /// One-time install guarded by the InstallDrivreKerio setting. After
        /// Kerio.InstallDriverKerio returns, the flag is set and saved, so later calls skip the
        /// install. If the install throws, the flag stays false and the next call tries again.
        /// </summary>
        private void InstalDriverKerio()
        {
            if (Properties.Settings.Default.InstallDrivreKerio == false)
            {
                Kerio.InstallDriverKerio();
                Properties.Settings.Default.InstallDrivreKerio = true;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Lists the present devices of all classes, takes the class whose Description is "Network
        /// adapters", and calls Cisco.InstallDriverCisco only when no device in that class carries
        /// the adapter name in the literal below. When the class is not found, nothing is
        /// installed. Every exception, from the device query or from the install, is caught and
        /// dropped without a log, so nothing here can stop the constructor.
        /// </summary>
        private void InstalDriverCISCO()
        {
            try
            {
                PublicClass.Log("logVpnWelvitro.txt", "DriverCisco1");
                IReadOnlyList<DeviceClass> devices = DeviceClass.Load(DeviceFiter.Present | DeviceFiter.AllClasses);

                var Network = devices.FirstOrDefault(f => f.Description == "Network adapters");
                PublicClass.Log("logVpnWelvitro.txt", "DriverCisco3");

                if (Network != null)
                {
                    if (Network.Devices.FirstOrDefault(f => f.Name == "TAP-Windows Adapter V9") == null)
                    {
                        Cisco.InstallDriverCisco();
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        #region notifications
        /// <summary>
        /// Builds the two in-memory unseen lists and keeps NotificationChanged.data in step with
        /// the server's notifications. With no file yet, every notification from Notifs[0] goes
        /// into both lists and into the file with seen false, and each whose show_popup is not "1"
        /// adds one to NotSeenNotifsCount. With a file, GetNotSeenNotif merges it with the server
        /// list and the merged result is written back. Notifs must hold at least one entry before
        /// this runs, as Notifs[0] is read in both paths.
        /// </summary>
        private void NotificationChanged()
        {
            // Both lists are recreated on every call, so a Retry pass starts from empty lists
            // before the merge adds to them.
            UnSeenPopUpNotifs = new List<NotificationSeen>();
            UnSeenNotifs = new List<NotificationSeen>();
            string NotificationFile = PublicClass.GetCurrentDirectori() + "\\NotificationChanged.data";

            if (!File.Exists(NotificationFile))
            {
                var NotificationsFromFile = new List<NotificationSeen>();
                foreach (var notif in Notifs[0].Notifications)
                {
                    UnSeenPopUpNotifs.Add(new NotificationSeen
                    {
                        Image_notification = notif.Image_notification, show_popup = notif.show_popup,
                        create_at = notif.create_at,
                        eng_description = notif.eng_description, eng_title = notif.eng_title, id = notif.id,
                        per_description = notif.per_description, per_title = notif.per_title,
                        eng_important = notif.eng_important, eng_note = notif.eng_note,
                        image_slider = notif.image_slider, per_note = notif.per_note,
                        per_important = notif.per_important, seen = false, updated_at = notif.updated_at
                    });
                    UnSeenNotifs.Add(new NotificationSeen
                    {
                        Image_notification = notif.Image_notification, show_popup = notif.show_popup,
                        create_at = notif.create_at,
                        eng_description = notif.eng_description, eng_title = notif.eng_title, id = notif.id,
                        per_description = notif.per_description, per_title = notif.per_title,
                        eng_important = notif.eng_important, eng_note = notif.eng_note,
                        image_slider = notif.image_slider, per_note = notif.per_note,
                        per_important = notif.per_important, seen = false, updated_at = notif.updated_at
                    });

                    NotificationsFromFile.Add(new NotificationSeen
                    {
                        Image_notification = notif.Image_notification, show_popup = notif.show_popup,
                        create_at = notif.create_at,
                        eng_description = notif.eng_description, eng_title = notif.eng_title, id = notif.id,
                        per_description = notif.per_description, per_title = notif.per_title,
                        eng_important = notif.eng_important, eng_note = notif.eng_note,
                        image_slider = notif.image_slider, per_note = notif.per_note,
                        per_important = notif.per_important, seen = false, updated_at = notif.updated_at
                    });
                    if (notif.show_popup != "1")
                    {
                        NotSeenNotifsCount++;
                    }
                }

                // The file is written with ConvertListToByteArray and read back elsewhere with
                // ConvertByteArrayToList, so the two conversions must keep one format.
                File.WriteAllBytes(NotificationFile, PublicClass.ConvertListToByteArray(NotificationsFromFile));
            }
            else
            {
                var NotificationsFromFile = PublicClass.ConvertByteArrayToList(File.ReadAllBytes(NotificationFile));
                File.WriteAllBytes(NotificationFile, PublicClass.ConvertListToByteArray(GetNotSeenNotif(NotificationsFromFile)));

            }
        }

        /// <summary>
        /// Returns the file's entries plus one new entry, seen false, for each server notification
        /// whose id the file lacks; file entries are kept even when the server no longer sends
        /// them. New ids go to UnSeenPopUpNotifs and raise NotSeenNotifsCount when show_popup is
        /// not "1"; ids already in the file and still unseen go to UnSeenNotifs. Example: file {1
        /// seen, 2 unseen}, server {2, 3}: merged {1, 2, 3}, UnSeenNotifs {2}, UnSeenPopUpNotifs
        /// {3}. Both static lists must already exist, as NotificationChanged ensures.
        /// </summary>
        public static List<NotificationSeen> GetNotSeenNotif(List<NotificationSeen> notificationsFromFile)
        {
            // The merged list is a new list holding the same entry objects as the file list; only
            // entries for new ids are appended to it.
            var merged = new List<NotificationSeen>(notificationsFromFile);
            foreach (var notif in Notifs[0].Notifications)
            {
                int id = notif.id;
                // Matching is by id alone. A changed title or text on the server does not update
                // the stored entry, though an unseen id's UnSeenNotifs entry is built from the
                // server's current fields.
                var existInFile = notificationsFromFile.FirstOrDefault(n => n.id == id);

                if (existInFile == null)
                {
                    UnSeenPopUpNotifs.Add(new NotificationSeen
                    {
                        Image_notification = notif.Image_notification, show_popup = notif.show_popup,
                        create_at = notif.create_at,
                        eng_description = notif.eng_description, eng_title = notif.eng_title, id = notif.id,
                        per_description = notif.per_description, per_title = notif.per_title,
                        eng_important = notif.eng_important, eng_note = notif.eng_note,
                        image_slider = notif.image_slider, per_note = notif.per_note,
                        per_important = notif.per_important, seen = false, updated_at = notif.updated_at
                    });
                    merged.Add(new NotificationSeen
                    {
                        Image_notification = notif.Image_notification, show_popup = notif.show_popup,
                        create_at = notif.create_at,
                        eng_description = notif.eng_description, eng_title = notif.eng_title, id = notif.id,
                        per_description = notif.per_description, per_title = notif.per_title,
                        eng_important = notif.eng_important, eng_note = notif.eng_note,
                        image_slider = notif.image_slider, per_note = notif.per_note,
                        per_important = notif.per_important, seen = false, updated_at = notif.updated_at
                    });
                    if (notif.show_popup != "1")
                    {
                        NotSeenNotifsCount++;
                    }
                }
                else
                {
                    if (!existInFile.seen)
                    {
                        UnSeenNotifs.Add(new NotificationSeen
                        {
                            Image_notification = notif.Image_notification, show_popup = notif.show_popup,
                            create_at = notif.create_at,
                            eng_description = notif.eng_description, eng_title = notif.eng_title, id = notif.id,
                            per_description = notif.per_description, per_title = notif.per_title,
                            eng_important = notif.eng_important, eng_note = notif.eng_note,
                            image_slider = notif.image_slider, per_note = notif.per_note,
                            per_important = notif.per_important, seen = false, updated_at = notif.updated_at
                        });
                    }
                }
            }
            return merged;
        }

        /// <summary>
        /// Marks one notification seen in the file and removes it from UnSeenNotifs; the entry
        /// itself stays in the file with seen true. The file is rewritten only when the id is found
        /// in it, so an unknown id leaves the file as it was. The file must already exist, since
        /// File.ReadAllBytes throws otherwise, and UnSeenNotifs must have been created.
        /// </summary>
        public static void DeleteSeenNotifFromFile(int idNotfication)
        {
            string NotificationFile = PublicClass.GetCurrentDirectori() + "\\NotificationChanged.data";
            var NotificationsFromFile = PublicClass.ConvertByteArrayToList(File.ReadAllBytes(NotificationFile));
            var toBeSeen = NotificationsFromFile.FirstOrDefault(n => n.id == idNotfication);
            var toBeDel = UnSeenNotifs.FirstOrDefault(n => n.id == idNotfication);

            if (toBeSeen != null)
            {
                toBeSeen.seen = true;
                File.WriteAllBytes(NotificationFile,
                    PublicClass.ConvertListToByteArray(NotificationsFromFile));
            }

            if (toBeDel != null)
            {
                UnSeenNotifs.Remove(toBeDel);
            }
        }
        /// <summary>
        /// Counts file entries still marked unseen. It reads the file on each call rather than the
        /// in-memory lists, so it also counts entries whose ids the server no longer sends.
        /// Example: a file holding {1 seen, 2 unseen, 3 unseen} gives 2.
        /// </summary>
        public static int GetCountOfUnSeenNotif()
        {
            string NotificationFile = PublicClass.GetCurrentDirectori() + "\\NotificationChanged.data";
            var notificationsFromFile = PublicClass.ConvertByteArrayToList(File.ReadAllBytes(NotificationFile));
            var unSeen = notificationsFromFile.Where(n => n.seen == false).ToList();
            if (unSeen == null)
            {
                return 0;
            }
            return unSeen.Count;
        }
        #endregion

        /// <summary>
        /// Hides the retry dialog while the modal winBypassFilter is open and shows it again once
        /// that window closes. Nothing is retried here; the user still presses Retry to run
        /// Initialize with whatever was changed.
        /// </summary>
        private void BtnChangeUrl_Click(object sender, RoutedEventArgs e)
        {
            DialogHostNoInternet.IsOpen = false;
            var win = new VpnClient.CustomWindows.winBypassFilter();
            win.Owner = this;
            win.ShowDialog();
            DialogHostNoInternet.IsOpen = true;
        }

        /// <summary>
        /// Closing the dialog first keeps it off screen while the sequence runs again; it reopens
        /// only if the probe fails or a fetch gets a bad status code once more.
        /// </summary>
        private void BtnRetry_Click(object sender, RoutedEventArgs e)
        {
            DialogHostNoInternet.IsOpen = false;
            Initialize();
        }

        /// <summary>
        /// Shutdown ends the whole application, not only this window, so no next window opens.
        /// </summary>
        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Reuses winBypassFilter as a host: its GridFull content is cleared and replaced by a
        /// DnsUC spanning seven rows, which is then shown modally with the retry dialog hidden
        /// until it closes.
        /// </summary>
        private void BtnDns_Click(object sender, RoutedEventArgs e)
        {
            DialogHostNoInternet.IsOpen = false;
            var win = new VpnClient.CustomWindows.winBypassFilter();
            win.Owner = this;
            var dns = new VpnClient.CustomUserControls.DnsUC();
            win.GridFull.Children.Clear();
            win.GridFull.Children.Add(dns);
            Grid.SetRowSpan(dns, 7);
            win.ShowDialog();
            DialogHostNoInternet.IsOpen = true;
        }

        /// <summary>
        /// CreateSubKey opens the key under the current user, creating it when absent. The value
        /// named after the program's executable is written only when missing, so an existing value
        /// is kept. If CreateSubKey or SetValue throws, Close is not reached and the exception goes
        /// up to Initialize.
        /// </summary>
        private void CreateKeyRegeditInternetExplorer()
        {
            var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION");
            if (key.GetValue("Dr Welvitro.exe") == null)
            {
                key.SetValue("Dr Welvitro.exe", "12", RegistryValueKind.DWord);
            }
            key.Close();
        }

        /// <summary>
        /// Writes the splash status text to the StrWaitingSplash resource in the language chosen by
        /// the En setting; the other string is ignored.
        /// </summary>
        private void ChangeTextWating(string strEn, string strFa)
        {
            if (Properties.Settings.Default.En)
            {
                Application.Current.Resources["StrWaitingSplash"] = strEn;
            }
            else
            {
                Application.Current.Resources["StrWaitingSplash"] = strFa;
            }
        }

        /// <summary>
        /// Loads the animation from a file path under GetCurrentDirectori rather than from the
        /// embedded pack resource that ChangeTheme stores in IconSplashAnim. The Dark or White file
        /// is picked by the saved Dark flag, and playback starts as soon as the source is set.
        /// </summary>
        private void gif_Loaded(object sender, RoutedEventArgs e)
        {
            string path2Gif;
            if (Properties.Settings.Default.Dark)
            {
                path2Gif = PublicClass.GetCurrentDirectori() + "/Assets/Anim/DarkAnim.gif";
            }
            else
            {
                path2Gif = PublicClass.GetCurrentDirectori() + "/Assets/Anim/WhiteAnim.gif";
            }
            gif.Source = new Uri(path2Gif);
            gif.Play();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

    }
}
