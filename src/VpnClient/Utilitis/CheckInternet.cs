/*
 * Decides whether the machine can reach the internet, optionally through a SOCKS5 proxy. The HTTP
 * checks form a fallback chain: CheckConnection tries the given URL, then
 * CheckInternetWithRestClient tries Google, then CheckForInternetConnection tries Aparat with a
 * 10-second timeout. The first check that succeeds returns true, and only the last one's failure
 * returns false. Failures along the way are written to the same log file. CheckConnectionAsync
 * stands apart, using an ICMP ping that ignores the proxy.
 */
using MihaZupan;
using RestSharp;
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;


namespace VpnClient.Utilitis
{
    /// <summary>
    /// this class for check firewall for connet interent 
    /// </summary>
    public static class CheckInternet
    {
        /// <summary>
        /// Async methuod for check interent and while check in Background 
        /// </summary>
        /// <param name="URL">is url for send request web serives for know isConnected for Internet</param>
        /// <param name="myProxy">if you use proxy socks5 you must send proxy in this parameter</param>
        /// <returns></returns>
        public static Task<bool> CheckConnection(string URL, ViewModel.MyProxy myProxy)
        {
            // The blocking HttpWebRequest call runs on a thread-pool thread so callers can await
            // the result.
            return Task.Run(() =>
            {

                try
                {
                    if (URL.Contains("https"))
                    {
                        URL = URL.Replace("https", "http");
                    }
                    // This sets a process-wide setting, so it affects every later request in the
                    // application.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(URL);
                    httpWebRequest.Timeout = 3000;
                    httpWebRequest.Credentials = CredentialCache.DefaultNetworkCredentials;
                    HttpWebResponse httpWebResponse;
                    if (myProxy != null)
                    {
                        HttpToSocks5Proxy httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                        httpWebRequest.Proxy = httpToSocks5Proxy;
                    }
                    // GetResponse throws a WebException for 4xx and 5xx statuses, so those go to
                    // the catch block. Only non-error statuses other than 200 (such as 204) reach
                    // the log line below.
                    using (httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                    {
                        if (httpWebResponse.StatusCode == HttpStatusCode.OK) return true;
                        PublicClass.Log("c:/3.txt", " Cause of no internet is:  " + httpWebResponse.StatusCode.ToString());
                    }

                    // A non-200 answer is not treated as failure yet; the check falls through to
                    // the next one in the chain.
                    return CheckInternetWithRestClient("https://www.google.com/", myProxy);

                }
                catch (Exception ex)
                {

                    PublicClass.Log("c:/3.txt", ex.Message);
                    // Timeouts, DNS failures and proxy errors also continue the chain instead of
                    // returning false.
                    return CheckInternetWithRestClient("https://www.google.com/", myProxy);
                }

            });

        }
        /// <summary>
        /// Async methoud checkInternet with pingcheck
        /// </summary>
        /// <param name="url">send my url with send request</param>
        /// <returns>is bool</returns>
        public async static Task<bool> CheckConnectionAsync(string url)
        {
            Ping myPing = new Ping();

            try
            {
                // Waits up to 3000 ms and sends a 32-byte zero payload with TTL 64 and the
                // don't-fragment flag set.
                PingReply reply = await myPing.SendPingAsync(url, 3000, new byte[32], new PingOptions(64, true));

                if (reply.Status == IPStatus.Success)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {

                // An unresolvable or invalid host throws rather than returning a failed status, so
                // it ends up here as false.
                return false;
            }
            finally
            {
                myPing.Dispose();
            }

        }

        /// <summary>
        /// this methoud check interent with RestClient
        /// </summary>
        /// <param name="url"></param>
        /// <param name="myProxy"></param>
        /// <returns></returns>
        public static bool CheckInternetWithRestClient(string url, ViewModel.MyProxy myProxy)
        {
            if (url.Contains("https"))
            {
                url = url.Replace("https", "http");
            }

            RestClient restClient = new RestClient(url);
            RestRequest request = new RestRequest(Method.GET);
            // The 3000 ms timeout is set on the request; the client has no timeout of its own
            // here.
            request.Timeout = 3000;
            HttpToSocks5Proxy httpToSocks5Proxy = null;
            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;


            }
            // A transport failure usually gives a response with StatusCode 0 rather than an
            // exception, so it takes the fallback path below.
            IRestResponse response = restClient.Execute(request);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                return true;
            }
            PublicClass.Log("c:/3.txt", " Cause of no internet is (Google):  " + response.StatusCode.ToString());
            // Passing the URL explicitly means the culture-based default in the next method is not
            // used on this path.
            return CheckForInternetConnection(10000, "https://www.aparat.com/", myProxy);

        }

        /// <summary>
        /// this methoud check interent with webRequest // This second method Chech Internet
        /// </summary>
        /// <param name="timeoutMs"></param>
        /// <param name="url"></param>
        /// <param name="myProxy"></param>
        /// <returns></returns>
        public static bool CheckForInternetConnection(int timeoutMs = 10000, string url = null, ViewModel.MyProxy myProxy = null)
        {
            try
            {

                // The default applies only when url is null. For example, the culture "fa-IR"
                // gives Aparat, "zh-CN" gives Baidu, and "en-US" gives the gstatic endpoint.
                url = url ?? CultureInfo.InstalledUICulture switch
                {
                    { Name: var n } when n.StartsWith("fa") => // Iran
                        "http://www.aparat.com",
                    { Name: var n } when n.StartsWith("zh") => // China
                        "http://www.baidu.com",
                    _ =>
                        "http://www.gstatic.com/generate_204",
                };

                var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                // KeepAlive is false, so each check opens a fresh connection instead of reusing a
                // pooled one.
                httpWebRequest.KeepAlive = false;
                httpWebRequest.Timeout = timeoutMs;
                if (myProxy != null)
                {
                    HttpToSocks5Proxy httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                    httpWebRequest.Proxy = httpToSocks5Proxy;
                }

                // Any response that does not throw counts as online, including the 204 from
                // generate_204.
                using (var response = (HttpWebResponse)httpWebRequest.GetResponse())
                    return true;
            }
            catch
            {
                // Every exception, including error statuses and timeouts, is reported only as
                // false, with no logging.
                return false;
            }
        }

    }
}
