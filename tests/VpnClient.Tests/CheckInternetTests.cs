using System;
using System.Threading.Tasks;
using PanelServer;
using VpnClient.Utilitis;
using VpnClient.ViewModel;
using Xunit;

namespace VpnClient.Tests
{
    /// <summary>The splash's internet check, which probes the panel's /login page.</summary>
    public class CheckInternetTests
    {
        [Fact]
        public async Task TrueAgainstThePanelLoginPageFalseWhenNothingListens()
        {
            using (PanelStandIn server = new PanelStandIn())
            {
                // The splash checks again and again: each check gives its connection back.
                for (int i = 0; i < 4; i++)
                {
                    Assert.True(await CheckInternet.CheckConnection("http://" + server.UrlApi + "/login", null));
                }
            }

            // Its later probes (google, aparat) go through the saved proxy, where nothing listens.
            int dead = PanelStandIn.FreePort();
            MyProxy proxy = new MyProxy("1", "127.0.0.1", dead, "vpn", "secret");
            Assert.False(await CheckInternet.CheckConnection("http://127.0.0.1:" + dead + "/login", proxy));
        }
    }
}
