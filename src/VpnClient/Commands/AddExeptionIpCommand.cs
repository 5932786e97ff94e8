/*
 * Adds a host to the exception list. The host text from the command parameter is resolved, a route
 * to it through the default gateway is added, the entry is stored, and the list control is
 * refreshed.
 */
using System;
using VpnClient.CustomUserControls;
using VpnClient.Utilitis;
using VpnClient.Utilities;
using VpnClient.ViewModel;

namespace VpnClient.Commands
{
    public class AddExeptionIpCommand : CommandBase
    {
        private ExeptionListUC exeptionListUc;

        public AddExeptionIpCommand(ExeptionListUC exeptionListUc)
        {
            this.exeptionListUc = exeptionListUc;
        }

        public override bool CanExecute(object parameter)
        {
            // Only a null parameter disables the command, so an empty string still passes and
            // reaches the resolver.
            return parameter != null;
        }

        public async override void Execute(object parameter)
        {
            // If any step throws, the later steps are skipped and the error is shown: the dialog
            // stays open and the list is not refreshed.
            try
            {
                var gateway = PublicClass.GetDefaultGetway();
                var ipAddress = await PublicClass.GetIpHost(parameter.ToString());
                // GetIpHost answers 0.0.0.0 when the host cannot be resolved.
                if (ipAddress.Equals(System.Net.IPAddress.Any))
                {
                    // Turns an unresolved host into an exception so the catch below shows its
                    // message, and no route or entry is added.
                    throw new System.Net.Sockets.SocketException(11001);
                }
                PublicClass.AddRoute(ipAddress, gateway);
                var exeptionIp =new ExeptionIp() { Host = parameter.ToString(), Ip = PublicClass.CurrectIp(ipAddress) };
                var exeptionIps = ExeptionIpMethods.GetIps();
                ExeptionIpMethods.AddIp(exeptionIp, exeptionIps);
                exeptionListUc.DialogHostDetail.IsOpen = false;
                // The same list object given to AddIp is bound to the list box again.
                exeptionListUc.ListBoxExeptionIp.ItemsSource = exeptionIps;
                exeptionListUc.TextBoxHost.Clear();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, System.Windows.Application.Current.Resources["StrWarning"] as string);
            }    
            
        }
    }
}
