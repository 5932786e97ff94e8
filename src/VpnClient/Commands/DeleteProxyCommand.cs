/*
 * Deletes the proxy passed as parameter from the stored list and binds the list box again. When
 * that proxy is the current one in winSplash.myProxy, matched by Id, the current selection is
 * cleared as well.
 */
using System.Collections.Generic;
using System.Windows;
using VpnClient.Utilities;
using VpnClient.ViewModel;
using VpnClient.CustomUserControls;
using VpnClient.Wpf.CustomWindows;

namespace VpnClient.Commands
{
    public class DeleteProxyCommand : CommandBase
    {
        private ProxyListUC winProxy;

        public DeleteProxyCommand(ProxyListUC proxyList)
        {
            winProxy = proxyList;
        }

        public override bool CanExecute(object parameter)
        {
            return parameter != null;
        }

        public override void Execute(object parameter)
        {
            List<MyProxy> proxies = ProxyMethods.GetProxies();
            ProxyMethods.DeleteProxy(ref proxies, (MyProxy)parameter);
            // With no current proxy the Id check is skipped; this null test guards the member
            // access below.
            if(winSplash.myProxy!=null)
            {
                // Ids are strings compared by value, so any proxy object with the same Id counts
                // as the current one.
                if(winSplash.myProxy.Id == ((MyProxy)parameter).Id )
                {
                    // Deleting the current proxy also removes its saved file and clears the
                    // selection; the REST calls then go direct.
                    ProxyMethods.DeleteProxyFile();
                    ProxyItemUC.currentSelectedProxy = null;
                    winSplash.myProxy = null;
                }
            }
            winProxy.ListBoxProxy.ItemsSource = proxies;
        }
    }
}
