/*
 * Offers repair actions on a settings page of a VPN client. Each action starts from a preview left
 * mouse-down handler that calls a helper taking no arguments. The helpers launch a UAC tool with a
 * registry file, run a TAP driver installer, open a WebView runtime download chosen by OS bitness,
 * or reinstall a driver on a background task. The back button swaps the shared menu grid's content
 * for a new settings control.
 */
namespace VpnClient.CustomUserControls
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Threading.Tasks;
    using static VpnClient.Wpf.Vpns;
    using System.Windows.Interop;
    using VpnClient.Utilitis;
    using VpnClient.Utilities;

    /// <summary>
    /// Description for DriverFixUC.
    /// </summary>
    public partial class DriverFixUC : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DriverFixUC class.
        /// </summary>
        public DriverFixUC()
        {
            this.InitializeComponent();

        }

        private void Btnback_Click(object sender, RoutedEventArgs e)
        {
            winIndexStatic.GridMenu.Children.Clear();
            winIndexStatic.GridMenu.Children.Add(new VpnClient.Wpf.CustomUserControls.SettingUC());
        }
        void BtnOpenUAC_Click() {

            string uacPath = PublicClass.GetCurrentDirectori() + @"\Services\Vpns\uac.exe";
            string regPath = PublicClass.GetCurrentDirectori() + @"\Services\Vpns\MOAL setting.reg";
            // Both files must be present. If either is missing, nothing starts and no message is
            // shown.
            if (System.IO.File.Exists(uacPath) && System.IO.File.Exists(regPath))
            {
                System.Diagnostics.Process.Start(uacPath);
                System.Diagnostics.Process.Start(regPath);

            }
        }

        private void BtnInstalOrginDriverOpen_Click()
        {
            string Path = PublicClass.GetCurrentDirectori() + @"\Services\OpenVPN\tap-windows.exe";
            if (System.IO.File.Exists(Path))
            {
                System.Diagnostics.Process.Start(Path);
            }
        }
        private async void BtnDelInstalDriverOpen_Click()
        {
            // Stays disabled for the whole run so further clicks cannot start an overlapping
            // uninstall and install. It is enabled again after the await, back on the UI thread.
            DriverFixDelInstalDriverOpen.IsEnabled = false;
            await Task.Run(() =>
            {

                var deviceClasses = DeviceClass.Load(DeviceFiter.net);
                var networkAdapters = deviceClasses.FirstOrDefault(f => f.Description == "Network adapters");
                if (networkAdapters != null)
                {


                    // The uninstall runs only when an adapter with this exact name is listed under
                    // the network adapter class. The install below runs either way.
                    var tapAdapter = networkAdapters.Devices.FirstOrDefault(f => f.Name == "TAP-Windows Adapter V9");
                    if (tapAdapter != null)
                    {
                        Cisco.CiscoDriver = false;
                        Cisco.UnistallDriverCisco();
                    }
                }
                Cisco.CiscoDriver = false;
                Cisco.InstallDriverCisco();
                // The message box is shown from the worker thread and blocks it, so the control
                // stays disabled until the user dismisses the box.
                MessageBox.Show("Driver Is Installed.");
            });
            DriverFixDelInstalDriverOpen.IsEnabled = true;

        }
        private void BtnOpenEdageRuntimeInstaller_Click()
        {
            // A 32-bit process on 64-bit Windows still sees true here, so it gets the 64-bit
            // installer.
            if (Environment.Is64BitOperatingSystem)
            {
                System.Diagnostics.Process.Start("http://downloads.example/DL/MicrosoftEdgeWebView64.exe");
            }
            else
            {
                System.Diagnostics.Process.Start("http://downloads.example/DL/MicrosoftEdgeWebView86.exe");
            }
        }

        private void DriverFixOpenUAC_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            BtnOpenUAC_Click();
        }

        private void DriverFixInstalOrginDriverOpen_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            BtnInstalOrginDriverOpen_Click();
        }

        private void DriverFixDelInstalDriverOpen_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            BtnDelInstalDriverOpen_Click();
        }

        private void DriverFixOpenEdageRuntimeInstaller_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            BtnOpenEdageRuntimeInstaller_Click();
        }
    }
}
