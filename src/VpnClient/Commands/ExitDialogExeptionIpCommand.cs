/*
 * Closes the exception detail dialog without adding anything and clears the host box, so the next
 * opening starts empty.
 */
using VpnClient.CustomUserControls;
using VpnClient.Utilities;
using VpnClient.ViewModel;

namespace VpnClient.Commands
{
    public class ExitDialogExeptionIpCommand : CommandBase
    {
        private ExeptionListUC exeptionListUc;

        public ExitDialogExeptionIpCommand(ExeptionListUC exeptionListUc)
        {
            this.exeptionListUc = exeptionListUc;
        }

        public override bool CanExecute(object parameter)
        {
            // Always enabled, so the dialog can be dismissed even when no host has been typed.
            return true;
        }

        public override void Execute(object parameter)
        {
            exeptionListUc.DialogHostDetail.IsOpen = false;
            exeptionListUc.TextBoxHost.Clear();
        }
    }
}
