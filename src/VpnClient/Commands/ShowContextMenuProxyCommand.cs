/*
 * Opens a proxy item's context menu at the item's icon grid rather than at the mouse position.
 */
using System.Windows.Controls.Primitives;
using VpnClient.CustomUserControls;
using VpnClient.ViewModel;

namespace VpnClient.Commands
{
    public class ShowContextMenuProxyCommand : CommandBase
    {
        private ProxyItemUC proxyItemUC;

        public ShowContextMenuProxyCommand(ProxyItemUC proxyItem)
        {
            proxyItemUC = proxyItem;
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
           // Relative placement with the icon grid as target positions the menu from the grid's
           // top-left corner plus the menu's offsets.
           proxyItemUC.ItemContextMenu.Placement = PlacementMode.Relative;
           proxyItemUC.ItemContextMenu.PlacementTarget = proxyItemUC.GridIcon;
           proxyItemUC.ItemContextMenu.IsOpen = true;
        }
    }
}
