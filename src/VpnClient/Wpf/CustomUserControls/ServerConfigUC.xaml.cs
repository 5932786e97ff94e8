/*
 * Lets the user pick a VPN protocol in this panel, either by clicking a row or by selecting an
 * item in the list, and applies the choice across the application. Both handlers match the row
 * text or item name against a fixed set of protocol strings. On a match they publish the protocol
 * label and icon as application resources, write the type and a saved icon to user settings, and
 * close the panel through BtnBack_Click. Whenever the sender or selected item is usable, they then
 * reset the country selection and server name fields to the smart choice and save the settings a
 * second time. BtnBack_Click works on the main window through a static reference, and a wheel
 * handler passes scrolling on to myScroll.
 */
namespace VpnClient.Wpf.CustomUserControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using VpnClient.Properties;
    using VpnClient.ViewModel;

    /// <summary>
    /// Interaction logic for ServerConfigUC.xaml
    /// </summary>
    public partial class ServerConfigUC : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML, which creates the named elements such as
        /// ListBoxConfig and myScroll that the handlers below use. The constructor does nothing
        /// else, so no protocol is applied until the user acts.
        /// </summary>
        public ServerConfigUC()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Handles a click on a ServerRowUC. The row's TxtRow text picks the branch by exact,
        /// case-sensitive string equality. For example, a row showing CISCO matches
        /// ConfigType.Config.CISCO.ToString(), which yields the enum member name. A row reading
        /// cisco matches no branch, so the protocol stays as it was, but the smart country and name
        /// section at the end still runs and saves.
        /// </summary>
        private void ServerRowUC_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The as cast gives null for any sender that is not a ServerRowUC, and the handler
            // then does nothing instead of throwing.
            var scul = sender as ServerRowUC;

            // Every protocol branch and the country section below sit inside this check.
            if (scul != null)
            {
                // Left unassigned here. The SMART branch or the country section below sets it
                // before it is read, which satisfies definite assignment.
                BitmapImage bitmapImage;
                // Because this is an else-if chain, at most one branch runs and the first equal
                // string wins.
                if (scul.TxtRow == ConfigType.Config.CISCO.ToString())
                {
                    // Writing into Application.Current.Resources replaces the value for that key
                    // across the application. Elements that use these keys as dynamic resources
                    // then show the new protocol label and icon.
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.CISCO.ToString();
                    // FindResource throws if the key is missing from every resource scope. The as
                    // cast turns a resource of another type into null rather than an exception.
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconCISCO") as ImageSource;
                    // Pack URI to the image compiled into this assembly. The assembly name is read
                    // at run time instead of being written into the path.
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/cisco.png", UriKind.Absolute));
                    // ServerType stores the same string the branch compared against, here the enum
                    // member name CISCO.
                    Settings.Default.ServerType = ConfigType.Config.CISCO.ToString();
                    // Utilitis.PublicClass.Save receives the bitmap and two file paths in the
                    // working directory. ServerIcon stores its return value, not the bitmap.
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    // Saves the protocol fields at once. The country and name fields set further
                    // down are saved by a second Save at the end of the handler.
                    Settings.Default.Save();

                    // Closes the panel by reusing the back button handler, which ignores its
                    // arguments, so nulls are passed. Control then returns here, and the rest of
                    // this handler still runs after the host grid has been cleared.
                    BtnBack_Click(null, null);

                }
                else if (scul.TxtRow == ConfigType.Config.L2TP.ToString())
                {
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.L2TP.ToString();
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconL2TP") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/l2tp.png", UriKind.Absolute));
                    Settings.Default.ServerType = ConfigType.Config.L2TP.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.TxtRow == ConfigType.Config.PPTP.ToString())
                {
                    // Resource keys are matched exactly and do not follow the protocol's casing,
                    // as IconPptp for PPTP shows, so each key must be copied as it stands.
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.PPTP.ToString();
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconPptp") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/pptp.png", UriKind.Absolute));
                    Settings.Default.ServerType = ConfigType.Config.PPTP.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                } else if (scul.TxtRow == ConfigType.Config.IPSEC.ToString())
                {
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.IPSEC.ToString();
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconIpsec") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/ipsek.png", UriKind.Absolute));
                    Settings.Default.ServerType = ConfigType.Config.IPSEC.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.TxtRow == ConfigType.Config.IKEV2.ToString())
                {
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.IKEV2.ToString();
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconIkev2") as ImageSource;
                    // IKEV2 pairs with the IconIkev2 key and the Ikv2.png asset. Each branch's
                    // resource key and file name are separate strings that must be kept in step by
                    // hand.
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/Ikv2.png", UriKind.Absolute));
                    Settings.Default.ServerType = ConfigType.Config.IKEV2.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.TxtRow == "ShadowSocks".ToUpper())
                {
                    // The test compares against "ShadowSocks".ToUpper(), which is SHADOWSOCKS, so
                    // only row text in capitals matches. The resource and ServerType receive the
                    // mixed-case ShadowSocks instead.
                    Application.Current.Resources["StrServerProtocol"] = "ShadowSocks";
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconSSR") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/SSR.png", UriKind.Absolute));
                    Settings.Default.ServerType = "ShadowSocks";
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.TxtRow == "Binance")
                {
                    // Binance is not taken from ConfigType in this handler. It is matched and
                    // stored as a plain literal, so the test and the two stored values must be
                    // spelled alike.
                    Application.Current.Resources["StrServerProtocol"] = "Binance";
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconBinance") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/binance.png", UriKind.Absolute));
                    Settings.Default.ServerType = "Binance";
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.TxtRow == ConfigType.Config.OPENVPN.ToString())
                {
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.OPENVPN.ToString();
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconOpenVpn") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/openvpn.png", UriKind.Absolute));
                    Settings.Default.ServerType = ConfigType.Config.OPENVPN.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.TxtRow == "WELVITRO+")
                {
                    // WELVITRO+ is also handled as a literal. The test and both stored values must
                    // use the same string.
                    Application.Current.Resources["StrServerProtocol"] = "WELVITRO+";
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconWelvitroPlus") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/infooplus.png", UriKind.Absolute));
                    Settings.Default.ServerType = "WELVITRO+";
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);
                }
                else if (scul.TxtRow == ConfigType.Config.OPENCONNECT.ToString())
                {
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.OPENCONNECT.ToString();
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconOpenConnect") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/Openconnect.png", UriKind.Absolute));
                    Settings.Default.ServerType = ConfigType.Config.OPENCONNECT.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.TxtRow == ConfigType.Config.KERIO.ToString())
                {
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.KERIO.ToString();
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconKerio") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/Kerio.png", UriKind.Absolute));
                    Settings.Default.ServerType = ConfigType.Config.KERIO.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.TxtRow == ConfigType.Config.SSTP.ToString())
                {
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.SSTP.ToString();
                    // SSTP uses the IconSSmp key and the SSmp.png asset. These names differ from
                    // the protocol name and are used as they stand.
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconSSmp") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/SSmp.png", UriKind.Absolute));
                    Settings.Default.ServerType = ConfigType.Config.SSTP.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.TxtRow == ConfigType.Config.SMART.ToString())
                {
                    // SMART is the only branch whose icon depends on the theme.
                    // Settings.Default.Dark chooses between the dark and white variants, both for
                    // the resource and for the bitmap passed to Save.
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.SMART.ToString();
                    if (Settings.Default.Dark)
                    {
                        Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconSmartConfigDark") as ImageSource;
                        // Assigned to the outer bitmapImage rather than a new local, because each
                        // side of the if sets it and the Save call after the if reads it.
                        bitmapImage = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/SmartConfigDark.png", UriKind.Absolute));
                    }
                    else
                    {
                        Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconSmartConfigWhite") as ImageSource;
                        bitmapImage = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/SmartConfigWhite.png", UriKind.Absolute));
                    }

                    Settings.Default.ServerType = ConfigType.Config.SMART.ToString();
                    // Save receives the theme-specific bitmap chosen above, so the stored icon
                    // follows the theme that was active at the time of the click.
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bitmapImage, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }

                // This section runs after whichever branch matched, and also when none did. Every
                // handled click therefore resets the country to the smart location. The theme flag
                // picks the file: with Dark true, the path is the directory from
                // GetCurrentDirectori followed by \SmartLocationDark.png.
                if (Settings.Default.Dark)
                {
                    // new Uri without a UriKind requires an absolute string, so the directory from
                    // GetCurrentDirectori must be a full path or this constructor throws. The same
                    // path string is stored in ServerCountryIcon.
                    bitmapImage = new BitmapImage(new Uri(Utilitis.PublicClass.GetCurrentDirectori() + "\\SmartLocationDark.png"));
                    Settings.Default.ServerCountryIcon = Utilitis.PublicClass.GetCurrentDirectori() + "\\SmartLocationDark.png";
                }
                else
                {
                    bitmapImage = new BitmapImage(new Uri(Utilitis.PublicClass.GetCurrentDirectori() + "\\SmartLocationWhite.png"));
                    Settings.Default.ServerCountryIcon = Utilitis.PublicClass.GetCurrentDirectori() + "\\SmartLocationWhite.png";
                }
                // This overwrites bitmapImage even when the SMART branch set it. The earlier value
                // was only needed for the Save call.
                Application.Current.Resources["IconServerCountry"] = bitmapImage;
                // The country label is always the SMART member name, whichever protocol was just
                // chosen.
                Application.Current.Resources["StrServerCountry"] = ConfigType.Config.SMART.ToString();

                // Settings.Default.En decides only what goes into ServerName. Both language fields
                // are written either way: ServerNameEn gets the SMART name and ServerNameFa gets
                // the هوشمند member name.
                if (Settings.Default.En)
                {
                    Settings.Default.ServerName = ConfigType.Config.SMART.ToString();
                    Settings.Default.ServerNameEn = ConfigType.Config.SMART.ToString();
                    Settings.Default.ServerNameFa = ConfigType.Config.هوشمند.ToString();
                }
                else
                {
                    // Without En, ServerName takes the هوشمند member name. The other two fields
                    // receive the same values as in the En case, so only ServerName differs
                    // between the two paths.
                    Settings.Default.ServerName = ConfigType.Config.هوشمند.ToString();
                    Settings.Default.ServerNameFa = ConfigType.Config.هوشمند.ToString();
                    Settings.Default.ServerNameEn = ConfigType.Config.SMART.ToString();
                }



                // Second save, covering the country icon path and the three name fields.
                // ServerType and ServerIcon were already saved inside the matched branch.
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Closes the panel by acting on the main window held in Vpns.winIndexStatic. It uses
        /// neither sender nor e, which is why the selection handlers can call it with nulls.
        /// </summary>
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {

            // Static window reference. If it is null when this runs, the next line throws a
            // NullReferenceException.
            var w = Vpns.winIndexStatic;

            // Removing every child of GridMenu takes out whatever panel it hosts, including this
            // control if it was shown there.
            w.GridMenu.Children.Clear();

            // GridFull becomes visible again once the menu content is gone.
            w.GridFull.Visibility = Visibility.Visible;

            // The d suffix stores 50 under the Delay key as a double, not an int, so anything
            // reading this resource receives a double.
            Application.Current.Resources["Delay"] = 50d;



        }

        /// <summary>
        /// Handles selection in ListBoxConfig with the same rules as the row click, but keys on the
        /// selected item's Name instead of TxtRow. SelectionChanged also fires when the selection
        /// is cleared; SelectedItem is then null and nothing happens. Choosing the item that is
        /// already selected raises no event, so that choice is not applied again.
        /// </summary>
        private void ListBoxConfig_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reads SelectedItem from the list rather than from the event args. Any item that is
            // not a ConfigUserControl gives null and is ignored.
            var scul = ListBoxConfig.SelectedItem as ConfigUserControl;

            if (scul != null)
            {
                BitmapImage bitmapImage;
                // Name is compared by exact string equality, so an item named CISCO matches
                // ConfigType.Config.CISCO.ToString() while one named Cisco does not.
                if (scul.Name == ConfigType.Config.CISCO.ToString())
                {
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.CISCO.ToString();
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconCISCO") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/cisco.png", UriKind.Absolute));
                    Settings.Default.ServerType = ConfigType.Config.CISCO.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    // As in the click handler, the panel is closed before the country section
                    // below runs.
                    BtnBack_Click(null, null);

                }
                else if (scul.Name == ConfigType.Config.L2TP.ToString())
                {
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.L2TP.ToString();
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconL2TP") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/l2tp.png", UriKind.Absolute));
                    Settings.Default.ServerType = ConfigType.Config.L2TP.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.Name == ConfigType.Config.PPTP.ToString())
                {
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.PPTP.ToString();
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconPptp") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/pptp.png", UriKind.Absolute));
                    Settings.Default.ServerType = ConfigType.Config.PPTP.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.Name == ConfigType.Config.IPSEC.ToString())
                {
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.IPSEC.ToString();
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconIpsec") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/ipsek.png", UriKind.Absolute));
                    Settings.Default.ServerType = ConfigType.Config.IPSEC.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.Name == ConfigType.Config.IKEV2.ToString())
                {
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.IKEV2.ToString();
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconIkev2") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/Ikv2.png", UriKind.Absolute));
                    Settings.Default.ServerType = ConfigType.Config.IKEV2.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.Name == "ShadowSocks".ToUpper())
                {
                    // As in the click handler, the test matches SHADOWSOCKS in capitals, while the
                    // mixed-case ShadowSocks is what gets stored.
                    Application.Current.Resources["StrServerProtocol"] = "ShadowSocks";
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconSSR") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/SSR.png", UriKind.Absolute));
                    Settings.Default.ServerType = "ShadowSocks";
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.Name == "Binance")
                {
                    Application.Current.Resources["StrServerProtocol"] = "Binance";
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconBinance") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/binance.png", UriKind.Absolute));
                    Settings.Default.ServerType = "Binance";
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.Name == ConfigType.Config.OPENVPN.ToString())
                {
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.OPENVPN.ToString();
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconOpenVpn") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/openvpn.png", UriKind.Absolute));
                    Settings.Default.ServerType = ConfigType.Config.OPENVPN.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.Name == "WELVITRO+")
                {
                    // WELVITRO+ is a literal here too, with the same requirement.
                    Application.Current.Resources["StrServerProtocol"] = "WELVITRO+";
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconWelvitroPlus") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/infooplus.png", UriKind.Absolute));
                    Settings.Default.ServerType = "WELVITRO+";
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);
                }
                else if (scul.Name == ConfigType.Config.OPENCONNECT.ToString())
                {
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.OPENCONNECT.ToString();
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconOpenConnect") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/Openconnect.png", UriKind.Absolute));
                    Settings.Default.ServerType = ConfigType.Config.OPENCONNECT.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.Name == ConfigType.Config.KERIO.ToString())
                {
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.KERIO.ToString();
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconKerio") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/Kerio.png", UriKind.Absolute));
                    Settings.Default.ServerType = ConfigType.Config.KERIO.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.Name == ConfigType.Config.SSTP.ToString())
                {
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.SSTP.ToString();
                    Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconSSmp") as ImageSource;
                    var bit = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/SSmp.png", UriKind.Absolute));
                    Settings.Default.ServerType = ConfigType.Config.SSTP.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bit, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }
                else if (scul.Name == ConfigType.Config.SMART.ToString())
                {
                    // The icon depends on the theme, as in the click handler. Both the resource
                    // and the bitmap passed to Save follow Settings.Default.Dark.
                    Application.Current.Resources["StrServerProtocol"] = ConfigType.Config.SMART.ToString();
                    if (Settings.Default.Dark)
                    {
                        Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconSmartConfigDark") as ImageSource;
                        bitmapImage = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/SmartConfigDark.png", UriKind.Absolute));
                    }
                    else
                    {
                        Application.Current.Resources["IconServerProtocol"] = Application.Current.FindResource("IconSmartConfigWhite") as ImageSource;
                        bitmapImage = new BitmapImage(new Uri($"pack://application:,,,/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name};component/" +
                       $"/Assets/drawable/Config/SmartConfigWhite.png", UriKind.Absolute));
                    }

                    Settings.Default.ServerType = ConfigType.Config.SMART.ToString();
                    Settings.Default.ServerIcon = Utilitis.PublicClass.Save(bitmapImage, Environment.CurrentDirectory + "/IconConfig.png", Environment.CurrentDirectory + "/IconConfig1.png");
                    Settings.Default.Save();

                    BtnBack_Click(null, null);

                }

                // Runs for any non-null selection, matched or not. It resets the country to the
                // smart location and fills the server name fields exactly as the click handler
                // does.
                if (Settings.Default.Dark)
                {
                    bitmapImage = new BitmapImage(new Uri(Utilitis.PublicClass.GetCurrentDirectori() + "\\SmartLocationDark.png"));
                    Settings.Default.ServerCountryIcon = Utilitis.PublicClass.GetCurrentDirectori() + "\\SmartLocationDark.png";
                }
                else
                {
                    bitmapImage = new BitmapImage(new Uri(Utilitis.PublicClass.GetCurrentDirectori() + "\\SmartLocationWhite.png"));
                    Settings.Default.ServerCountryIcon = Utilitis.PublicClass.GetCurrentDirectori() + "\\SmartLocationWhite.png";
                }
                Application.Current.Resources["IconServerCountry"] = bitmapImage;
                Application.Current.Resources["StrServerCountry"] = ConfigType.Config.SMART.ToString();

                if (Settings.Default.En)
                {
                    Settings.Default.ServerName = ConfigType.Config.SMART.ToString();
                    Settings.Default.ServerNameEn = ConfigType.Config.SMART.ToString();
                    Settings.Default.ServerNameFa = ConfigType.Config.هوشمند.ToString();
                }
                else
                {
                    Settings.Default.ServerName = ConfigType.Config.هوشمند.ToString();
                    Settings.Default.ServerNameFa = ConfigType.Config.هوشمند.ToString();
                    Settings.Default.ServerNameEn = ConfigType.Config.SMART.ToString();
                }



                // Saves the country icon path and the names. The matched branch has already saved
                // the protocol fields.
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Takes a wheel event away from the element that received it and hands it to myScroll. The
        /// new event keeps the original device, timestamp and delta, so myScroll scrolls by the
        /// same amount, for example a typical delta of 120 for one notch.
        /// </summary>
        private void myScroll_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Marking the original event handled ends its routing here, so only the copy raised
            // below goes on to act.
            e.Handled = true;
            // RaiseEvent needs RoutedEvent to be set, so the copy is given MouseWheelEvent. Source
            // keeps the element that first got the event, so handlers see the same origin.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = e.Source
            };
            // Because the copy is raised on myScroll, it starts from myScroll and bubbles up
            // through its ancestors.
            myScroll.RaiseEvent(eventArg);
        }
    }
}
