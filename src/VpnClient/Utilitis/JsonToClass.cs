/*
 * Each public method runs a blocking request on a thread-pool task through a matching
 * Api.Validation* call, which receives the URL and proxy. It then parses the reply body with
 * RestSharp's JsonSerializer into the reply type. Methods differ in what they do on failure: some
 * give null, some give a built placeholder, and a few let an exception fault the returned task.
 * The "Closing" log line is written only on the path that returns the parsed reply, so a log with
 * an "Opening" line and no "Closing" line marks a fallback or a failure. No state is kept between
 * calls, and calls can be made in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Microsoft.Win32;
using RestSharp;
using RestSharp.Serialization.Json;
using VpnClient.ViewModel;


// ReSharper disable LocalizableElement

namespace VpnClient.Utilitis
{
    /// <summary>
    /// Holds no fields, so calls share nothing through this class. Every call builds its own
    /// JsonSerializer and its own fallback objects, so callers may change a returned placeholder
    /// without affecting later calls.
    /// </summary>
    public static class JsonToClass
    {
        /// <summary>
        /// Deserialize that gives null for a body that cannot be parsed, so the caller's fallback
        /// is returned instead of the task faulting.
        /// </summary>
        private static T TryDeserialize<T>(JsonSerializer deserial, IRestResponse response) where T : class
        {
            // The catch takes every exception type, so any failure raised inside Deserialize gives
            // null, not only malformed JSON.
            try
            {
                return deserial.Deserialize<T>(response);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Runs on the thread pool and returns the servers grouped by config type. Returns null
        /// when the body is empty or cannot be parsed, no response arrived, or there is no first
        /// element whose status is "True".
        /// </summary>
        public static Task<List<IGrouping<string, List<Server>>>> GetServersAsync(string urlApi,MyProxy myProxy)
        {
            return Task.Run(() =>
            {
                PublicClass.Log("logVpnInfoo.txt", " Opening GetServerMethoud ");

                // The request runs synchronously on the pool thread, so the task completes only
                // after the call returns or fails. An exception thrown by this call faults the
                // returned task, because nothing here catches it.
                IRestResponse response = Api.ValidationServers(urlApi, myProxy);

                // This runs before any content check. If it throws, the task faults and neither
                // null nor a list is returned.
                PublicClass.CheckStatusCode(response.StatusCode);

                // RestSharp reports StatusCode 0 when no HTTP response was received, for example
                // on a timeout or a refused connection. In that case null is returned even if
                // Content is not empty.
                if (response.Content == "" || response.StatusCode == 0)
                {
                    return null;
                }

                JsonSerializer deserial = new JsonSerializer();

                var msgHistory = TryDeserialize<List<ArrayServer>>(deserial, response);
                // The status compare is case-sensitive, so "true" or "TRUE" from the service
                // counts as a failure, as does a reply with no element or one that cannot be
                // parsed.
                if (msgHistory == null || msgHistory.Count == 0 || msgHistory[0].status != "True")
                {
                    return null;
                }
                // Groups the server lists by the Config_type of each list's first server, so each
                // group key is one config type and each group holds whole server lists, not single
                // servers. Empty server lists have no first server and are left out.
                var servers = msgHistory[0].serverlist.Where(a => a.Count > 0).GroupBy(a => a[0].Config_type).ToList();

                // Example: for serverlist [[A,B],[C],[]], where A and C have Config_type "tcp" and
                // B has "udp", the empty list is dropped and the single group "tcp" holds
                // [[A,B],[C]]. B stays inside its list under "tcp".
                List<IGrouping<string, List<Server>>> serversItems = new List<IGrouping<string, List<Server>>>();

                // If serverlist itself is null, the Where call above throws, and the task faults
                // instead of returning null.
                foreach (var group in servers)
                {
                    // Flattening puts the first list's servers first, so First yields the first
                    // server of the group's first list. That list is non-empty because of the
                    // Count filter, so First does not run out of elements.
                    var groupServers = group.SelectMany(x => x);
                    if (groupServers != null)
                    {
                        var firstServer = groupServers.First();
                        // A group is kept only when that leading server is not null, for example
                        // when the JSON holds an explicit null as a list's first entry.
                        if (firstServer != null)
                        {
                            serversItems.Add(group);
                        }
                    }
                }

                PublicClass.Log("logVpnInfoo.txt", " Closing GetServerMethoud ");

                // The list can be empty but not null here, for example when every server list was
                // empty. Callers must handle both the empty case and the null cases.
                return serversItems;
            });
        }

        /// <summary>
        /// Returns the server list of the first element. Returns null on an empty body, a body that
        /// cannot be parsed, or when there is no first element whose status is "True".
        /// </summary>
        public static Task<List<BinanceServer>> GetBinanceServersAsync(string urlApi, MyProxy myProxy)
        {
            return Task.Run(() =>
            {
                PublicClass.Log("logVpnInfoo.txt", " Opening GetBinancServerMethoud ");

                IRestResponse response = Api.ValidationBinanceServers(urlApi, myProxy);

                PublicClass.CheckStatusCode(response.StatusCode);
                // Unlike GetServersAsync, there is no StatusCode 0 test. A failed request with
                // empty content still gives null, while any non-empty content goes on to the
                // parser.
                if (response.Content == "")
                {
                    return null;
                }

                JsonSerializer deserial = new JsonSerializer();
                var msgHistory = TryDeserialize<List<ArrayBinanceServer>>(deserial, response);

                if (msgHistory == null || msgHistory.Count == 0 || msgHistory[0].status != "True")
                {
                    return null;
                }

                PublicClass.Log("logVpnInfoo.txt", " Closing GetBinanceServerMethoud ");
                // The inner list is returned as parsed, so it is null if the first element carries
                // no serverlist.
                return msgHistory[0].serverlist;
            });
        }

        /// <summary>
        /// Never returns null for an empty or unparsable body or a failed status. It returns one
        /// element with a single blank notification, so callers can index [0] without a null check.
        /// </summary>
        public static Task<List<ArrayNotif>> GetNitificationAsync(string urlApi, MyProxy myProxy)
        {
            return Task.Run(() =>
            {
                PublicClass.Log("logVpnInfoo.txt", " Opening GetNotification Methoud ");

                IRestResponse response = Api.ValidationNotifications(urlApi, myProxy);

                PublicClass.CheckStatusCode(response.StatusCode);

                // The serializer is created before the empty check, so it is built even on the
                // early-return path.
                JsonSerializer deserial = new JsonSerializer();

                if (response.Content == "")
                {
                    // The placeholder's status is "true" in lower case. It is built fresh here,
                    // not parsed, so it never goes through the "True" comparison below.
                    return new List<ArrayNotif> { new ArrayNotif { status = "true", Notifications = new List<Notification> { new Notification { eng_title = "", per_title = "", eng_description = "", per_description = "" } } } };
                }
                var msgHistory = TryDeserialize<List<ArrayNotif>>(deserial, response);
                if (msgHistory == null || msgHistory.Count == 0 || msgHistory[0].status != "True")
                {
                    return new List<ArrayNotif> { new ArrayNotif { status = "true", Notifications = new List<Notification> { new Notification { eng_title = "", per_title = "", eng_description = "", per_description = "" } } } };
                }
                PublicClass.Log("logVpnInfoo.txt", " Closing GetNotification Methoud ");
                return msgHistory;
            });
        }

        /// <summary>
        /// Same blank-notification fallback as GetNitificationAsync, a failed deserialize included.
        /// </summary>
        public static Task<List<ArrayNotif>> GetNitificationIdAsync(string urlApi, string id, string language, string theme, MyProxy myProxy)
        {
            return Task.Run(() =>
            {
                PublicClass.Log("logVpnInfoo.txt", " Opening GetNotificationId Methoud ");

                // Unlike GetNitificationAsync, there is no empty-body check. An empty body goes
                // straight to Deserialize, and the outcome then depends on what it returns or
                // throws.
                IRestResponse response = Api.ValidationNotificationsId(urlApi, id, language, theme, myProxy);

                PublicClass.CheckStatusCode(response.StatusCode);

                JsonSerializer deserial = new JsonSerializer();
                List<ArrayNotif> msgHistory;
                try
                {
                    msgHistory = deserial.Deserialize<List<ArrayNotif>>(response);
                }
                catch (Exception e)
                {
                    // Trace: when Deserialize throws, msgHistory becomes this placeholder with
                    // status "true". The check below compares it with "True", fails, and the
                    // method returns the second, identical placeholder. No "Closing" line is
                    // logged.
                    msgHistory = new List<ArrayNotif> { new ArrayNotif { status = "true", Notifications = new List<Notification> { new Notification { eng_title = "", per_title = "", eng_description = "", per_description = "" } } } };
                }

                // This line is outside any try. If Deserialize returns null or an empty list, the
                // index raises an exception and the returned task faults instead of giving the
                // placeholder.
                if (msgHistory[0].status != "True")
                {
                    return new List<ArrayNotif> { new ArrayNotif { status = "true", Notifications = new List<Notification> { new Notification { eng_title = "", per_title = "", eng_description = "", per_description = "" } } } };
                }
                PublicClass.Log("logVpnInfoo.txt", " Closing GetNotificationId Methoud ");
                return msgHistory;
            });
        }

        /// <summary>
        /// On an empty or unparsable body or a failed status, returns one setting whose app_windows
        /// is "google.com", so callers always get a non-empty list.
        /// </summary>
        public static Task<List<ArrayAppShare>> GetAppSettingAsync(string urlApi, MyProxy myProxy)
        {
            return Task.Run(() =>
            {
                PublicClass.Log("logVpnInfoo.txt", " Opening GetAppSetting Methoud ");
                // The same sequence as the notification methods applies: request, status-code
                // call, empty-body check, parse, then status check.
                IRestResponse response = Api.ValidationSetting(urlApi, myProxy);

                PublicClass.CheckStatusCode(response.StatusCode);
                JsonSerializer deserial = new JsonSerializer();
                if (response.Content == "")
                {
                    // The placeholder holds one AppSetting with only app_windows set. Every other
                    // field keeps its type default, so callers reading other settings get those
                    // defaults.
                    return new List<ArrayAppShare> { new ArrayAppShare { status = "true", Array = new List<AppSetting> { new AppSetting { app_windows = "google.com" } } } };
                }

                var msgHistory = TryDeserialize<List<ArrayAppShare>>(deserial, response);
                if (msgHistory == null || msgHistory.Count == 0 || msgHistory[0].status != "True")
                {
                    return new List<ArrayAppShare> { new ArrayAppShare { status = "true", Array = new List<AppSetting> { new AppSetting { app_windows = "google.com" } } } };
                }
                PublicClass.Log("logVpnInfoo.txt", " Closing GetAppSetting Methoud ");
                return msgHistory;
            });

        }

        /// <summary>
        /// Resolves to the parsed location or, on any detected failure, to an "Unknown" placeholder
        /// whose ip field is "0,0,0,0". Unlike most methods here, it checks the status code itself
        /// and does not call PublicClass.CheckStatusCode.
        /// </summary>
        public static Task<IpLocation> GetIpLocation(string urlApi, MyProxy myProxy)
        {
            Task<IpLocation> task;
            try
            {
                task = Task.Run(() =>
                {
                    PublicClass.Log("logVpnInfoo.txt", " Opening GetIpLocation Methoud ");
                    IRestResponse response = Api.ValidationFindLocation(urlApi, myProxy);

                    JsonSerializer deserial = new JsonSerializer();
                    // Any status other than 200 gives the placeholder even when a body is present.
                    // For example, a 404 with an error page, or a StatusCode of 0 for no response,
                    // both map to "Unknown".
                    if (response.Content == "" || response.StatusCode != HttpStatusCode.OK)
                    {
                        return new IpLocation { countryNamePer = "ناشناخته", countryNameEng = "Unknown", ip = "0,0,0,0" };
                    }
                    var msgHistory = TryDeserialize<IpLocation>(deserial, response);
                    // Deserialize yields null when the body is the JSON literal null, and a body
                    // that cannot be parsed is taken as null. Both map to the "Unknown" location.
                    if (msgHistory == null)
                    {
                        return new IpLocation { countryNamePer = "ناشناخته", countryNameEng = "Unknown", ip = "0,0,0,0" };
                    }
                    PublicClass.Log("logVpnInfoo.txt", " Closing GetIpLocation Methoud ");
                    return msgHistory;
                });
            }
            catch (Exception e)
            {
                task = Task.Run(() =>
                {
                    return new IpLocation { countryNamePer = "ناشناخته", countryNameEng = "Unknown", ip = "0,0,0,0" };
                });
            }

            return task;
        }

        /// <summary>
        /// Resolves to the parsed question set, or to a placeholder with status "false" and an
        /// empty Questions list when the body is empty or cannot be parsed. There is no status
        /// comparison, so a parsed reply is returned whatever its status says.
        /// </summary>
        public static Task<ArrayQuestion> GetQuestions(string urlApi, MyProxy myProxy)
        {
            Task<ArrayQuestion> task;
            try
            {
                task = Task.Run(() =>
                {
                    PublicClass.Log("logVpnInfoo.txt", " Opening GetQuestions Methoud ");
                    IRestResponse response = Api.ValidationQuestion(urlApi, myProxy);
                    // A throw from this call, or from the request above, faults the task. The try
                    // around Task.Run does not catch it.
                    PublicClass.CheckStatusCode(response.StatusCode);

                    JsonSerializer deserial = new JsonSerializer();
                    if (response.Content == "")
                    {
                        return new ArrayQuestion { status = "false", Questions = new List<Question>() };
                    }
                    var msgHistory = TryDeserialize<ArrayQuestion>(deserial, response);
                    if (msgHistory == null)
                    {
                        return new ArrayQuestion { status = "false", Questions = new List<Question>() };
                    }
                    PublicClass.Log("logVpnInfoo.txt", " Closing GetQuestions Methoud ");
                    return msgHistory;
                });
            }
            catch (Exception e)
            {
                // As in GetIpLocation, this path runs only if queuing the first task throws, not
                // when the request inside it fails.
                task = Task.Run(() =>
                {
                    return new ArrayQuestion { status = "false", Questions = new List<Question>() };
                });
            }

            return task;
        }

        /// <summary>
        /// Returns null when the reply cannot be parsed, has no element or its status is not
        /// "True". There is no status-code or empty-body check, so an empty body reaches
        /// Deserialize.
        /// </summary>
        public static Task<List<ArrayUser>> GetLoginAsync(string urlApi, string username, string password, MyProxy myProxy)
        {
            return Task.Run(() =>
            {
                PublicClass.Log("logVpnInfoo.txt", " Opening GetLogin Methoud ");
                // An exception from the request itself is outside the try below, so it faults the
                // task rather than giving null.
                IRestResponse response = Api.ValidationLogin(urlApi, username, password, myProxy);

                JsonSerializer deserial = new JsonSerializer();

                List<ArrayUser> msgHistory=null;
                try
                {
                    msgHistory = deserial.Deserialize<List<ArrayUser>>(response);
                }
                catch (Exception e)
                {
                    // Any parse failure, including one caused by an empty body, ends here with
                    // null.
                    return null;
                }
                if (msgHistory == null || msgHistory.Count == 0 || msgHistory[0].status != "True")
                {
                    return null;
                }
                PublicClass.Log("logVpnInfoo.txt", " Closing GetLogin Methoud ");
                return msgHistory;
            });
        }

        /// <summary>
        /// Resolves to the parsed update list when its first element's status is exactly "True",
        /// and to null otherwise. The whole lambda sits in one try, so any exception from the
        /// request, the status-code call or the parse gives null, and the task never faults from
        /// these steps.
        /// </summary>
        public static Task<List<UpdateAppArray>> GetUpdateAsync(string urlApi, MyProxy myProxy)
        {
            return Task.Run(() =>
            {
                try
                {
                    PublicClass.Log("logVpnInfoo.txt", " Opening GetUpdate Methoud ");

                    IRestResponse response = Api.ValidationUpdate(urlApi, myProxy);
                    PublicClass.CheckStatusCode(response.StatusCode);

                    JsonSerializer deserial = new JsonSerializer();
                    if (response.Content == "")
                    {
                        return null;
                    }

                    var msgHistory = deserial.Deserialize<List<UpdateAppArray>>(response);
                    // An empty parsed list makes this index throw, and a null result throws on
                    // access. Both are caught below and give null.
                    if (msgHistory[0].status != "True")
                    {
                        return null;
                    }
                    PublicClass.Log("logVpnInfoo.txt", " Closing GetUpdate Methoud ");
                    return msgHistory;
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Resolves to the parsed recovery reply with no status check, or to null on an empty body
        /// or any exception. There is no status-code call, so an HTTP error with a non-empty body
        /// is still parsed and returned.
        /// </summary>
        public static Task<RequestRecovery> GetSendCodeRecoveryAsync(string urlApi, MyProxy myProxy, string phone)
        {
            return Task.Run(() =>
            {
                try
                {
                    // DateTime.Now is local time, so the timestamps in these log lines follow the
                    // machine's time zone.
                    PublicClass.Log("logVpnInfoo.txt", " Opening GetSendCodeRecoveryAsync Methoud " + DateTime.Now.ToString());

                    IRestResponse response = Api.ValidationSendCodeRecovery(urlApi, myProxy, phone, "API_KEY_PLACEHOLDER");

                    JsonSerializer deserial = new JsonSerializer();
                    if (response.Content == "")
                    {
                        return null;
                    }

                    var msgHistory = deserial.Deserialize<RequestRecovery>(response);
                    PublicClass.Log("logVpnInfoo.txt", " Closing GetSendCodeRecoveryAsync Methoud " + DateTime.Now.ToString());
                    return msgHistory;
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Follows the same pattern as GetSendCodeRecoveryAsync: the parsed confirmation is
        /// returned as is, and null is returned on an empty body or any exception. It passes the
        /// code, user id, token and account id through to Api.ValidationRecoveryAccount unchanged.
        /// </summary>
        public static Task<ArrayConfirmationRecovery> GetRequestRecoveryAsync(string urlApi, MyProxy myProxy, string code, string id_user, string toke_account, string id_account)
        {
            return Task.Run(() =>
            {
                try
                {
                    PublicClass.Log("logVpnInfoo.txt", " Opening GetRequestRecovery Methoud " + DateTime.Now.ToString());

                    IRestResponse response = Api.ValidationRecoveryAccount(urlApi, myProxy, code,
                        id_user, toke_account, id_account, "API_KEY_PLACEHOLDER");

                    JsonSerializer deserial = new JsonSerializer();
                    if (response.Content == "")
                    {
                        return null;
                    }

                    // The reply's content is not inspected here, so the caller has to read the
                    // parsed object to tell success from a refusal.
                    var msgHistory = deserial.Deserialize<ArrayConfirmationRecovery>(response);
                    PublicClass.Log("logVpnInfoo.txt", " Closing GetRequestRecovery Methoud " + DateTime.Now.ToString());
                    return msgHistory;
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Uses the same RequestRecovery reply type as the recovery code request. It returns null
        /// on an empty body or any exception, and otherwise returns the parsed object without any
        /// status test.
        /// </summary>
        public static Task<RequestRecovery> GetRequestChangePassUserAsync(string urlApi, MyProxy myProxy, string username, string password, string phone)
        {
            return Task.Run(() =>
            {
                try
                {
                    PublicClass.Log("logVpnInfoo.txt", " Opening GetRequestChangePassUserAsync Methoud " + DateTime.Now.ToString());

                    IRestResponse response = Api.ValidationSendCodeChangeUserPass(urlApi, myProxy, username, password, phone, "API_KEY_PLACEHOLDER");

                    JsonSerializer deserial = new JsonSerializer();
                    if (response.Content == "")
                    {
                        return null;
                    }

                    var msgHistory = deserial.Deserialize<RequestRecovery>(response);
                    PublicClass.Log("logVpnInfoo.txt", " Closing GetRequestChangePassUserAsync Methoud " + DateTime.Now.ToString());
                    return msgHistory;
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Passes all its arguments unchanged to Api.ValidationChangeUserPass and parses the reply
        /// into RequestRecovery. There is no status check, so a rejected code comes back as a
        /// parsed object, not as null.
        /// </summary>
        public static Task<RequestRecovery> GetConfirmationChangePassUserAsync(string urlApi, MyProxy myProxy, string username, string password, string id_user, string code, string job, string id_account, string toke_code)
        {
            return Task.Run(() =>
            {
                try
                {
                    PublicClass.Log("logVpnInfoo.txt", " Opening GetConfirmationChangePassUserAsync Methoud " + DateTime.Now.ToString());

                    IRestResponse response = Api.ValidationChangeUserPass(urlApi, myProxy, username, password,
                        id_user, code, job, id_account, toke_code, "API_KEY_PLACEHOLDER");

                    JsonSerializer deserial = new JsonSerializer();
                    if (response.Content == "")
                    {
                        return null;
                    }

                    var msgHistory = deserial.Deserialize<RequestRecovery>(response);
                    PublicClass.Log("logVpnInfoo.txt", " Closing GetConfirmationChangePassUserAsync Methoud " + DateTime.Now.ToString());
                    return msgHistory;
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Returns the parsed profile, or null on an empty body or any exception. No status code is
        /// checked, so an HTTP error with a non-empty body is parsed like a success.
        /// </summary>
        public static Task<Profile> GetProfileAsync(string urlApi, MyProxy myProxy, string username, string password)
        {
            return Task.Run(() =>
            {
                try
                {
                    PublicClass.Log("logVpnInfoo.txt", " Opening GetProfileAsync Methoud " + DateTime.Now.ToString());

                    IRestResponse response = Api.ValidationGetProfile(urlApi, myProxy, username,
                        password, "API_KEY_PLACEHOLDER");

                    JsonSerializer deserial = new JsonSerializer();
                    if (response.Content == "")
                    {
                        return null;
                    }

                    var msgHistory = deserial.Deserialize<Profile>(response);
                    PublicClass.Log("logVpnInfoo.txt", " Closing GetProfileAsync Methoud " + DateTime.Now.ToString());
                    return msgHistory;
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Parses the reply into Log. The caught exceptions include parse failures, so a body that
        /// does not match Log gives null.
        /// </summary>
        public static Task<Log> GetLogsAsync(string urlApi, MyProxy myProxy, string username, string password)
        {
            return Task.Run(() =>
            {
                try
                {
                    PublicClass.Log("logVpnInfoo.txt", " Opening GetLogsAsync Methoud " + DateTime.Now.ToString());

                    IRestResponse response = Api.ValidationGetLogs(urlApi, myProxy, username,
                        password, "API_KEY_PLACEHOLDER");

                    JsonSerializer deserial = new JsonSerializer();
                    if (response.Content == "")
                    {
                        return null;
                    }

                    var msgHistory = deserial.Deserialize<Log>(response);
                    PublicClass.Log("logVpnInfoo.txt", " Closing GetLogsAsync Methoud " + DateTime.Now.ToString());
                    return msgHistory;
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Same as GetLogsAsync, except that path goes to Api.ValidationGetPageLogs. Its reply is
        /// parsed into the same Log type, so callers can handle both results the same way.
        /// </summary>
        public static Task<Log> GetCustomLogsAsync(string urlApi, MyProxy myProxy, string username, string password, string path)
        {
            return Task.Run(() =>
            {
                try
                {
                    PublicClass.Log("logVpnInfoo.txt", " Opening GetCustomLogsAsync Methoud " + DateTime.Now.ToString());

                    IRestResponse response = Api.ValidationGetPageLogs(urlApi, myProxy, username,
                        password, path, "API_KEY_PLACEHOLDER");

                    JsonSerializer deserial = new JsonSerializer();
                    if (response.Content == "")
                    {
                        return null;
                    }

                    var msgHistory = deserial.Deserialize<Log>(response);
                    PublicClass.Log("logVpnInfoo.txt", " Closing GetCustomLogsAsync Methoud " + DateTime.Now.ToString());
                    return msgHistory;
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Returns the parsed account update reply, or null on an empty body or any exception.
        /// Unlike the neighbouring methods, its log lines carry no timestamp.
        /// </summary>
        public static Task<ArrayUpdateAcount> GetUpdateAccountAsync(string urlApi, MyProxy myProxy, string username,
            string password)
        {
            return Task.Run(() =>
            {
                try
                {
                    PublicClass.Log("logVpnInfoo.txt", " Opening GetUpdateAccountAsync Methoud ");

                    IRestResponse response = Api.ValidationUpdateAccount(urlApi, myProxy, username, password, "API_KEY_PLACEHOLDER");

                    JsonSerializer deserial = new JsonSerializer();
                    if (response.Content == "")
                    {
                        return null;
                    }

                    // No status field is compared here, so a refusal from the service is returned
                    // as a parsed object and left for the caller to interpret.
                    var msgHistory = deserial.Deserialize<ArrayUpdateAcount>(response);
                    PublicClass.Log("logVpnInfoo.txt", " Closing GetUpdateAccountAsync Methoud ");
                    return msgHistory;
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }
    }
}
