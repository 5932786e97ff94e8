/*
 * Applies the choice made in the bypass filter window and closes it. The static
 * winBypassFilter.IsProxy flag picks between saving the selected proxy and saving a new API
 * address in the application settings.
 */
using VpnClient.CustomUserControls;
using VpnClient.CustomWindows;
using VpnClient.Utilities;
using VpnClient.ViewModel;
using VpnClient.Wpf.CustomWindows;

namespace VpnClient.Commands
{
    public  class SetCurrentProxyCommand : CommandBase
    {
        private winBypassFilter bypassFilterWindow;

        public SetCurrentProxyCommand(winBypassFilter winBypassFilter)
        {
            this.bypassFilterWindow = winBypassFilter;
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            //mo tab proxy => save settings proxy
            if(winBypassFilter.IsProxy)
            {
                // With no proxy selected nothing changes, and the window still closes below.
                if (ProxyItemUC.currentSelectedProxy != null)
                {
                    winSplash.myProxy = ProxyItemUC.currentSelectedProxy;
                    ProxyMethods.SaveProxy(winSplash.myProxy);
                }
            }
            //mo tab domain
            else
            {               
                //luu doi url
                Properties.Settings.Default.UrlApi = ChangeDomainUC.NewUrl;
                // Save persists the settings, so the new UrlApi is kept after the application
                // exits.
                Properties.Settings.Default.Save();
            }

            bypassFilterWindow.Close();
        }
    }
}
