using System.Net.Sockets;
using System.Threading.Tasks;
using VpnClient.Utilitis;
using Xunit;

namespace VpnClient.Tests
{
    /// <summary>
    /// Rules of the settings screens that run without WPF.
    /// </summary>
    public class SettingsRulesTests
    {
        /// <summary>
        /// Split tunnelling: a host typed with a port is looked up without it, and its route covers
        /// the /16 of its IPv4 address (route.exe takes IPv4 only).
        /// </summary>
        [Fact]
        public async Task AnExceptionHostIsRoutedByTheSixteenOfItsIPv4Address()
        {
            var address = await PublicClass.GetIpHost("localhost:443");
            Assert.Equal(AddressFamily.InterNetwork, address.AddressFamily);
            Assert.Equal("127.0.0.0", PublicClass.CurrectIp(address));
        }
    }
}
