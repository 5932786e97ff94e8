/*
 * Cancels the proxy detail form without saving: it clears the form's fields and closes the dialog
 * that hosts it. Both controls are passed in at construction and used on every run.
 */
using System.Windows;
using VpnClient.Utilities;
using VpnClient.ViewModel;
using VpnClient.CustomUserControls;

namespace VpnClient.Commands
{
    public class ExitProxyCommand : CommandBase
    {
        private ProxyListUC winProxy;
        private ProxyDetailUC ucDetialProxy;


        public ExitProxyCommand(ProxyListUC proxyList, ProxyDetailUC proxyDetailUC)
        {
            winProxy = proxyList;
            ucDetialProxy = proxyDetailUC;
        }

        /// <summary>
        /// Always true, so the form can be cancelled with any parameter, including null.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Empties the detail fields before closing, so the next add does not show the previous
        /// values.
        /// </summary>
        public override void Execute(object parameter)
        {
            ucDetialProxy.TextBoxAddress.Clear();
            ucDetialProxy.TextBoxPassword.Clear();
            ucDetialProxy.TextBoxPort.Clear();
            ucDetialProxy.TextBoxUserName.Clear();
            // An empty id makes the next save in AddProxyCommand add a new proxy instead of
            // editing the last one shown.
            ucDetialProxy.TxtId.Text = "";
            winProxy.DialogHostDetail.IsOpen = false;
        }
    }
}
