/*
 * Saves the proxy detail form. An empty hidden id box adds a new proxy, and any other id edits the
 * proxy with that id. After the save the list is bound again, the saved proxy becomes
 * winSplash.myProxy, and the form is closed and cleared. EditProxyCommand fills the same form, id
 * included, so a save after it takes the edit branch.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using VpnClient.Utilities;
using VpnClient.ViewModel;
using VpnClient.CustomUserControls;
using VpnClient.Wpf.CustomWindows;

namespace VpnClient.Commands
{
    public class AddProxyCommand : CommandBase
    {
        /// <summary>
        /// The list control whose ListBoxProxy and DialogHostDetail are updated after a save.
        /// </summary>
        private ProxyListUC winProxy;
        private ProxyDetailUC ucDetialProxy;

        public AddProxyCommand(ProxyListUC proxyList, ProxyDetailUC proxyDetailUC)
        {
            winProxy = proxyList;
            ucDetialProxy = proxyDetailUC;
        }



        public override bool CanExecute(object parameter)
        {
            // Always enabled, because the form values are checked only inside Execute.
            return true;
        }

        /// <summary>
        /// The five values are read from the detail form: address, port, username, password and id.
        /// An empty id adds a new proxy with a fresh Guid; any other id edits the proxy with that id.
        /// </summary>
        public override void Execute(object parameter)
        {
            object[] fields = { ucDetialProxy.TextBoxAddress.Text, ucDetialProxy.TextBoxPort.Text, ucDetialProxy.TextBoxUserName.Text, ucDetialProxy.TextBoxPassword.Text, ucDetialProxy.TxtId.Text };
            if ((fields[4] as string) == "")//them
            {
                try
                {
                    // int.Parse runs before any list is read, so a port such as "abc" throws a
                    // FormatException, the catch shows its message and nothing is stored.
                    MyProxy proxy = new MyProxy()
                    {
                        Address = fields[0].ToString(),
                        Port = int.Parse(fields[1].ToString()),
                        Username = fields[2].ToString(),
                        Password = fields[3].ToString(),
                        Id = Guid.NewGuid().ToString()
                    };

                    List<MyProxy> proxies = ProxyMethods.GetProxies();
                    ProxyMethods.AddProxy(proxy, proxies);
                    winProxy.ListBoxProxy.ItemsSource = proxies;

                    winSplash.myProxy = proxy;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Application.Current.Resources["StrWarning"] as string);
                    return;
                }
            }
            else//sua
            {
                try
                {
                    // The id is copied from the form rather than generated, so the edited proxy
                    // keeps the id it had.
                    MyProxy proxy = new MyProxy()
                    {
                        Address = fields[0].ToString(),
                        Port = int.Parse(fields[1].ToString()),
                        Username = fields[2].ToString(),
                        Password = fields[3].ToString(),
                        Id = fields[4].ToString()
                    };

                    List<MyProxy> proxies = ProxyMethods.GetProxies();
                    ProxyMethods.UpdateProxy(proxy, proxies);
                    // Only the edit branch passes the proxy to SaveProxy, as
                    // SetCurrentProxyCommand does for a chosen proxy; the add branch does not call
                    // it.
                    ProxyMethods.SaveProxy(proxy);
                    winProxy.ListBoxProxy.ItemsSource = proxies;
                    winSplash.myProxy = proxy;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Application.Current.Resources["StrWarning"] as string);
                    return;
                }
            }

            // Runs only after a successful save; a failed one returns above and keeps the form open.
            winProxy.DialogHostDetail.IsOpen = false;
            ucDetialProxy.TextBoxAddress.Clear();
            ucDetialProxy.TextBoxPassword.Clear();
            ucDetialProxy.TextBoxPort.Clear();
            ucDetialProxy.TextBoxUserName.Clear();
            // Emptying TxtId puts the next Execute back in the add branch, unless EditProxyCommand
            // fills it again.
            ucDetialProxy.TxtId.Text = "";
        }
    }
}
