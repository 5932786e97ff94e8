/*
 * Detail panel for a proxy. It offers add and exit commands, each built once on first read and
 * tied to the shared proxy list control and to this panel.
 */
#region

using System.Windows;
using System.Windows.Controls;
using VpnClient.Wpf.CustomUserControls;
using VpnClient.Wpf.Pages;
using System.Windows.Input;

#endregion

namespace VpnClient.CustomUserControls
{
    /// <summary>
    /// Interaction logic for ProxyDetailUC.xaml
    /// </summary>
    public partial class ProxyDetailUC : UserControl
    {
        public ProxyDetailUC()
        {
            InitializeComponent();
        }
        ICommand addProxyCommand;
        public ICommand AddProxyCommand
        {
            get { return addProxyCommand ?? (addProxyCommand = new Commands.AddProxyCommand(winProxy, this)); }
        }


        ICommand exitProxyCommand;

        public ICommand ExitProxyCommand
        {
            get { return exitProxyCommand ?? (exitProxyCommand = new Commands.ExitProxyCommand(winProxy, this)); }
        }

        /// <summary>
        /// Static, so every panel shares it. It must be set before either command is first read,
        /// because its value is captured then and later changes never reach commands already built.
        /// </summary>
        public static ProxyListUC winProxy = null;
    }
}
