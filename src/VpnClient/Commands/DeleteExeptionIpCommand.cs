/*
 * Removes an exception entry. The route to its stored IP is deleted first, then the entry is
 * dropped from the stored list and the list box is bound again.
 */
using VpnClient.CustomUserControls;
using VpnClient.Utilities;
using VpnClient.ViewModel;

namespace VpnClient.Commands
{
    public class DeleteExeptionIpCommand : CommandBase
    {
        private ExeptionListUC exeptionListUc;

        public DeleteExeptionIpCommand(ExeptionListUC exeptionListUc)
        {
            this.exeptionListUc = exeptionListUc;
        }

        public override bool CanExecute(object parameter)
        {
            return parameter != null;
        }

        public override void Execute(object parameter)
        {
            // The parameter must be an ExeptionIp; any other type makes the cast throw.
            VpnClient.Utilitis.PublicClass.DeleteRoute(((ExeptionIp)parameter).Ip);
            var exeptionIps = ExeptionIpMethods.GetIps();
            ExeptionIpMethods.DeleteIp(ref exeptionIps, (ExeptionIp)parameter);
            exeptionListUc.ListBoxExeptionIp.ItemsSource = exeptionIps;
        }
    }
}
