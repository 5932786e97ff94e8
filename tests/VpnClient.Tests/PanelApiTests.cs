/*
 * Runs the client's panel and accounts calls through JsonToClass and PublicClass, with the
 * arguments the windows pass, against a PanelStandIn listening on the loopback address. The
 * constructor starts the server, hands its API address to every call as url, and points the
 * UrlAccounts program setting at its accounts address. Dispose stops the server after each test.
 * Tests that need account state change it first through the server, with Pay or LastCode, and then
 * read the effect back through the client calls. The last test sends a call through a local SOCKS5
 * process and the proxy that ProxyMethods saves.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using PanelServer;
using VpnClient.Utilities;
using VpnClient.Utilitis;
using VpnClient.ViewModel;
using Xunit;

namespace VpnClient.Tests
{
    /// <summary>
    /// Each REST job of the windows, called through JsonToClass as they call it, against the panel
    /// and accounts stand-in on 127.0.0.1.
    /// </summary>
    public class PanelApiTests : IDisposable
    {
        /// <summary>
        /// xUnit builds the class anew for every test, so each test gets its own PanelStandIn and
        /// Dispose stops it; a Pay in one test never reaches another.
        /// </summary>
        private readonly PanelStandIn server = new PanelStandIn();
        private readonly string url;

        public PanelApiTests()
        {
            url = server.UrlApi;
            // The accounts address goes through the process-wide ProgramSettings rather than an
            // argument, so each test instance overwrites it with its own server's address before
            // its test runs.
            ProgramSettings.Set("UrlAccounts", server.UrlAccounts);
        }

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>
        /// Parses the panel's expiry text in exactly this pattern with the invariant culture, so a
        /// reply in any other shape throws FormatException and fails the test instead of being
        /// misread.
        /// </summary>
        private static DateTime Date(string text)
        {
            return DateTime.ParseExact(text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        [Fact]
        public async Task LoginIsUnpaidUntilPaidAndRefusesAWrongPassword()
        {
            // The reply is a list whose first item carries userList; an unpaid account still logs
            // in, with zero time left and an expiry in the past.
            var reply = await JsonToClass.GetLoginAsync(url, "sara", "sara-pass", null);
            User user = reply[0].userList[0];
            Assert.Equal(new[] { "0", "0", "0" }, new[] { user.day, user.hour, user.minute });
            Assert.True(Date(user.expdate) < DateTime.Now);

            // Pay grants 30 days from now, and a few milliseconds pass before the reply is built,
            // so 29 days 23 hours 59 minutes remain and the whole-unit fields read "29" and "23".
            server.Pay("sara", TimeSpan.FromDays(30));
            user = (await JsonToClass.GetLoginAsync(url, "sara", "sara-pass", null))[0].userList[0];
            Assert.Equal(new[] { "29", "23" }, new[] { user.day, user.hour });
            Assert.True(Date(user.expdate) > DateTime.Now.AddDays(29));

            // A wrong password gives a null reply, not an empty list.
            Assert.Null(await JsonToClass.GetLoginAsync(url, "sara", "wrong", null));
        }

        [Fact]
        public async Task ServersComeGroupedByConfigTypeOneRowPerServer()
        {
            var groups = await JsonToClass.GetServersAsync(url, null);
            // The keys come in this fixed order; groups[0] is the OPENVPN group used below.
            Assert.Equal(new[] { "OPENVPN", "IKEV2", "VPN", "CISCO", "OPENCONNECT", "KERIO", "SSTP", "IPSEC", "ShadowSocks" }, groups.Select(g => g.Key));
            // ServerCountryUc shows a row per inner list and reads its first server.
            Assert.Equal(new[] { "Germany 1", "Netherlands" }, groups[0].Select(list => list[0].ipName));
        }

        [Fact]
        public async Task AnOpenVpnServersConfigDownloadsWithItsAddressAndPort()
        {
            // [0] picks the OPENVPN group, ElementAt(1) its second inner list and [0] that list's
            // first server, the Netherlands row.
            Server netherlands = (await JsonToClass.GetServersAsync(url, null))[0].ElementAt(1)[0];
            // A Guid in "N" format gives a fresh file name on each run, so no earlier file is read
            // by mistake.
            string path = Path.Combine(Path.GetTempPath(), "cfg-" + Guid.NewGuid().ToString("N") + ".ovpn");
            try
            {
                // tcp_openvpn is the link to that server's TCP config; the saved text must name
                // its host and port on the remote line and keep auth-user-pass.
                Assert.True(await PublicClass.SaveConfigOpenVpn(netherlands.tcp_openvpn, path));
                string[] lines = File.ReadAllLines(path);
                Assert.Contains("remote nl.vpn.example 1443", lines);
                Assert.Contains("auth-user-pass", lines);
                // A link for a host the server does not know gives false; the same path is reused,
                // so the finally below removes it either way.
                Assert.False(await PublicClass.SaveConfigOpenVpn(url + "/ovpn/nowhere.vpn.example/tcp", path));
            }
            finally
            {
                // File.Delete does not throw for a missing file, so this also works when no save
                // created it.
                File.Delete(path);
            }
        }

        [Fact]
        public async Task BinanceServers()
        {
            var servers = await JsonToClass.GetBinanceServersAsync(url, null);
            // Single throws unless exactly one Binance server came back.
            Assert.Equal("Binance Frankfurt", servers.Single().eng_nameserver);
            Assert.Equal("http://" + url + "/ovpn/bn1.vpn.example/tcp", servers[0].tcp_openvpn);
            Assert.Equal("http://vpn-panel.example/upload/binance.png", servers[0].Photoserver.ToString());
        }

        [Fact]
        public async Task NotificationsAndOneById()
        {
            var all = await JsonToClass.GetNitificationAsync(url, null);
            // all[0] holds every notification, with ids in the order 1 then 2.
            Assert.Equal(new[] { 1, 2 }, all[0].Notifications.Select(n => n.id));

            // Asks for notification "2" by its id; the language and theme arguments travel with
            // the request.
            var one = await JsonToClass.GetNitificationIdAsync(url, "2", "Eng", "Dark", null);
            Assert.Equal("Maintenance", one[0].Notifications.Single().eng_title);
            Assert.Equal("http://vpn-panel.example/upload/maintenance.png", one[0].Notifications[0].Image_notification);
        }

        [Fact]
        public async Task AppSettings()
        {
            // Single fails the test unless the settings array holds exactly one entry.
            AppSetting setting = (await JsonToClass.GetAppSettingAsync(url, null))[0].Array.Single();
            Assert.Equal("http://downloads.example/DL/VpnClient.exe", setting.app_windows);
            Assert.Equal("<p>Use the service lawfully.</p>", setting.eng_rules);
        }

        [Fact]
        public async Task HelpQuestions()
        {
            // GetQuestions returns the wrapper object itself, not a list around it as the calls
            // above do.
            ArrayQuestion questions = await JsonToClass.GetQuestions(url, null);
            Assert.Equal(new[] { "How do I connect?", "How do I renew?" }, questions.Questions.Select(q => q.eng_title));
        }

        [Fact]
        public async Task IpLocationOfTheCaller()
        {
            IpLocation location = await JsonToClass.GetIpLocation(url, null);
            // The server reports the loopback address it saw the call come from.
            Assert.Equal("127.0.0.1", location.ip);
            Assert.Equal("Local network", location.countryNameEng);
        }

        [Fact]
        public async Task UpdateCheck()
        {
            UpdateApp update = (await JsonToClass.GetUpdateAsync(url, null))[0].array.Single();
            // Both ids are numeric strings compared as integers, so "10" counts as newer than "9";
            // int.Parse throws if either is not a whole number.
            Assert.True(int.Parse(update.id) > int.Parse((string)ProgramSettings.Get("VersionId")));
            Assert.Equal("1.1.0", update.version);
        }

        [Fact]
        public async Task ProfileGivesThePhoneOnlyForTheRightPassword()
        {
            // A wrong password still returns a profile object, only with a null phone; the refused
            // proxy below gives null for the whole result.
            Assert.Equal("09120000001", (await JsonToClass.GetProfileAsync(url, null, "sara", "sara-pass")).phone);
            Assert.Null((await JsonToClass.GetProfileAsync(url, null, "sara", "wrong")).phone);
        }

        [Fact]
        public async Task PaymentLogAndItsNextPage()
        {
            allLog first = (await JsonToClass.GetLogsAsync(url, null, "sara", "sara-pass")).all_log[0];
            Assert.Equal(new[] { "F-1001", "F-1002" }, first.data.Select(d => d.name_factor));
            // Created_at stays the panel's text, microseconds included, and is not parsed.
            Assert.Equal("2024-01-01 10:00:00.000000", first.data[0].Created_at);

            // The first page's next_page_url is passed on as is to fetch the second page; null
            // there marks the last page.
            allLog second = (await JsonToClass.GetCustomLogsAsync(url, null, "sara", "sara-pass", first.next_page_url)).all_log[0];
            Assert.Equal(new[] { "F-1003" }, second.data.Select(d => d.name_factor));
            Assert.Null(second.next_page_url);
        }

        [Fact]
        public async Task RecoveryBySmsCodeListsThePhonesAccounts()
        {
            // Status "true" means the code went out; id_user, toke_code and id_account must be
            // sent back with the code.
            RequestRecovery sent = await JsonToClass.GetSendCodeRecoveryAsync(url, null, "09120000001");
            Assert.Equal("true", sent.status);

            // "-2" is the status for a wrong code.
            var wrong = await JsonToClass.GetRequestRecoveryAsync(url, null, "00000", sent.id_user, sent.toke_code, sent.id_account);
            Assert.Equal("-2", wrong.status);

            // LastCode reads the code the server issued to that phone, as the SMS would deliver
            // it.
            var found = await JsonToClass.GetRequestRecoveryAsync(url, null, server.LastCode("09120000001"), sent.id_user, sent.toke_code, sent.id_account);
            // Both accounts on the phone come back in this order, with their passwords.
            Assert.Equal(new[] { "sara", "sara2" }, found.all_clients.Select(c => c.username));
            Assert.Equal("sara-pass", found.all_clients[0].password);
        }

        [Fact]
        public async Task PasswordThenUsernameChangedWithSmsCodes()
        {
            // The request step sends a code to the phone and returns the ids and token that the
            // confirmation needs.
            RequestRecovery asked = await JsonToClass.GetRequestChangePassUserAsync(url, null, "reza", "reza-pass", "09120000003");
            // Mode "2" sets the password to the one given and keeps the username.
            RequestRecovery done = await JsonToClass.GetConfirmationChangePassUserAsync(url, null, "reza", "new-pass", asked.id_user, server.LastCode("09120000003"), "2", asked.id_account, asked.toke_code);
            Assert.Equal("true", done.status);

            // A second request is needed because each confirmation takes a fresh code; it now
            // signs in with the new password.
            asked = await JsonToClass.GetRequestChangePassUserAsync(url, null, "reza", "new-pass", "09120000003");
            // Mode "1" changes the username; the empty password argument leaves the password as it
            // was, as the login below shows.
            done = await JsonToClass.GetConfirmationChangePassUserAsync(url, null, "reza2", "", asked.id_user, server.LastCode("09120000003"), "1", asked.id_account, asked.toke_code);
            Assert.Equal("true", done.status);

            Assert.NotNull(await JsonToClass.GetLoginAsync(url, "reza2", "new-pass", null));
            Assert.Null(await JsonToClass.GetLoginAsync(url, "reza", "reza-pass", null));
        }

        [Fact]
        public async Task AccountUpdate()
        {
            // Ten paid days, less the milliseconds until the reply, leave 9 whole days, hence "9".
            server.Pay("reza", TimeSpan.FromDays(10));
            ArrayUpdateAcount updated = await JsonToClass.GetUpdateAccountAsync(url, null, "reza", "reza-pass");
            ConfirmationRecovery account = updated.findclients.Single();
            Assert.Equal(new[] { "true", "reza", "9", "1" }, new[] { updated.status, account.username, account.expiration_day, account.user_active });
        }

        [Fact]
        public async Task ACallThroughTheSavedSocks5ProxyAndARefusedPassword()
        {
            // ProxyMethods keeps its file paths in static fields, so they are pointed at a
            // temporary folder here and the old values kept in paths are restored in finally.
            string folder = Path.Combine(Path.GetTempPath(), "socks-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string[] paths = { ProxyMethods.proxyListPath, ProxyMethods.proxyPath };
            ProxyMethods.proxyListPath = Path.Combine(folder, "Proxies.Data");
            ProxyMethods.proxyPath = Path.Combine(folder, "Proxy.Data");
            int port = PanelStandIn.FreePort();
            // microsocks runs on a free loopback port and asks for the username and password;
            // Process.Start finds it on PATH.
            Process socks = Process.Start(new ProcessStartInfo("microsocks", "-i 127.0.0.1 -p " + port + " -u vpn -P secret") { UseShellExecute = false });
            try
            {
                // Polls up to 50 times at 100 ms, about 5 seconds, until the port accepts
                // connections; if it never does, the calls below fail instead.
                for (int tries = 0; !Listens(port) && tries < 50; tries++)
                {
                    Thread.Sleep(100);
                }
                // The proxy is saved and read back, so the call goes through what ProxyMethods
                // stored, not through the object built here.
                ProxyMethods.SaveProxy(new MyProxy("1", "127.0.0.1", port, "vpn", "secret"));
                MyProxy saved = ProxyMethods.GetProxy();
                Assert.Equal("09120000001", (await JsonToClass.GetProfileAsync(url, saved, "sara", "sara-pass")).phone);

                // Changing only the password of the read-back proxy makes microsocks refuse the
                // handshake, and the whole profile call then yields null.
                saved.Password = "wrong";
                Assert.Null(await JsonToClass.GetProfileAsync(url, saved, "sara", "sara-pass"));
            }
            finally
            {
                // Kill, then WaitForExit, so the process has ended before the folder is deleted
                // and the paths restored.
                socks.Kill();
                socks.WaitForExit();
                Directory.Delete(folder, true);
                ProxyMethods.proxyListPath = paths[0];
                ProxyMethods.proxyPath = paths[1];
            }
        }

        /// <summary>
        /// True when a TCP connection to the port opens, and the using block closes it at once; a
        /// refused connection raises SocketException and gives false.
        /// </summary>
        private static bool Listens(int port)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
