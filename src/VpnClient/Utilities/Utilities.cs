/*
 * Defines a flags enum of device-listing filters and four delegates for connection and status
 * notifications, then builds a VPN phone-book entry through DotRas. CreateVpnAsync runs on a
 * thread-pool task. It turns the strategy string into a RasVpnStrategy with GetStrategy and
 * deletes the all-users rasphone.pbk file if it exists. It then opens a RasPhoneBook and adds a
 * VPN entry that uses a pre-shared key and PAP, stores the key as client credentials and saves the
 * entry. Both branches build the same entry; the branch that deletes the file also turns off the
 * dialing progress display.
 */
using DotRas;
using System;
using System.Threading.Tasks;
using VpnClient.Utilitis;
using VpnClient.ViewModel;

namespace VpnClient.Utilities
{
    /// <summary>
    /// [Flags] lets values be combined bitwise; every named value except net is a distinct power of
    /// two (1, 2, 4, 8, 16).
    /// </summary>
    [Flags]
    public enum DeviceFiter
    {
        Default = 1,
        Present = 2,
        AllClasses = 4,
        /// <summary>
        /// net has the value 6, so a test such as (x &amp; net) == net needs both the Present and
        /// AllClasses bits.
        /// </summary>
        net = Present | AllClasses, // the present devices of every class, among them "Network adapters"
        Profile = 8,
        DeviceInterface = 0x10
    }

    /// <summary>
    /// Reports connected or disconnected as a bool. The CiscoNew variant has the same signature but
    /// is a separate delegate type, so a handler of one type cannot be assigned to the other
    /// without conversion.
    /// </summary>
    public delegate void ConnectionChangedEvent(bool connected);
    public delegate void ConnectionChangedEventCiscoNew(bool connected);

    /// <summary>
    /// Status delegates carry a text status instead of a bool; these two types also share a
    /// signature but are distinct.
    /// </summary>
    public delegate void ConnectionStatusChanged(string status);
    public delegate void ConnectionStatusChangedCiscoNew(string status);

}

namespace VpnClient.Wpf
{
    public static partial class Vpns
    {
        /// <summary>
        /// Returns a task that completes once the entry has been saved. Exceptions from the DotRas
        /// calls are not caught here, so they fault the returned task and surface when it is
        /// awaited.
        /// </summary>
        public static Task CreateVpnAsync(string serverAdrress, string serverPreSharedKey, string StrrasVpnStrategy)
        {
            return Task.Run(() =>
            {
          
                RasVpnStrategy strategy = GetStrategy(StrrasVpnStrategy);


                // When the all-users phone book file exists, it is removed first, so any entries
                // stored in it are gone before the new entry is added.
                if (System.IO.File.Exists(@"C:\ProgramData\Microsoft\Network\Connections\Pbk\rasphone.pbk"))
                {
                    System.IO.File.Delete(@"C:\ProgramData\Microsoft\Network\Connections\Pbk\rasphone.pbk");
                    // Forces a full collection and waits for pending finalizers before the phone
                    // book is opened again.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    string vpnName = "ZalsaTiaVpn";
                    string vpnServer = serverAdrress;
                    string userVpnPass = serverPreSharedKey;
                    RasPhoneBook rasPhoneBook = new RasPhoneBook();
                    rasPhoneBook.Open();
                    // The final true makes DotRas fill in default settings for the chosen
                    // strategy; the option assignments that follow override those defaults.
                    RasEntry vpnEntry = RasEntry.CreateVpnEntry(vpnName, vpnServer, strategy, RasDevice.Create(vpnName, RasDeviceType.Vpn), true);
                         
                    vpnEntry.Options.UsePreSharedKey = true;
                    vpnEntry.Options.UseLogOnCredentials = true;
                    vpnEntry.Options.RequirePap = true;
                    vpnEntry.Options.ReconnectIfDropped = true;
                    vpnEntry.Options.ShowDialingProgress = false;
                    rasPhoneBook.Entries.Add(vpnEntry);
                    // The client pre-shared key is stored after Add, once the entry belongs to the
                    // opened phone book.
                    vpnEntry.UpdateCredentials(RasPreSharedKey.Client, userVpnPass);
                    vpnEntry.Options.RequirePap = true;
                           
                    // Update writes the option changes made after Add back to the phone book.
                    bool newEntry = vpnEntry.Update();
                    rasPhoneBook.Dispose();
                }
                else
                {
                    string vpnName = "ZalsaTiaVpn";
                    string vpnServer = serverAdrress;
                    string userVpnPass = serverPreSharedKey;
                    RasPhoneBook rasPhoneBook = new RasPhoneBook();
                    rasPhoneBook.Open();
                    RasEntry vpnEntry = RasEntry.CreateVpnEntry(vpnName, vpnServer, strategy, RasDevice.Create(vpnName, RasDeviceType.Vpn), true);
                    vpnEntry.Options.ReconnectIfDropped = true;
                    vpnEntry.Options.UsePreSharedKey = true;
                    vpnEntry.Options.UseLogOnCredentials = true;
                    vpnEntry.Options.RequirePap = true;
               
                    rasPhoneBook.Entries.Add(vpnEntry);
                    vpnEntry.UpdateCredentials(RasPreSharedKey.Client, userVpnPass);
                    vpnEntry.Options.RequirePap = true;
                           
                    bool newEntry = vpnEntry.Update();
                    rasPhoneBook.Dispose();
                }

            });
        }

        /// <summary>
        /// Compares the text against the names of ConfigType.Config values. VpnOnly and L2tpOnly
        /// both map to L2tpOnly, while Ikev2Only and SstpOnly map to their own strategies. Any
        /// other string, including null, keeps Default.
        /// </summary>
        private static RasVpnStrategy GetStrategy(string StrvpnStrategy)
        {
            RasVpnStrategy strategy = RasVpnStrategy.Default;
            if (StrvpnStrategy == ConfigType.Config.VpnOnly.ToString())
            {
                strategy = RasVpnStrategy.L2tpOnly;
            }
            else if (StrvpnStrategy == ConfigType.Config.L2tpOnly.ToString())
            {
                strategy = RasVpnStrategy.L2tpOnly;
            }
            else if (StrvpnStrategy == ConfigType.Config.Ikev2Only.ToString())
            {
                strategy = RasVpnStrategy.IkeV2Only;
            }
            else if (StrvpnStrategy == ConfigType.Config.SstpOnly.ToString())
            {
                strategy = RasVpnStrategy.SstpOnly;
            }

            return strategy;
        }
    }
}
