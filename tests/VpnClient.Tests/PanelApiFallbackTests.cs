/*
 * Checks that the JsonToClass service methods fall back to a fixed value instead of throwing in
 * four cases: an empty body, a failed status, a body with no element or no JSON, or a port where
 * nothing listens. FixedReply serves one canned status and body on a local port for the length of
 * a using block. ProgramSettings reaches the program's internal settings by reflection so
 * UrlAccounts can point at the same address. That settings object is read once and shared, so a
 * value set in one test stays set for later tests in the same run.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PanelServer;
using VpnClient.Utilitis;
using VpnClient.ViewModel;
using Xunit;

namespace VpnClient.Tests
{
    /// <summary>The fallbacks the screens rely on when a service answers badly or not at all.</summary>
    public class PanelApiFallbackTests
    {
        /// <summary>
        /// Passes only when there is exactly one ArrayNotif holding exactly one Notification with
        /// id 0 and an empty English title. Both fields are compared in one array, so a failure
        /// shows them side by side.
        /// </summary>
        private static void AssertBlank(List<ArrayNotif> notifications)
        {
            Notification blank = Assert.Single(Assert.Single(notifications).Notifications);
            Assert.Equal(new object[] { 0, "" }, new object[] { blank.id, blank.eng_title });
        }

        [Fact]
        public async Task AnEmptyBodyGivesEachMethodsFallback()
        {
            using (FixedReply empty = new FixedReply(200, ""))
            {
                string url = empty.UrlApi;
                // The url argument is host and port with no scheme, while the accounts setting
                // takes the full http address of the same listener.
                ProgramSettings.Set("UrlAccounts", "http://" + url);
                // With status 200 and no body, the fallbacks differ by method: null for lists and
                // account calls, one blank notification, a google.com app setting, an Unknown
                // location and an empty question list.
                Assert.Null(await JsonToClass.GetServersAsync(url, null));
                Assert.Null(await JsonToClass.GetBinanceServersAsync(url, null));
                AssertBlank(await JsonToClass.GetNitificationAsync(url, null));
                AssertBlank(await JsonToClass.GetNitificationIdAsync(url, "1", "Eng", "Dark", null));
                Assert.Equal("google.com", (await JsonToClass.GetAppSettingAsync(url, null))[0].Array[0].app_windows);
                Assert.Equal("Unknown", (await JsonToClass.GetIpLocation(url, null)).countryNameEng);
                Assert.Empty((await JsonToClass.GetQuestions(url, null)).Questions);
                Assert.Null(await JsonToClass.GetLoginAsync(url, "sara", "sara-pass", null));
                Assert.Null(await JsonToClass.GetUpdateAsync(url, null));
                Assert.Null(await JsonToClass.GetProfileAsync(url, null, "sara", "sara-pass"));
                Assert.Null(await JsonToClass.GetLogsAsync(url, null, "sara", "sara-pass"));
                Assert.Null(await JsonToClass.GetSendCodeRecoveryAsync(url, null, "09120000001"));
                Assert.Null(await JsonToClass.GetRequestRecoveryAsync(url, null, "1", "1", "t", ""));
                Assert.Null(await JsonToClass.GetRequestChangePassUserAsync(url, null, "sara", "sara-pass", "09120000001"));
                Assert.Null(await JsonToClass.GetConfirmationChangePassUserAsync(url, null, "sara", "p", "1", "1", "2", "1", "t"));
                Assert.Null(await JsonToClass.GetUpdateAccountAsync(url, null, "sara", "sara-pass"));
            }
        }

        [Fact]
        public async Task AFailedStatusGivesEachMethodsFallback()
        {
            // The body still carries status False under a 500. The questions call and the account
            // methods other than login and update are not checked in this case.
            using (FixedReply failed = new FixedReply(500, "[{\"status\":\"False\"}]"))
            {
                string url = failed.UrlApi;
                Assert.Null(await JsonToClass.GetServersAsync(url, null));
                Assert.Null(await JsonToClass.GetBinanceServersAsync(url, null));
                AssertBlank(await JsonToClass.GetNitificationAsync(url, null));
                AssertBlank(await JsonToClass.GetNitificationIdAsync(url, "1", "Eng", "Dark", null));
                Assert.Equal("google.com", (await JsonToClass.GetAppSettingAsync(url, null))[0].Array[0].app_windows);
                Assert.Equal("Unknown", (await JsonToClass.GetIpLocation(url, null)).countryNameEng);
                Assert.Null(await JsonToClass.GetLoginAsync(url, "sara", "sara-pass", null));
                Assert.Null(await JsonToClass.GetUpdateAsync(url, null));
            }
        }

        /// <summary>
        /// The first body is valid JSON with no element and the second is not JSON at all. Both are
        /// served with status 200 and an application/json content type.
        /// </summary>
        [Theory]
        [InlineData("[]")]
        [InlineData("<html>busy</html>")]
        public async Task AReplyWithNoElementOrThatIsNotJsonGivesTheFallbacks(string body)
        {
            using (FixedReply reply = new FixedReply(200, body))
            {
                string url = reply.UrlApi;
                Assert.Null(await JsonToClass.GetServersAsync(url, null));
                Assert.Null(await JsonToClass.GetBinanceServersAsync(url, null));
                AssertBlank(await JsonToClass.GetNitificationAsync(url, null));
                Assert.Equal("google.com", (await JsonToClass.GetAppSettingAsync(url, null))[0].Array[0].app_windows);
                Assert.Equal("Unknown", (await JsonToClass.GetIpLocation(url, null)).countryNameEng);
                ArrayQuestion questions = await JsonToClass.GetQuestions(url, null);
                // Questions fall back to an object whose status is the string false, not to null.
                Assert.Equal("false", questions.status);
                Assert.Empty(questions.Questions);
            }
        }

        [Fact]
        public async Task AnEmptyServerListIsLeftOut()
        {
            // The "0" member holds two server lists. The empty first list is dropped, so one group
            // remains, keyed by its Config_type "VPN", with one entry whose first server is
            // Germany.
            using (FixedReply reply = new FixedReply(200, "[{\"status\":\"True\",\"0\":[[],[{\"Config_type\":\"VPN\",\"ipName\":\"Germany\"}]]}]"))
            {
                var group = Assert.Single(await JsonToClass.GetServersAsync(reply.UrlApi, null));
                Assert.Equal("VPN", group.Key);
                Assert.Equal("Germany", Assert.Single(group)[0].ipName);
            }
        }

        [Fact]
        public async Task ADeadPortGivesTheFallbacks()
        {
            // Nothing is started on this port, so each call meets a refused connection instead of
            // a reply.
            string url = "127.0.0.1:" + PanelStandIn.FreePort();
            ProgramSettings.Set("UrlAccounts", "http://" + url);
            Assert.Null(await JsonToClass.GetServersAsync(url, null));
            Assert.Null(await JsonToClass.GetLoginAsync(url, "sara", "sara-pass", null));
            Assert.Equal("Unknown", (await JsonToClass.GetIpLocation(url, null)).countryNameEng);
            Assert.Null(await JsonToClass.GetProfileAsync(url, null, "sara", "sara-pass"));
        }
    }

    /// <summary>Answers every request on 127.0.0.1 with one status and body.</summary>
    internal sealed class FixedReply : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public FixedReply(int status, string body)
        {
            UrlApi = "127.0.0.1:" + PanelStandIn.FreePort();
            // HttpListener rejects a prefix that lacks the trailing slash.
            listener.Prefixes.Add("http://" + UrlApi + "/");
            listener.Start();
            // The body is encoded once and written unchanged for every request.
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            new Thread(() =>
            {
                // Serves requests one at a time until Dispose closes the listener, which makes
                // GetContext throw and ends the loop. IsBackground keeps this thread from holding
                // the test process open.
                while (true)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public string UrlApi { get; }

        public void Dispose()
        {
            // Stops the listener and frees the port; the serving thread leaves on its pending
            // GetContext.
            listener.Close();
        }
    }

    /// <summary>
    /// The program's user settings (VpnClient.Properties.Settings is internal). Reached by
    /// reflection: Mono aborts when it reads InternalsVisibleTo from VpnClient.exe, whose WPF
    /// attributes it cannot load.
    /// </summary>
    internal static class ProgramSettings
    {
        /// <summary>
        /// Looked up once per process in the assembly that holds JsonToClass, through the static
        /// Default property of the settings class.
        /// </summary>
        private static readonly object Default = typeof(JsonToClass).Assembly.GetType("VpnClient.Properties.Settings").GetProperty("Default").GetValue(null);

        public static object Get(string name)
        {
            // An unknown name makes GetProperty return null, so Get and Set then throw
            // NullReferenceException. Set also needs a value of the property's own type.
            return Default.GetType().GetProperty(name).GetValue(Default);
        }

        public static void Set(string name, object value)
        {
            Default.GetType().GetProperty(name).SetValue(Default, value);
        }
    }
}
