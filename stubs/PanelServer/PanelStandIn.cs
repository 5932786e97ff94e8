// A plain stand-in for the program's panel service (http://{UrlApi}/api/...) and accounts service
// (the setting UrlAccounts + /api/...), written for this project. The real services sign users in
// and bill them, so they are not rebuilt: this one answers each endpoint Api.cs calls, in the reply
// shapes JsonToClass reads, and the OpenVPN configs its server lists name, computing each reply
// from the request and the data files in Data/.
// No account has paid time unless a test's own call to Pay gives it some.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace PanelServer
{
    public sealed class PanelStandIn : IDisposable
    {
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        private const int LogsPerPage = 2;
        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer();

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, object> panel;
        private readonly List<Dictionary<string, object>> accounts;
        private readonly List<Dictionary<string, object>> payments;
        private readonly Dictionary<string, Dictionary<string, string>> issued = new Dictionary<string, Dictionary<string, string>>();
        private readonly Dictionary<string, string> texted = new Dictionary<string, string>();
        private readonly Random random = new Random();
        private bool printCodes;

        /// <summary>Serves on 127.0.0.1:port (0 takes a free port) until disposed.</summary>
        public PanelStandIn(int port = 0)
        {
            // The program folder (tests: the test folder, where Data/ is copied too), not a shadow copy.
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            panel = Read(Path.Combine(folder, "panel.json"));
            Dictionary<string, object> accountData = Read(Path.Combine(folder, "accounts.json"));
            accounts = Rows(accountData["accounts"]);
            payments = Rows(accountData["payments"]);
            if (port == 0)
            {
                port = FreePort();
            }
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "PanelServer " + port }.Start();
        }

        public int Port { get; }

        /// <summary>A port on 127.0.0.1 that nothing listens on now.</summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>The value for the setting UrlApi (host and port, no scheme).</summary>
        public string UrlApi => "127.0.0.1:" + Port;

        /// <summary>The value for the setting UrlAccounts.</summary>
        public string UrlAccounts => "http://127.0.0.1:" + Port;

        public static void Main(string[] args)
        {
            using (PanelStandIn server = new PanelStandIn(args.Length > 0 ? int.Parse(args[0]) : 8080))
            {
                server.printCodes = true;
                Console.WriteLine("Panel and accounts stand-in on http://127.0.0.1:" + server.Port + " (Ctrl+C stops it)");
                Console.WriteLine("Settings: UrlApi=" + server.UrlApi + "  UrlAccounts=" + server.UrlAccounts);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>
        /// Gives an account paid time from now (or from its expiry, if that is later). Only tests
        /// call this: no data file, setting or argument gives an account time.
        /// </summary>
        public void Pay(string username, TimeSpan time)
        {
            lock (accounts)
            {
                Dictionary<string, object> account = accounts.First(a => Text(a, "username") == username);
                DateTime from = Expiry(account) > DateTime.Now ? Expiry(account) : DateTime.Now;
                account["expdate"] = (from + time).ToString(DateFormat, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>The code last texted to a phone (what the user reads in the SMS), or null.</summary>
        public string LastCode(string phone)
        {
            lock (accounts)
            {
                string code;
                return texted.TryGetValue(phone, out code) ? code : null;
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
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
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Write(context.Response, 500, "text/plain", e.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            Dictionary<string, string> form = Form(request);
            string path = request.Url.AbsolutePath.TrimEnd('/');
            if (path == "/login")
            {
                Write(context.Response, 200, "text/html", "<html><body><h1>Panel sign-in</h1><form method=\"post\"><input name=\"username\"><input name=\"password\" type=\"password\"></form></body></html>");
                return;
            }
            string[] parts = path.Split('/');
            if (parts.Length == 4 && parts[1] == "ovpn")
            {
                // /ovpn/{address}/{tcp|udp}: the OpenVPN client config of that server, as tcp_openvpn/udp_openvpn name it.
                Dictionary<string, object> row = Rows(panel["servers"]).Concat(Rows(panel["binance"])).FirstOrDefault(s => Address(s) == parts[2] && Text(s, parts[3] + "_port") != "");
                if (row == null)
                {
                    Write(context.Response, 404, "text/plain", "Not found");
                    return;
                }
                string[] config = { "client", "dev tun", "proto " + parts[3], "remote " + parts[2] + " " + Text(row, parts[3] + "_port"), "resolv-retry infinite", "nobind", "persist-key", "persist-tun", "auth-user-pass", "verb 3", "" };
                Write(context.Response, 200, "text/plain", string.Join("\r\n", config));
                return;
            }
            object reply;
            lock (accounts)
            {
                switch (path)
                {
                    case "/api/apiNotifications":
                        reply = Listed(true, panel["notifications"]);
                        break;
                    case "/api/apiIdNotifications":
                        Dictionary<string, object> notification = Rows(panel["notifications"]).FirstOrDefault(n => Text(n, "id") == Field(form, "id"));
                        reply = Listed(notification != null, notification == null ? new object[0] : new object[] { notification });
                        break;
                    case "/api/apiAllServer":
                        reply = Listed(true, Rows(panel["servers"]).Select(s => new[] { WithConfigs(s, request) }).ToList());
                        break;
                    case "/api/apiAllBinance":
                        reply = Listed(true, Rows(panel["binance"]).Select(b => WithConfigs(b, request)).ToList());
                        break;
                    case "/api/apiAllSettings":
                        reply = Listed(true, new[] { panel["settings"] });
                        break;
                    case "/api/apiAllUpdateApp":
                        reply = Listed(true, new[] { panel["update"] });
                        break;
                    case "/api/apiQuestions":
                        reply = new Dictionary<string, object> { { "status", "True" }, { "0", panel["questions"] } };
                        break;
                    case "/api/apiFindLocationIp":
                        string ip = request.RemoteEndPoint.Address.ToString();
                        Dictionary<string, object> place = Rows(panel["locations"]).FirstOrDefault(l => ip.StartsWith(Text(l, "prefix"))) ?? new Dictionary<string, object> { { "countryNameEng", "Unknown" }, { "countryNamePer", "ناشناخته" } };
                        reply = new Dictionary<string, object> { { "ip", ip }, { "countryNameEng", place["countryNameEng"] }, { "countryNamePer", place["countryNamePer"] }, { "flag", Text(place, "flag") } };
                        break;
                    case "/api/apiLoginUserIbsng":
                        reply = Login(SignedIn(form));
                        break;
                    case "/api/getProfile":
                        Dictionary<string, object> owner = SignedIn(form);
                        reply = owner != null ? new Dictionary<string, object> { { "phone", owner["phone"] } } : Message("false", "Wrong username or password.", "نام کاربری یا رمز عبور اشتباه است.");
                        break;
                    case "/api/logAccount":
                        reply = Logs(SignedIn(form), request);
                        break;
                    case "/api/snedCodeRecoveryAccount":
                        Dictionary<string, object> first = accounts.FirstOrDefault(a => Text(a, "phone") == Field(form, "phone"));
                        reply = first == null ? Message("-1", "No account uses this phone number.", "هیچ حسابی با این شماره نیست.") : Issue(first, "");
                        break;
                    case "/api/recoveryAccount":
                        Dictionary<string, string> recovery = Redeem(form);
                        reply = recovery == null ? WrongCode() : new Dictionary<string, object>
                        {
                            { "status", "true" }, { "en_message", "Your accounts." }, { "pr_message", "حساب های شما." },
                            { "all_clients", accounts.Where(a => Text(a, "id_user") == recovery["id_user"]).Select(Client).ToList() }
                        };
                        break;
                    case "/api/snedCodeUser":
                        Dictionary<string, object> user = SignedIn(form);
                        reply = user == null || Text(user, "phone") != Field(form, "phone") ? Message("-1", "Username, password or phone number is wrong.", "نام کاربری، رمز عبور یا شماره اشتباه است.") : Issue(user, Text(user, "id"));
                        break;
                    case "/api/jobUser":
                        reply = ChangeUser(Redeem(form), form);
                        break;
                    case "/api/updateUser":
                        reply = Update(SignedIn(form));
                        break;
                    default:
                        Write(context.Response, 404, "text/plain", "Not found");
                        return;
                }
            }
            Write(context.Response, 200, "application/json", Json.Serialize(reply));
        }

        private static object Listed(bool ok, object list)
        {
            return new object[] { new Dictionary<string, object> { { "status", ok ? "True" : "False" }, { "0", list } } };
        }

        /// <summary>A copy of a server row whose OpenVPN ports become the addresses of its configs on this server.</summary>
        private static Dictionary<string, object> WithConfigs(Dictionary<string, object> row, HttpListenerRequest request)
        {
            Dictionary<string, object> reply = new Dictionary<string, object>(row);
            foreach (string proto in new[] { "tcp", "udp" })
            {
                if (Text(row, proto + "_port") != "")
                {
                    reply[proto + "_openvpn"] = "http://" + request.Url.Authority + "/ovpn/" + Address(row) + "/" + proto;
                }
            }
            return reply;
        }

        /// <summary>A server's host: "address" in the server list, "ip" in the Binance list.</summary>
        private static string Address(Dictionary<string, object> row)
        {
            return row.ContainsKey("ip") ? Text(row, "ip") : Text(row, "address");
        }

        private static Dictionary<string, object> Message(string status, string en, string pr)
        {
            return new Dictionary<string, object> { { "status", status }, { "en_message", en }, { "pr_message", pr } };
        }

        private static Dictionary<string, object> WrongCode()
        {
            return Message("-2", "The code is wrong.", "کد اشتباه است.");
        }

        private Dictionary<string, object> SignedIn(Dictionary<string, string> form)
        {
            return accounts.FirstOrDefault(a => Text(a, "username") == Field(form, "username") && Text(a, "password") == Field(form, "password"));
        }

        private static object Login(Dictionary<string, object> account)
        {
            if (account == null)
            {
                return Listed(false, new object[0]);
            }
            if (Text(account, "flogin_date") == "")
            {
                account["flogin_date"] = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
            }
            TimeSpan left = Left(account);
            Dictionary<string, object> user = new Dictionary<string, object>
            {
                { "username", account["username"] }, { "password", account["password"] }, { "expdate", account["expdate"] },
                { "unixtime", new DateTimeOffset(Expiry(account)).ToUnixTimeSeconds() }, { "flogin_date", account["flogin_date"] }, { "flogin", true },
                { "day", ((int)left.TotalDays).ToString() }, { "hour", left.Hours.ToString() }, { "minute", left.Minutes.ToString() }
            };
            return new object[]
            {
                new Dictionary<string, object>
                {
                    { "status", "True" }, { "iran_expdate", Persian(Text(account, "expdate")) },
                    { "iran_flogin_date", Persian(Text(account, "flogin_date")) }, { "0", new[] { user } }
                }
            };
        }

        private static Dictionary<string, object> Update(Dictionary<string, object> account)
        {
            Dictionary<string, object> reply = account == null
                ? Message("false", "Wrong username or password.", "نام کاربری یا رمز عبور اشتباه است.")
                : Message("true", "Your account was updated.", "حساب شما به روز شد.");
            reply["findclients"] = account == null ? new object[0] : new[] { Client(account) };
            return reply;
        }

        /// <summary>A page of the account's payments, Laravel style: the page is the ?page= of the address it handed out.</summary>
        private object Logs(Dictionary<string, object> account, HttpListenerRequest request)
        {
            if (account == null)
            {
                return new Dictionary<string, object> { { "status", "false" }, { "all_log", new object[0] } };
            }
            List<Dictionary<string, object>> mine = payments.Where(p => Text(p, "username") == Text(account, "username")).ToList();
            int page;
            page = int.TryParse(request.QueryString["page"], out page) && page > 1 ? page : 1;
            int last = Math.Max(1, (mine.Count + LogsPerPage - 1) / LogsPerPage);
            string address = "http://" + request.Url.Authority + request.Url.AbsolutePath;
            List<Dictionary<string, object>> data = mine.Skip((page - 1) * LogsPerPage).Take(LogsPerPage).Select(p => new Dictionary<string, object>(p)
            {
                ["per_created_at"] = Persian(Text(p, "created_at")),
                ["created_at"] = new Dictionary<string, object> { { "date", Text(p, "created_at") + ".000000" }, { "timezone_type", 3 }, { "timezone", "UTC" } }
            }).ToList();
            Dictionary<string, object> all = new Dictionary<string, object>
            {
                { "current_page", page }, { "last_page", last }, { "per_page", LogsPerPage }, { "total", mine.Count }, { "path", address },
                { "from", data.Count == 0 ? (object)null : (page - 1) * LogsPerPage + 1 }, { "to", data.Count == 0 ? (object)null : (page - 1) * LogsPerPage + data.Count },
                { "next_page_url", page < last ? address + "?page=" + (page + 1) : null },
                { "prev_page_url", page > 1 ? address + "?page=" + (page - 1) : null }, { "data", data }
            };
            return new Dictionary<string, object> { { "status", "true" }, { "all_log", new[] { all } } };
        }

        /// <summary>Texts a new code to the account's phone; the reply holds the ids the confirmation must send back.</summary>
        private Dictionary<string, object> Issue(Dictionary<string, object> account, string idAccount)
        {
            string code = random.Next(10000, 100000).ToString();
            string token = Guid.NewGuid().ToString("N");
            issued[token] = new Dictionary<string, string> { { "code", code }, { "id_user", Text(account, "id_user") }, { "id_account", idAccount } };
            texted[Text(account, "phone")] = code;
            if (printCodes)
            {
                Console.WriteLine("SMS to " + account["phone"] + ": " + code);
            }
            Dictionary<string, object> reply = Message("true", "A code was sent to your phone.", "کد به تلفن شما ارسال شد.");
            reply["id_user"] = account["id_user"];
            reply["id_account"] = idAccount;
            reply["toke_code"] = token;
            return reply;
        }

        /// <summary>The issued entry when code, ids and token match (it is then used up), else null.</summary>
        private Dictionary<string, string> Redeem(Dictionary<string, string> form)
        {
            Dictionary<string, string> entry;
            if (!issued.TryGetValue(Field(form, "toke_code"), out entry) || entry["code"] != Field(form, "code")
                || entry["id_user"] != Field(form, "id_user") || entry["id_account"] != Field(form, "id_account"))
            {
                return null;
            }
            issued.Remove(Field(form, "toke_code"));
            return entry;
        }

        private object ChangeUser(Dictionary<string, string> entry, Dictionary<string, string> form)
        {
            Dictionary<string, object> account = entry == null ? null : accounts.FirstOrDefault(a => Text(a, "id") == entry["id_account"]);
            if (account == null)
            {
                return WrongCode();
            }
            if (Field(form, "job") == "1")
            {
                account["username"] = Field(form, "username");
                return Message("true", "Your username was changed.", "نام کاربری شما تغییر کرد.");
            }
            account["password"] = Field(form, "password");
            return Message("true", "Your password was changed.", "رمز عبور شما تغییر کرد.");
        }

        private static Dictionary<string, object> Client(Dictionary<string, object> account)
        {
            TimeSpan left = Left(account);
            return new Dictionary<string, object>
            {
                { "username", account["username"] }, { "password", account["password"] }, { "ibsng_password", account["password"] },
                { "name", account["name"] }, { "name_account", account["name_account"] }, { "phone", account["phone"] },
                { "eng_expiration_connection", account["expdate"] }, { "expiration_connection", Persian(Text(account, "expdate")) },
                { "eng_flogin_date", account["flogin_date"] }, { "flogin_date", Persian(Text(account, "flogin_date")) },
                { "expiration_day", ((int)left.TotalDays).ToString() }, { "user_active", left > TimeSpan.Zero ? "1" : "0" }
            };
        }

        private static DateTime Expiry(Dictionary<string, object> account)
        {
            return DateTime.ParseExact(Text(account, "expdate"), DateFormat, CultureInfo.InvariantCulture);
        }

        private static TimeSpan Left(Dictionary<string, object> account)
        {
            TimeSpan left = Expiry(account) - DateTime.Now;
            return left > TimeSpan.Zero ? left : TimeSpan.Zero;
        }

        /// <summary>A stored date in the Persian calendar, "y/M/d", or "" when there is none.</summary>
        private static string Persian(string date)
        {
            if (date == "")
            {
                return "";
            }
            DateTime day = DateTime.ParseExact(date, DateFormat, CultureInfo.InvariantCulture);
            PersianCalendar calendar = new PersianCalendar();
            return calendar.GetYear(day) + "/" + calendar.GetMonth(day) + "/" + calendar.GetDayOfMonth(day);
        }

        private static Dictionary<string, object> Read(string path)
        {
            return (Dictionary<string, object>)Json.DeserializeObject(File.ReadAllText(path, Encoding.UTF8));
        }

        private static List<Dictionary<string, object>> Rows(object list)
        {
            return ((IEnumerable<object>)list).Cast<Dictionary<string, object>>().ToList();
        }

        private static string Text(Dictionary<string, object> row, string key)
        {
            object value;
            return row.TryGetValue(key, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : "";
        }

        private static string Field(Dictionary<string, string> form, string key)
        {
            string value;
            return form.TryGetValue(key, out value) ? value : "";
        }

        /// <summary>The fields of a multipart/form-data body (what the program sends).</summary>
        private static Dictionary<string, string> Form(HttpListenerRequest request)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            string type = request.ContentType ?? "";
            int at = type.IndexOf("boundary=", StringComparison.Ordinal);
            if (at < 0)
            {
                return form;
            }
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            foreach (string part in body.Split(new[] { "--" + type.Substring(at + 9).Trim('"') }, StringSplitOptions.None))
            {
                int name = part.IndexOf("name=\"", StringComparison.Ordinal) + 6;
                int value = part.IndexOf("\r\n\r\n", StringComparison.Ordinal) + 4;
                if (name >= 6 && value >= 4 && part.EndsWith("\r\n", StringComparison.Ordinal))
                {
                    form[part.Substring(name, part.IndexOf('"', name) - name)] = part.Substring(value, part.Length - value - 2);
                }
            }
            return form;
        }

        private static void Write(HttpListenerResponse response, int status, string type, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = type + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
