/*
 * Gathers static helpers that the client shares: image conversion and saving, file downloads,
 * traffic counters for network interfaces, process lookup and termination, a text log,
 * serialization of notification lists, DPAPI password protection, and DNS and route changes.
 * GetLocalActiveNetworkAdaptor is the starting point for SetDNS, UnsetDNS and GetDefaultGetway,
 * and each of them does nothing when it returns null. Many failures are caught and either logged
 * through Log or turned into a neutral value such as 0, null, false or an empty list.
 * BadStatusCodeCounter is the one piece of shared mutable state, and CheckStatusCode raises it.
 */
using DotRas;
using MihaZupan;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using VpnClient.ViewModel;

namespace VpnClient.Utilitis
{
    public static class PublicClass
    {

        /// <summary>
        /// Counts the responses that CheckStatusCode treats as gateway, availability or timeout
        /// failures; nothing in this class resets it.
        /// </summary>
        public static int BadStatusCodeCounter;

      

        /// <summary>
        /// The text must match the pattern exactly: four-digit year, two-digit month and day,
        /// 24-hour clock, with these separators. Any other shape throws FormatException, which is
        /// not caught.
        /// </summary>
        public static DateTime StringConvertToDateTime(string str)
        {
            return
                DateTime.ParseExact(str, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        }

        public static BitmapImage GetImageFromString(string str)
        {
            // The input must be Base64; invalid text makes Convert throw FormatException.
            var b = Convert.FromBase64String(str);

            var image = new BitmapImage();

            using (var mem = new MemoryStream(b))
            {
                image.BeginInit();
                // OnLoad makes EndInit decode the whole stream at once, which is why the image
                // stays usable after the MemoryStream is disposed at the end of the using block.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = mem;
                image.EndInit();
            }

            return image;
        }

        public static byte[] GetBytesFromStream(Stream sourceStream)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Copies from the stream's current position to its end, so a stream that has
                // already been read to the end gives an empty array.
                sourceStream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }


        public static byte[] GetImageToByte(BitmapImage imageSource)
        {
            byte[] data;
            // Re-encodes the image as JPEG, so the bytes are lossy JPEG whatever format the source
            // had.
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(imageSource));
            using (MemoryStream ms = new MemoryStream())
            {
                encoder.Save(ms);
                data = ms.ToArray();
            }
            return data;
        }

        /// <summary>
        /// Writes PNG to filePath unless IsFileLocked reports it as locked, in which case it writes
        /// to filePath2; the return value tells the caller which path now holds the image.
        /// filePath2 itself is not checked for a lock.
        /// </summary>
        public static string Save(BitmapImage image, string filePath, string filePath2)
        {
            if (!IsFileLocked(new FileInfo(filePath)))
            {
                BitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));

                // FileMode.Create truncates an existing file, and FileShare.Read lets other
                // readers open it during the write.
                using (FileStream filestream = System.IO.File.Open(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                    encoder.Save(filestream);
                return filePath;
            }

            else
            {
                BitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));

                using (FileStream filestream = System.IO.File.Open(filePath2, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                    encoder.Save(filestream);
                return filePath2;
            }

        }

