/*
 * Lets the user choose no custom DNS, a server from a fixed provider list, or a typed address.
 * Checking one of the three radio buttons sets `state` and rebuilds GridDataList. For the provider
 * option it fills the grid with grouped radio buttons whose Tag holds the primary address. For the
 * typed option it shows a single hinted TextBox inside a rounded border. Initialize re-checks the
 * option stored in Settings.DnsState. BtnSave applies the choice through PublicClass, stores the
 * state, saves settings and then leaves the page through Btnback_Click.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using VpnClient.Utilities;
using VpnClient.Utilitis;
using VpnClient.ViewModel;
using VpnClient.Wpf;

namespace VpnClient.CustomUserControls
{
    public partial class DnsUC : UserControl
    {
        /// <summary>
        /// A new TextBox is created each time the typed-address option is checked, and BtnSave
        /// reads its Text when state is 2.
        /// </summary>
        private TextBox TextBox;
        /// <summary>
        /// Remains null until a provider is picked; it is reset whenever the list is rebuilt.
        /// </summary>
        private RadioButton RadioButtonSelected;
        //RadioButton status: 0=disable , 1=bestdns , 2=yourdns
        private int state = 0;

        public DnsUC()
        {
            InitializeComponent();
            Initialize();

        }

        private void Initialize()
        {


            // Setting IsChecked to true raises that button's Checked event. A stored value other
            // than 0, 1 or 2 checks nothing and leaves state at 0.
            if (Properties.Settings.Default.DnsState == 0)
            {
                RadioButtonDisable.IsChecked = true;
            }
            else if (Properties.Settings.Default.DnsState == 1)
            {
                RadioButtonBestDns.IsChecked = true;
            }
            else if (Properties.Settings.Default.DnsState == 2)
            {
                RadioButtonYourDns.IsChecked = true;
            }

        }

        //list of public dns servers
        private List<Dns> GetDnsList()
        {
            // A new list is built on each call. Only Dns1 and Title are read in this class, for
            // the button text and the Tag.
            List<VpnClient.ViewModel.Dns> list_dns = new List<VpnClient.ViewModel.Dns>();
            list_dns.Add(new VpnClient.ViewModel.Dns() { Dns1 = "208.67.222.222", Dns2 = "208.67.220.220" , Title = "OpenDNs" });
            list_dns.Add(new VpnClient.ViewModel.Dns() { Dns1 = "1.1.1.1", Dns2 = " 1.0.0.1", Title = "Cloudflare" });
            list_dns.Add(new VpnClient.ViewModel.Dns() { Dns1 = "8.8.8.8", Dns2 = "8.8.4.4", Title = "Google" });
            list_dns.Add(new VpnClient.ViewModel.Dns() { Dns1 = "9.9.9.9", Dns2 = "49.112.112.112", Title = "Quad9" });
            list_dns.Add(new VpnClient.ViewModel.Dns() { Dns1 = "156.154.70.1", Dns2 = "156.154.71.1", Title = "Advantage DNS" });
            list_dns.Add(new VpnClient.ViewModel.Dns() { Dns1 = "64.6.64.6", Dns2 = "64.6.65.6", Title = "Verisign DNS" });
            list_dns.Add(new VpnClient.ViewModel.Dns() { Dns1 = "46.151.208.154", Dns2 = " 128.199.248.105", Title = "OpenNIC" });

            return list_dns;
        }

        //back click
        private void Btnback_Click(object sender, RoutedEventArgs e)
        {
            // When winIndexStatic is null, nothing is put back into GridMenu. Instead every open
            // winBypassFilter window is closed.
            if (Wpf.Vpns.winIndexStatic != null)
            {
                Wpf.Vpns.winIndexStatic.GridMenu.Children.Clear();
                Wpf.Vpns.winIndexStatic.GridMenu.Children.Add(new Wpf.CustomUserControls.SettingUC());
            }
            else
            {
                foreach (var win in Application.Current.Windows)
                {
                    if (win.GetType() == typeof(VpnClient.CustomWindows.winBypassFilter))
                    {
                        ((VpnClient.CustomWindows.winBypassFilter)win).Close();
                    }
                }
            }

        }

        //checked RadioButtonDisable
        private void RadioButtonDisable_Checked(object sender, RoutedEventArgs e)
        {
            state = 0;
            // RadioButtonSelected is not cleared here, but a save with state 0 never reads it.
            GridDataList.Children.Clear();
        }

        //checked RadioButtonBestDns
        private void RadioButtonBestDns_Checked(object sender, RoutedEventArgs e)
        {
            state = 1;

            GridDataList.Children.Clear();
            // This reset keeps a pick from an earlier list from being saved. If nothing is picked,
            // the save stores DnsState 1 without calling SetDNS.
            RadioButtonSelected = null;

            // TryFindResource returns null for a missing key, which leaves the buttons with their
            // default style.
            Style style = TryFindResource("MaterialDesignRadioButton") as Style;

            //add item dns to xaml
            foreach (VpnClient.ViewModel.Dns item in GetDnsList())
            {
                RadioButton rb = new RadioButton()
                {
                    Background = Application.Current.Resources["SolidColorOverlay"] as SolidColorBrush,
                    Style = style,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    GroupName = "RDGroupBestDns",
                    FontFamily = Application.Current.Resources["IR"] as FontFamily,
                    FontSize = 13,
                    Padding = new Thickness(10, 0, 10, 0),
                    Content = item.Dns1 + "  " + item.Title,
                    Tag = item.Dns1
                };
                // The handler records the checked button. Sharing one GroupName keeps only one
                // provider checked at a time.
                rb.Checked += RadioButton_Checked;
                GridDataList.Children.Add(rb);
            }
        }

        //checked RadioButtonYourDns
        private void RadioButtonYourDns_Checked(object sender, RoutedEventArgs e)
        {

            state = 2;

            //textbox dns
            TextBox = new TextBox()
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                FontFamily = Application.Current.Resources["IR"] as FontFamily,
                Foreground = Application.Current.Resources["PrimaryColorForeground1"] as SolidColorBrush,
                Width = 210,
                Height = 40,
                FontSize = 13,
            };

            // The Material Design HintAssist attached properties set the placeholder color here
            // and the placeholder text, taken from the StrDns resource, just below.
            MaterialDesignThemes.Wpf.HintAssist.SetForeground(TextBox, Application.Current.Resources["PrimaryColorForeground1"] as SolidColorBrush);

            //set place holder textbox
            string dns = Application.Current.Resources["StrDns"] as string;
            MaterialDesignThemes.Wpf.HintAssist.SetHint(TextBox, dns);

            Border border = new Border()
            {
                Height = 40,
                Width = 250,
                BorderThickness = new Thickness(1),
                Background = Application.Current.Resources["PrimaryColor2"] as SolidColorBrush,
                BorderBrush = Application.Current.Resources["PrimaryColor3"] as SolidColorBrush,
                CornerRadius = new CornerRadius(16),
                HorizontalAlignment = HorizontalAlignment.Center,
                Child = TextBox
            };

            // The text box replaces any provider list. Because it is new each time, text typed
            // earlier is not kept.
            GridDataList.Children.Clear();
            GridDataList.Children.Add(border);
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // This is an exact type check, so a class derived from RadioButton would not be
            // recorded.
            if (sender.GetType() == typeof(RadioButton))
            {
                RadioButton rb = sender as RadioButton;
                RadioButtonSelected = rb;
            }
        }

        //save
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Any exception is shown to the user: settings are not saved and the page stays open.
            try
            {
                // Each branch calls UnsetDNS or SetDNS before DnsState is assigned. If that call
                // throws, neither the setting nor the Save is reached.
                if (state == 0)
                {
                    PublicClass.UnsetDNS();
                    Properties.Settings.Default.DnsState = 0;
                }
                else if (state == 2)
                {
                    // The typed text is passed on as entered, with no trimming or validation in
                    // this method.
                    PublicClass.SetDNS(TextBox.Text);
                    Properties.Settings.Default.DnsState = 2;
                }
                else if (state == 1)
                {
                    if (RadioButtonSelected != null)
                    {
                        PublicClass.SetDNS(RadioButtonSelected.Tag.ToString());
                    }
                    Properties.Settings.Default.DnsState = 1;
                }

                Properties.Settings.Default.Save();

                // Passing null sender and args works because Btnback_Click reads neither.
                Btnback_Click(null, null);
            }
            catch (Exception ex)
            {
                // The exception message is shown with the StrWarning resource as the dialog title.
                MessageBox.Show(ex.Message, Application.Current.Resources["StrWarning"] as string);
            }
        }

    }
}
