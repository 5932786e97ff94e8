/*
 * Opens the proxy detail dialog filled with the chosen proxy's fields. Because TxtId gets the
 * proxy's id, AddProxyCommand then takes its edit branch.
 */
using System.Windows;
using VpnClient.Utilities;
using VpnClient.ViewModel;
using VpnClient.CustomUserControls;

namespace VpnClient.Commands
{
    public class EditProxyCommand : CommandBase
    {
        private ProxyListUC winProxy;

        public EditProxyCommand(ProxyListUC proxyList)
        {
            winProxy = proxyList;
        }

        public override bool CanExecute(object parameter)
        {
            return parameter != null;
        }

        public override void Execute(object parameter)
        {
            MyProxy proxy = (MyProxy)parameter;
            winProxy.ProxyDetailUC.TextBoxAddress.Text = proxy.Address;
            winProxy.ProxyDetailUC.TextBoxPassword.Text = proxy.Password;
            // The port goes back into the form as text and is parsed again by AddProxyCommand on
            // save.
            winProxy.ProxyDetailUC.TextBoxPort.Text = proxy.Port.ToString();
            winProxy.ProxyDetailUC.TextBoxUserName.Text = proxy.Username;
            winProxy.ProxyDetailUC.TxtId.Text = proxy.Id.ToString();
            winProxy.DialogHostDetail.IsOpen = true;
        }
    }
}