        /// <summary>
        /// Treats a file as locked when it exists but cannot be opened for exclusive writing; a
        /// missing file counts as unlocked. Only IOException is turned into true, so other
        /// exceptions, such as UnauthorizedAccessException for a read-only file, reach the caller.
        /// </summary>
        public static bool IsFileLocked(FileInfo file)
        {
            if (!file.Exists)
                return false;
            try
            {
                using (FileStream stream = file.Open(FileMode.Open, FileAccess.Write, FileShare.None))
                {
                    stream.Close();
                }
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                return true;
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// Uses the same fallback as Save: it downloads to path1 unless that file is locked,
        /// otherwise to path2. A WebException is only logged, so the path that is returned may not
        /// hold a complete file.
        /// </summary>
        public static string SaveImageFromWeb(string url, string path1, string path2)
        {
            Log(GetCurrentDirectori() + "\\logVpnInfoo.txt", "Downloading img Methoud Time:" + DateTime.Now.ToString());
            if (!IsFileLocked(new FileInfo(path1)))
            {
                Log(GetCurrentDirectori() + "\\logVpnInfoo.txt", "Downloading 2 img Methoud Time:" + DateTime.Now.ToString());
                using (WebClient client = new WebClient())
                {
                    try
                    {
                        client.DownloadFile(new Uri(url), path1);
                    }
                    catch (WebException ex)
                    {
                        Log(GetCurrentDirectori() + "\\logVpnInfoo.txt", "Eror: " + ex.Message);
                    }
                }
                Log(GetCurrentDirectori() + "\\logVpnInfoo.txt", "Downloaded img Methoud Time:" + DateTime.Now.ToString());
                return path1;
            }
            else
            {
                Log(GetCurrentDirectori() + "\\logVpnInfoo.txt", "Downloading 2 img Methoud Time:" + DateTime.Now.ToString());
                using (WebClient client = new WebClient())
                {
                    try
                    {
                        client.DownloadFile(new Uri(url), path2);
                    }
                    catch (WebException ex)
                    {
                        Log(GetCurrentDirectori() + "\\logVpnInfoo.txt", "Eror: " + ex.Message);
                    }
                }
                Log(GetCurrentDirectori() + "\\logVpnInfoo.txt", "Downloaded img Methoud Time:" + DateTime.Now.ToString());
                return path2;
            }

        }

        /// <summary>
        /// Asks FileHandler.ProcessHandler which processes hold the file, then passes the name of
        /// each one whose MachineName is "." (the local machine) to localProcessKill.
        /// </summary>
        public static void UnlickFile(string path)
        {
            List<Process> Lockers = new List<Process>();
            Lockers = FileHandler.ProcessHandler.WhoIsLocking(path);
            foreach (var item in Lockers)
            {
                if (item.MachineName == ".")
                    FileHandler.ProcessHandler.localProcessKill(item.ProcessName);

            }
        }

        /// <summary>
        /// Runs the download on the thread pool and reports success as true; any exception is
        /// logged and gives false.
        /// </summary>
        public static Task<bool> SaveConfigOpenVpn(string url, string path)
        {
            return Task.Run(() =>
            {
                try
                {
                    // These ServicePointManager settings apply to the whole process, so they also
                    // affect every later WebClient request and limit HTTPS to TLS 1.2.
                    ServicePointManager.Expect100Continue = true;
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    if (!url.Contains("http"))
                    {
                        url = "http://" + url;
                    }

                    using (var client = new WebClient())
                    {
                        client.DownloadFile(url, path);

                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Log(GetCurrentDirectori() + "\\logVpnInfoo.txt", "Eror: " + ex.Message);
                    return false;
                }

            });
        }

        /// <summary>
        /// Returns {received, sent} as the interface's cumulative IPv4 byte counters; any exception
        /// gives {0, 0}.
        /// </summary>
        public static long[] Statistics(System.Net.NetworkInformation.NetworkInterface networkInterface)
        {
            try
            {
                long receivedBytes = 0;

                long sentBytes = 0;
                receivedBytes = receivedBytes + networkInterface.GetIPv4Statistics().BytesReceived;
                sentBytes = sentBytes + networkInterface.GetIPv4Statistics().BytesSent;

                return new long[] { receivedBytes, sentBytes };
            }
            catch (Exception)
            {
                return new long[] { 0, 0 };
            }

        }

        /// <summary>
        /// Sums the counters over every given interface. An empty array gives {0, 0}, and a failure
        /// on any one interface discards the partial sums and also returns {0, 0}.
        /// </summary>
        public static long[] Statistics(System.Net.NetworkInformation.NetworkInterface[] networkInterfaces)
        {
            try
            {
                long receivedBytes = 0;

                long sentBytes = 0;
                foreach (var networkInterface in networkInterfaces)
                {
                    receivedBytes = receivedBytes + networkInterface.GetIPv4Statistics().BytesReceived;
                    sentBytes = sentBytes + networkInterface.GetIPv4Statistics().BytesSent;

                }

                return new long[] { receivedBytes, sentBytes };
            }
            catch (Exception)
            {
                return new long[] { 0, 0 };
            }

        }

        /// <summary>
        /// Delta form: subtracts earlier totals (oldNumber1 for received, oldNumber2 for sent). For
        /// example, an earlier received total of 1000 and a current sum of 1500 give 500.
        /// Exceptions are not caught here.
        /// </summary>
        public static long[] Statistics(long oldNumber1, long oldNumber2, System.Net.NetworkInformation.NetworkInterface[] networkInterfaces)
        {
            long receivedBytes = 0;

            long sentBytes = 0;
            foreach (var networkInterface in networkInterfaces)
            {
                receivedBytes = receivedBytes + networkInterface.GetIPv4Statistics().BytesReceived;
                sentBytes = sentBytes + networkInterface.GetIPv4Statistics().BytesSent;

            }

            return new long[] { receivedBytes - oldNumber1, sentBytes - oldNumber2 };
        }

        /// <summary>
        /// Single-interface form of the same delta; if the counters are now below the old values,
        /// the result is negative.
        /// </summary>
        public static long[] Statistics(long oldNumber1, long oldNumber2, System.Net.NetworkInformation.NetworkInterface networkInterface)
        {
            long receivedBytes = 0;

            long sentBytes = 0;
            receivedBytes = receivedBytes + networkInterface.GetIPv4Statistics().BytesReceived;
            sentBytes = sentBytes + networkInterface.GetIPv4Statistics().BytesSent;



            return new long[] { receivedBytes - oldNumber1, sentBytes - oldNumber2 };
        }

        /// <summary>
        /// Directory of the executing assembly; if reading Location throws, it falls back to the
        /// directory of the process's main module.
        /// </summary>
        public static string GetCurrentDirectori()
        {
            try
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            catch (Exception)
            {
                return Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            }
        }

        /// <summary>
        /// Extension method on string. It cuts the text at the first colon, so "host:443" pings
        /// "host", waits up to 2000 ms and returns the round-trip time in milliseconds. A
        /// non-success status, a null reply and any exception all give 0.
        /// </summary>
        public static Task<long> Ping(this string address)
        {

            return Task.Run(() =>
            {
                try
                {
                    if (address.Contains(":"))
                    {
                        address = address.Substring(0, address.IndexOf(":"));
                    }
                    long pingTime = 0;
                    Ping myPing = new Ping();
                    PingReply reply = myPing.Send(address, 2000);
                    if (reply != null)
                    {
                        if (reply.Status == IPStatus.Success)
                        {
                            pingTime = reply.RoundtripTime;
                        }
                    }

                    return pingTime;
                }
                catch (Exception)
                {

                    return 0;
                }
            });


        }

        /// <summary>
        /// Counts 502, 503, 504, 408 and the value 0 as bad; any other code leaves the counter
        /// unchanged.
        /// </summary>
        public static void CheckStatusCode(HttpStatusCode statusCode)
        {
            if (statusCode == HttpStatusCode.BadGateway ||
                statusCode == HttpStatusCode.ServiceUnavailable ||
                statusCode == HttpStatusCode.GatewayTimeout ||
                statusCode == HttpStatusCode.RequestTimeout ||
                statusCode == 0)
            {
                BadStatusCodeCounter++;
            }
        }
        /// <summary>
        /// Serializes the list to XML bytes with DataContractSerializer; ConvertByteArrayToList
        /// reads them back with a serializer for the same type.
        /// </summary>
        public static byte[] ConvertListToByteArray(List<NotificationSeen> notificationSeens)
        {


            byte[] notifay = null;
            var serializer = new DataContractSerializer(typeof(List<NotificationSeen>));
            using (var ms = new MemoryStream())
            {
                serializer.WriteObject(ms, notificationSeens);
                notifay = ms.ToArray();
            }

            return notifay;
        }

        /// <summary>
        /// Bytes that fail to deserialize give an empty list instead of an exception, but a null
        /// array still throws at Write, which is outside the try.
        /// </summary>
        public static List<NotificationSeen> ConvertByteArrayToList(byte[] bytes)
        {


            MemoryStream mem = new MemoryStream();
            var serializer = new DataContractSerializer(typeof(List<NotificationSeen>));
            mem.Write(bytes, 0, bytes.Length);
            // Rewinds to the start so that ReadObject reads the bytes that were just written.
            mem.Position = 0;
            try
            {
                return serializer.ReadObject(mem) as List<NotificationSeen>;
            }
            catch (Exception)
            {

                return new List<NotificationSeen>();
            }


        }

        /// <summary>
        /// Matches ProcessName exactly (case-sensitive, without ".exe") and kills every match,
        /// including the current process if its name matches. A Kill failure, such as access
        /// denied, propagates and stops the remaining kills.
        /// </summary>
        public static void KillApp(string applicationName)
        {
            Process[] proceses = Process.GetProcesses();

            var list = proceses.Where(pr => pr.ProcessName == applicationName).ToList();


            list.ForEach(p => p.Kill());

        }

        /// <summary>
        /// Number of running processes whose ProcessName equals the given name.
        /// </summary>
        public static int ExistAppInProcessor(string applicationName)
        {
            Process[] proceses = Process.GetProcesses();

            var list = proceses.Where(pr => pr.ProcessName == applicationName).ToList();

            return list.Count;

        }

        /// <summary>
        /// True only when more than one process has the name, so a process that checks its own name
        /// sees true when a second instance is running.
        /// </summary>
        public static bool IsAppRun(string applicationName)
        {
            Process[] proceses = Process.GetProcesses();

            var list = proceses.Where(pr => pr.ProcessName == applicationName).ToList();
            if (list.Count > 1)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Appends one line made of the local time, four spaces and the text. Any exception, such
        /// as a locked file, is swallowed, so a logging failure does not reach the caller.
        /// </summary>
        public static void Log(string path, string str)
        {
            try
            {
                System.IO.File.AppendAllText(path, DateTime.Now.ToString() + "    " + str + Environment.NewLine);
            }
            catch (Exception)
            {

                return;
            }
            
        }

        /// <summary>
        /// Returns the first Wi-Fi or Ethernet interface that is up, has at least one gateway and
        /// has an IPv4 unicast address whose preferred lifetime is not uint.MaxValue. It returns
        /// null when no interface qualifies or enumeration throws.
        /// </summary>
        public static NetworkInterface GetLocalActiveNetworkAdaptor()
        {
            try
            {
                var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

                for (int i = 0; i < networkInterfaces.Length; i++)
                {
                    var netI = networkInterfaces[i];
                    if ((netI.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ||
                      netI.NetworkInterfaceType == NetworkInterfaceType.Ethernet) &&
                      netI.OperationalStatus == OperationalStatus.Up)
                    {
                        // The Where ignores the address and tests only the interface's gateway
                        // count, so it passes either all of the addresses or none.
                        foreach (var address in netI.GetIPProperties().UnicastAddresses.Where(x => netI.GetIPProperties().GatewayAddresses.Count > 0))
                        {
                            if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                if (address.AddressPreferredLifetime != uint.MaxValue)
                                {
                                    return netI;
                                }
                            }
                        }
                    }
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the last non-empty segment after splitting on backslash and slash. For example,
        /// "a/b\c.ovpn" gives "c.ovpn" and "x/y/" gives "y". A null path, or one with no segments,
        /// gives "None".
        /// </summary>
        public static string GetNameUrl(string path)
        {
            if (path == null)
            {
                return "None";
            }
            string[] parts = path.Split(new string[] { "\\", "/" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++)
            {
                if (i == parts.Length - 1)
                {
                    return parts[i];
                }
            }
            return "None";

        }

        /// <summary>
        /// The returned task completes as soon as DownloadFileAsync has been called, not when the
        /// download finishes; the end of the download is reported through eventHandler.
        /// </summary>
        public static Task SaveUri(Uri file, string path, AsyncCompletedEventHandler eventHandler)
        {
            return Task.Run(() =>
            {
                using (var client = new WebClient())
                {
                    if (eventHandler != null)
                        client.DownloadFileCompleted += eventHandler;
                    client.DownloadFileAsync(file, path);
                }
            });
        }

        /// <summary>
        /// Sends value as a "file" query-string parameter. The progress handler is attached only
        /// when eventHandler is not null.
        /// </summary>
        public static Task SaveUri(Uri file, string path, AsyncCompletedEventHandler eventHandler, DownloadProgressChangedEventHandler progressChangedEventArgs, string value)
        {
            return Task.Run(() =>
            {
                using (var client = new WebClient())
                {
                    client.QueryString.Add("file", value);
                    if (eventHandler != null)
                    {
                        client.DownloadFileCompleted += eventHandler;
                        client.DownloadProgressChanged += progressChangedEventArgs;
                    }
                    client.DownloadFileAsync(file, path);

                }
            });

        }

        /// <summary>
        /// Serializes the object graph with BinaryFormatter; a type that is not marked serializable
        /// throws SerializationException.
        /// </summary>
        public static byte[] GetFileBytes(object file)
        {
            byte[] objectFileInBytes = null;

            using (var ms = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(ms, file);
                objectFileInBytes = ms.ToArray();
            }

            return objectFileInBytes;
        }

        /// <summary>
        /// Recursive total of the file lengths in d and all of its subdirectories; access errors on
        /// any folder propagate to the caller.
        /// </summary>
        public static long DirSize(DirectoryInfo d)
        {
            long size = 0;
            // Add file sizes.
            FileInfo[] fis = d.GetFiles();
            foreach (FileInfo fi in fis)
            {
                size += fi.Length;
            }
            // Add subdirectory sizes.
            DirectoryInfo[] dis = d.GetDirectories();
            foreach (DirectoryInfo di in dis)
            {
                size += DirSize(di);
            }
            return size;
        }

        /// <summary>
        /// Parses the date with current-culture rules. It returns true only when the date is at
        /// least a whole day in the past, because TimeSpan.Days truncates toward zero: 23 hours
        /// past gives Days 0 and false, while 25 hours past gives -1 and true. Parse errors are
        /// logged and count as not expired. The log path here is relative to the working directory,
        /// not the assembly directory.
        /// </summary>
        public static bool IsUserExpired(string dateTime)
        {
            try
            {
                DateTime now = DateTime.Now;
                DateTime dt = DateTime.Parse(dateTime);
                var result1 = dt - now;
                PublicClass.Log("logVpnInfoo.txt", "time has left is  " + result1.Days.ToString() + " Days");
                if (result1.Days < 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                PublicClass.Log("logVpnInfoo.txt", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The saved password is kept encrypted for the current Windows user (DPAPI).
        /// </summary>
        public static string ProtectPassword(string password)
        {
            // Uses no extra entropy, so UnprotectPassword must also pass null; Base64 makes the
            // encrypted bytes storable as text. A null password throws.
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// Reads a password saved by ProtectPassword; anything else, such as the empty default,
        /// reads as "".
        /// </summary>
        public static string UnprotectPassword(string saved)
        {
            // Both Base64 errors and DPAPI failures, such as data protected by a different user,
            // end up in the catch.
            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(saved), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Finds the WMI Win32_NetworkAdapterConfiguration instance whose Description matches the
        /// active adapter and sets its DNS list to the single given server, replacing any earlier
        /// entries. It returns quietly when there is no active adapter; WMI errors are not caught.
        /// </summary>
        public static void SetDNS(string DnsString)
        {
            var DNS = new string[] { DnsString };

            var adapter = GetLocalActiveNetworkAdaptor();
            if (adapter == null) return;

            var mc = new ManagementClass("Win32_NetworkAdapterConfiguration");

            var moc = mc.GetInstances();

            foreach (ManagementObject item in moc)
            {
                // Only IP-enabled configurations are compared, and Description is what links the
                // .NET NetworkInterface to the WMI object.
                if ((bool)item["IPEnabled"])
                {
                    if (item["Description"].ToString().Equals(adapter.Description))
                    {
                        var setDNS = item.GetMethodParameters("SetDNSServerSearchOrder");

                        if (setDNS != null)
                        {
                            setDNS["DNSServerSearchOrder"] = DNS;
                            item.InvokeMethod("SetDNSServerSearchOrder", setDNS, null);
                        }

                    }
                }
            }


        }

        /// <summary>
        /// Same lookup as SetDNS, but it passes null as the server list, which makes the adapter
        /// use automatically obtained DNS servers again.
        /// </summary>
        public static void UnsetDNS()

        {
            var adapter = GetLocalActiveNetworkAdaptor();
            if (adapter == null) return;

            var mc = new ManagementClass("Win32_NetworkAdapterConfiguration");

            var moc = mc.GetInstances();

            foreach (ManagementObject item in moc)
            {
                if ((bool)item["IPEnabled"])
                {
                    if (item["Description"].ToString().Equals(adapter.Description))
                    {
                        var setDNS = item.GetMethodParameters("SetDNSServerSearchOrder");

                        if (setDNS != null)
                        {
                            setDNS["DNSServerSearchOrder"] = null;
                            item.InvokeMethod("SetDNSServerSearchOrder", setDNS, null);
                        }

                    }
                }
            }


        }

        public static IPAddress GetDefaultGetway()
        {
            var ectiveAdapter = GetLocalActiveNetworkAdaptor();
            if (ectiveAdapter == null) return null;
            var gatewayCollection = ectiveAdapter.GetIPProperties().GatewayAddresses;


            foreach (var gatewayIp in gatewayCollection)
            {
                if (gatewayIp.Address.ToString().StartsWith("1"))
                {
                    return gatewayIp.Address.MapToIPv4();
                }
            }
            return null;

        }

        /// <summary>
        /// Resolves the host part and returns its first IPv4 address. A failed lookup, or a result
        /// with no IPv4 address (First throws), gives new IPAddress(0), which is 0.0.0.0.
        /// </summary>
        public static Task<IPAddress> GetIpHost(string host)
        {
            return Task.Run(() =>
            {
                try
                {
                    return System.Net.Dns.GetHostAddresses(RemovePortFromString(host)).First(a => a.AddressFamily == AddressFamily.InterNetwork);
                }
                catch (Exception)
                {

                    return new IPAddress(0);
                }

            });
        }

        /// <summary>
        /// Cuts the text at the first colon, so "vpn.host:1194" becomes "vpn.host"; text without a
        /// colon is returned unchanged.
        /// </summary>
        private static string RemovePortFromString(string input)
        {
            int colonIndex = input.IndexOf(":");
            if (colonIndex != -1)
            {
                input = input.Substring(0, colonIndex);
            }
            return input;
        }

        public static void AddRoute(IPAddress hostIp, IPAddress defultGetwayIp)
        {
            try
            {

                var destinationIp = CurrectIp(hostIp);
                var sb = new StringBuilder();
                sb.Append("/C route -p ADD ");
                sb.Append(destinationIp);
                sb.Append(" Mask ");
                sb.Append(" 255.255.0.0 ");
                sb.Append(defultGetwayIp.ToString());

                RunCommandCmd(sb.ToString());

            }
            catch (Exception ex)
            {
                Log(GetCurrentDirectori() + "\\logVpnInfoo.txt", "Eror: " + ex.Message);
                throw;
            }



        }

        /// <summary>
        /// Text that does not parse as an IP address is ignored, so only a parsed address is placed
        /// on the command line. To remove a route made by AddRoute, the caller has to pass the
        /// network text that CurrectIp produced, not the host address.
        /// </summary>
        public static void DeleteRoute(string hostIp)
        {
            IPAddress parsedIp;
            if (!IPAddress.TryParse(hostIp, out parsedIp)) return;

            var sb = new StringBuilder();
            sb.Append("/C route delete ");
            sb.Append(hostIp);

            RunCommandCmd(sb.ToString());
        }

        public static string CurrectIp(IPAddress iPAddress)
        {
            var cuurectIp = new StringBuilder();

            var octis = iPAddress.ToString().Split('.');

            if (octis != null)
            {
                for (int i = 0; i < 2; i++)
                {
                    cuurectIp.Append(octis[i]);
                    cuurectIp.Append(".");
                }
                cuurectIp.Append("0.0");
            }




            return cuurectIp.ToString();
        }

        /// <summary>
        /// Starts cmd.exe hidden and returns at once, without waiting for it to exit or reading its
        /// output; disposing the Process object does not stop the command.
        /// </summary>
        public static void RunCommandCmd(string strArgs)
        {
            var process = new Process();
       
            var startInfo = new ProcessStartInfo();

            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.RedirectStandardInput = false;
            startInfo.RedirectStandardOutput = false;
            startInfo.CreateNoWindow = true;
            startInfo.FileName = "cmd.exe";
            startInfo.Arguments = strArgs.ToString();




            process.StartInfo = startInfo;

            process.Start();
            process.Dispose();
        }
    }
}
