/*
 * Points the static file paths of KillSwitch, ExeptionIpMethods and UserPreferences at a temporary
 * folder for each test and removes the folder afterwards. The kill-switch tests read the apps file
 * as text after awaited and concurrent blocks and allows. The host tests go through GetIps, AddIp
 * and DeleteIp, and the geometry test saves and loads UserPreferences' static fields. The web-icon
 * test serves a fixed body from a FixedReply server, and the last theory formats byte counts under
 * the invariant culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using VpnClient.Utilities;
using VpnClient.Utilitis;
using VpnClient.ViewModel;
using Xunit;

namespace VpnClient.Tests
{
    /// <summary>
    /// The kill-switch apps file, the split-tunnelling hosts, the window geometry and the byte
    /// sizes. netsh is missing here, so the firewall half of the kill switch only logs its failed
    /// start; the apps file must still be kept.
    /// </summary>
    public class StorageAndSizeTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "storage-" + Guid.NewGuid().ToString("N"));

        public StorageAndSizeTests()
        {
            Directory.CreateDirectory(folder);
            KillSwitch.KillSwitchAppsPath = Path.Combine(folder, "KillSwitchApps.txt");
            ExeptionIpMethods.exeptionIpsPath = Path.Combine(folder, "ExeptionIps.Data");
            UserPreferences.preferencesPath = Path.Combine(folder, "UserPreferences.Data");
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public async Task BlockListsTheAppAsNameThenPathAndAllowRemovesIt()
        {
            await KillSwitch.RunKillSwitchBlock("a.exe", @"C:\Apps\a.exe");
            await KillSwitch.RunKillSwitchBlock("b b.exe", @"C:\Program Files\b b.exe");
            // Each app is one line of name, "+++", path and CRLF, in call order; spaces in the
            // name or the path are stored as they are.
            Assert.Equal("a.exe+++C:\\Apps\\a.exe\r\nb b.exe+++C:\\Program Files\\b b.exe\r\n",
                File.ReadAllText(KillSwitch.KillSwitchAppsPath));

            await KillSwitch.RunKillSwitchAllow("a.exe", @"C:\Apps\a.exe");
            Assert.Equal("b b.exe+++C:\\Program Files\\b b.exe\r\n", File.ReadAllText(KillSwitch.KillSwitchAppsPath));

            await KillSwitch.RunKillSwitchAllow("b b.exe", @"C:\Program Files\b b.exe");
            // Allowing the last app leaves an empty file rather than deleting it.
            Assert.Equal("", File.ReadAllText(KillSwitch.KillSwitchAppsPath));
        }

        [Fact]
        public async Task BlocksStartedTogetherAndAgainListEachAppOnce()
        {
            // As Vpns does on disconnect and then on waiting: one unawaited block per app, twice.
            var names = Enumerable.Range(1, 8).Select(i => "app" + i + ".exe").ToList();
            // Two rounds of eight blocks started together must end as eight lines, each app once,
            // so neither concurrent writes nor a repeat may lose or duplicate a line.
            for (int round = 0; round < 2; round++)
            {
                await Task.WhenAll(names.Select(name => KillSwitch.RunKillSwitchBlock(name, @"C:\Apps\" + name)));
            }

            // RemoveEmptyEntries drops the empty item after the final CRLF.
            var lines = File.ReadAllText(KillSwitch.KillSwitchAppsPath).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            // Both sides are sorted because concurrent blocks may finish in any order.
            Assert.Equal(names.Select(name => name + "+++C:\\Apps\\" + name).OrderBy(line => line), lines.OrderBy(line => line));
        }

        [Fact]
        public void HostsAreAddedReadBackAndDeletedByValue()
        {
            // A missing hosts file reads as an empty list.
            Assert.Empty(ExeptionIpMethods.GetIps());

            var hosts = ExeptionIpMethods.GetIps();
            // Ip holds the host's /16 network, stored as given, and the host keeps any port typed
            // with it.
            ExeptionIpMethods.AddIp(new ExeptionIp { Host = "example.org", Ip = "93.184.0.0" }, hosts);
            ExeptionIpMethods.AddIp(new ExeptionIp { Host = "example.net:8080", Ip = "10.1.0.0" }, hosts);
            var read = ExeptionIpMethods.GetIps();
            Assert.Equal(new[] { "example.org", "example.net:8080" }, read.Select(h => h.Host));
            Assert.Equal(new[] { "93.184.0.0", "10.1.0.0" }, read.Select(h => h.Ip));

            // The row's item is a copy from an older list, as in DeleteExeptionIpCommand.
            var fromOlderList = new ExeptionIp { Host = "example.org", Ip = "93.184.0.0" };
            var list = ExeptionIpMethods.GetIps();
            // The item equals a stored entry only by value, so DeleteIp must match by value; both
            // the list handed back and the file are checked.
            ExeptionIpMethods.DeleteIp(ref list, fromOlderList);
            Assert.Equal(new[] { "example.net:8080" }, list.Select(h => h.Host));
            Assert.Equal(new[] { "example.net:8080" }, ExeptionIpMethods.GetIps().Select(h => h.Host));

            // Bytes that are not valid data read as an empty list, not as an exception.
            File.WriteAllBytes(ExeptionIpMethods.exeptionIpsPath, new byte[] { 1, 2, 3, 4 });
            Assert.Empty(ExeptionIpMethods.GetIps());
        }

        [Fact]
        public void AMissingIconFileIsNotLocked()
        {
            // Save and SaveImageFromWeb write the first file unless this answers locked. Mono does
            // not refuse a second open of a file held for writing, so only this side is seen here.
            Assert.False(PublicClass.IsFileLocked(new FileInfo(Path.Combine(folder, "IconConfig.png"))));
        }

        [Fact]
        public void AServersIconFromTheWebIsOnDiskWhenItsPathIsReturned()
        {
            // 200000 'x' characters, one byte each, so the saved file's length can be compared to
            // the string's length.
            string body = new string('x', 200000);
            using (FixedReply icon = new FixedReply(200, body))
            {
                string path = Path.Combine(folder, "IconCountry.png");
                // The first path comes back, and that file must already hold the whole body when
                // the call returns.
                Assert.Equal(path, PublicClass.SaveImageFromWeb("http://" + icon.UrlApi + "/de.png", path, Path.Combine(folder, "IconCountry1.png")));
                Assert.Equal(body.Length, new FileInfo(path).Length);
            }
        }

        [Fact]
        public void WindowGeometryIsZeroUntilSavedThenReadBack()
        {
            // 500 is set first, so reading zeros after Load shows Load reset the fields when
            // nothing was saved.
            UserPreferences._windowHeight = 500;
            UserPreferences.Load();
            Assert.Equal(new double[] { 0, 0, 0, 0 }, Geometry());

            UserPreferences._windowHeight = 612.5;
            UserPreferences._windowWidth = 380;
            UserPreferences._windowTop = 40;
            UserPreferences._windowLeft = -1920;
            UserPreferences.Save();
            // Every field is set to 1, so the second Load must read the saved values; the
            // fractional and negative values have to survive the round trip.
            UserPreferences._windowHeight = UserPreferences._windowWidth = UserPreferences._windowTop = UserPreferences._windowLeft = 1;
            UserPreferences.Load();
            Assert.Equal(new double[] { 612.5, 380, 40, -1920 }, Geometry());
        }

        private static double[] Geometry()
        {
            return new[] { UserPreferences._windowHeight, UserPreferences._windowWidth, UserPreferences._windowTop, UserPreferences._windowLeft };
        }

        /// <summary>
        /// Worked cases: 1536 bytes is 1.5 KB; 5 MiB plus 300 KiB is 5550080 bytes, 5.2929 MB,
        /// shown as 5.29; 1048575 bytes and long.MaxValue, each just below a whole larger unit, are
        /// expected as "1 MB" and "8 EB" at zero decimals.
        /// </summary>
        [Theory]
        [InlineData(0L, 0, "0 Bytes")]
        [InlineData(1023L, 2, "1023 Bytes")]
        [InlineData(1024L, 0, "1 KB")]
        [InlineData(1536L, 1, "1.5 KB")]
        [InlineData(1048575L, 0, "1 MB")]
        [InlineData(5L * 1024 * 1024 + 300 * 1024, 2, "5.29 MB")]
        [InlineData(3L * 1024 * 1024 * 1024, 0, "3 GB")]
        [InlineData(2L * 1024 * 1024 * 1024 * 1024, 0, "2 TB")]
        [InlineData(7L * 1024 * 1024 * 1024 * 1024 * 1024, 0, "7 PB")]
        [InlineData(long.MaxValue, 0, "8 EB")]
        public void ToPrettySizePicksTheLargestWholeUnit(long bytes, int decimals, string expected)
        {
            var culture = CultureInfo.CurrentCulture;
            // The invariant culture fixes the decimal point as "."; finally puts the old culture
            // back, so later tests on this thread keep theirs.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal(expected, AutoByteSize.ToPrettySize(bytes, decimals));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
