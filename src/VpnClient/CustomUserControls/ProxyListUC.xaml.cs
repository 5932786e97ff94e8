/*
 * Loads the saved proxies into a list and marks the row that matches winSplash.myProxy as the
 * default. As each row loads, it pings the row's address and shows the time. Static winProxy
 * fields on the detail and item controls are pointed at this page, and the page sets
 * winBypassFilter.IsProxy to true.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using VpnClient.Commands;
using VpnClient.CustomWindows;
using VpnClient.Utilities;
using VpnClient.Utilitis;
using VpnClient.ViewModel;
using VpnClient.Wpf.CustomWindows;

namespace VpnClient.CustomUserControls
{
    public partial class ProxyListUC
    {

        public List<MyProxy> MyProxies;
        /// <summary>
        /// Remembers the row found to match the current proxy. Nothing else here reads it.
        /// </summary>
        private ProxyItemUC currentProxyRow;

        public ProxyListUC()
        {
            // The static winProxy fields point the detail and item controls back at this page; the
            // last page built wins. They are set first: the detail form built by InitializeComponent
            // may read its commands, which keep the winProxy of that moment.
            ProxyDetailUC.winProxy = this;
            ProxyItemUC.winProxy = this;
            InitializeComponent();
            Refresh();
            // Set after the list loads. A ChangeDomainUC built later sets it back to false.
            winBypassFilter.IsProxy = true;
        }

        void Refresh()
        {
            MyProxies = ProxyMethods.GetProxies();
            ListBoxProxy.ItemsSource = MyProxies;
        }

        private void ProxyRow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
           
        }

        private async void ProxyRow_Loaded(object sender, RoutedEventArgs e)
        {
            var row = sender as ProxyItemUC;

            // Builds a MyProxy from the row's address and text boxes, with the port parsed from
            // TxtPort, and compares it with the current proxy using ProxyMethods.IsContain.
            if (ProxyMethods.IsContain(winSplash.myProxy, new MyProxy{Address=row.Address,Port=int.Parse(row.TxtPort.Text),Username=row.TxtUsername.Text,Password=row.TxtPassword.Text,Id=row.TxtId.Text}))
            {
                currentProxyRow = row;
                row.RadioButtunDefault.IsChecked = true;
            }
            else
            {
                row.RadioButtunDefault.IsChecked = false;
            }
            // The ping is awaited after the radio button is set, so the default mark appears
            // before the time does.
            long ping = await ((sender as ProxyItemUC).Address.Ping());
            // A result of 0 gets a red brush, and any other result gets the SolidColorOverlay
            // resource brush. Both show the value followed by " ms ".
            if (ping == 0)
            {
                row.uriPingColor = new SolidColorBrush(Colors.Red);
                row.Ping = ping + " ms "; 
            }
            else
            {
                row.uriPingColor = Application.Current.Resources["SolidColorOverlay"] as SolidColorBrush;
                row.Ping = ping + " ms "; 
            }

        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            DialogHostDetail.IsOpen = true;
        }

        void ProxyRow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
           
        }
    }
}
