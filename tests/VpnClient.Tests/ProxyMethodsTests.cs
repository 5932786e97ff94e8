/*
 * Checks ProxyMethods' file storage for the proxy list and for the current proxy, with both static
 * paths pointed at a temporary folder for each test and the folder removed afterwards. A list is
 * read with GetProxies, changed in memory and saved by the add, update and delete calls, so each
 * test reads the file back to see what was kept. The assembly attribute turns off parallel runs
 * for every test class, because these static paths, and those set by other classes, would
 * otherwise be overwritten in the middle of a test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using VpnClient.Utilities;
using VpnClient.ViewModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VpnClient.Tests
{
    /// <summary>The SOCKS5 proxy storage behind the proxy screens.</summary>
    public class ProxyMethodsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "proxies-" + Guid.NewGuid().ToString("N"));

        public ProxyMethodsTests()
        {
            Directory.CreateDirectory(folder);
            ProxyMethods.proxyListPath = Path.Combine(folder, "Proxies.Data");
            ProxyMethods.proxyPath = Path.Combine(folder, "Proxy.Data");
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private static MyProxy Proxy(string id, int port)
        {
            // Username and password follow from id, so only the id and the port vary between the
            // proxies made here.
            return new MyProxy(id, "127.0.0.1", port, "user" + id, "pass" + id);
        }

        [Fact]
        public void AddUpdateAndDeleteAreSavedAndReadBack()
        {
            var proxies = ProxyMethods.GetProxies();
            ProxyMethods.AddProxy(Proxy("1", 1080), proxies);
            ProxyMethods.AddProxy(Proxy("2", 1081), proxies);
            ProxyMethods.AddProxy(Proxy("3", 1082), proxies);

            var edited = Proxy("2", 2000);
            edited.Address = "10.0.0.2";
            // The update matches by id: the entry with id "2" keeps its place at index 1 and takes
            // the new address and port.
            ProxyMethods.UpdateProxy(edited, ProxyMethods.GetProxies());
            var read = ProxyMethods.GetProxies();
            Assert.Equal(new[] { "1", "2", "3" }, read.ConvertAll(p => p.Id));
            Assert.Equal("10.0.0.2", read[1].Address);
            Assert.Equal(2000, read[1].Port);

            // By position, then by value: the value comes from a list read earlier.
            ProxyMethods.DeleteProxy(0);
            // After position 0 is deleted the file holds ids 2 and 3; stale is id 3 from a
            // separate read, a different object from the one in list, so the delete must match by
            // value and leave only id 2.
            var stale = ProxyMethods.GetProxies()[1];
            var list = ProxyMethods.GetProxies();
            ProxyMethods.DeleteProxy(ref list, stale);
            read = ProxyMethods.GetProxies();
            Assert.Single(read);
            Assert.Equal("2", read[0].Id);
        }

        [Fact]
        public void DeleteByValueKeepsTheListWhenNothingMatches()
        {
            var proxies = new List<MyProxy> { Proxy("1", 1080) };
            ProxyMethods.Save(proxies);
            // Same id, host and credentials but a different port: nothing matches, so the saved
            // list stays whole.
            var other = Proxy("1", 9999);
            ProxyMethods.DeleteProxy(ref proxies, other);
            Assert.Single(ProxyMethods.GetProxies());
        }

        [Fact]
        public void TheCurrentProxyIsSavedReadAndDeleted()
        {
            // With no file, GetProxy returns null and, unlike GetProxies below, creates no file.
            Assert.Null(ProxyMethods.GetProxy());
            Assert.False(File.Exists(ProxyMethods.proxyPath));

            var current = Proxy("7", 1090);
            ProxyMethods.SaveProxy(current);
            var read = ProxyMethods.GetProxy();
            Assert.True(ProxyMethods.IsContain(current, read));
            // A proxy that differs only in port does not count as contained.
            Assert.False(ProxyMethods.IsContain(Proxy("7", 1091), read));

            ProxyMethods.DeleteProxyFile();
            Assert.Null(ProxyMethods.GetProxy());
        }

        [Fact]
        public void AMissingListFileIsCreatedEmpty()
        {
            Assert.Empty(ProxyMethods.GetProxies());
            // Reading a missing list file creates it, empty.
            Assert.True(File.Exists(ProxyMethods.proxyListPath));
        }

        [Fact]
        public void ADamagedOrForeignFileReadsAsEmpty()
        {
            File.WriteAllBytes(ProxyMethods.proxyListPath, new byte[] { 1, 2, 3, 4 });
            File.WriteAllBytes(ProxyMethods.proxyPath, new byte[] { 1, 2, 3, 4 });
            Assert.Empty(ProxyMethods.GetProxies());
            // A damaged current-proxy file gives an object with a null Address, not null as a
            // missing file does.
            Assert.Null(ProxyMethods.GetProxy().Address);

            // A type outside MyProxy's assembly and the plain types is refused by the binder.
            using (var file = File.Create(ProxyMethods.proxyListPath))
            {
                // Even well-formed BinaryFormatter data must read as an empty list when it holds
                // another type.
                new BinaryFormatter().Serialize(file, new StringBuilder("not a proxy"));
            }
            Assert.Empty(ProxyMethods.GetProxies());
        }
    }
}
