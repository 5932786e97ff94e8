using MihaZupan;
using RestSharp;

namespace VpnClient.Utilitis
{
    /// <summary>
    /// This class only is for Api,
    /// </summary>
    public class Api
    {
        public static int TimeOut = 10000;// Time out Request
        /// <summary>
        /// this methoud is send request web serice for HttpToSocks5Proxy .
        /// webService url is to: http://{urlApi}/api/apiNotifications
        /// </summary>
        /// <param name="urlApi"> Domain Api.Send request to webSevice with url Domian</param>
        /// <param name="myProxy">if you have proxy socks5 you send me myProxy and if you don't have proxy socks5 send me null</param>
        /// <returns></returns>
        public static IRestResponse ValidationNotifications(string urlApi, ViewModel.MyProxy myProxy)
        {
            HttpToSocks5Proxy httpToSocks5Proxy = null;
            RestClient restClient = new RestClient("http://" + urlApi + "/api/apiNotifications");
            RestRequest request = new RestRequest(Method.GET);
            restClient.Timeout = TimeOut;
            //  Use HttpToSocks5Proxy to connect to the server
            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;

            }
            IRestResponse response = restClient.Execute(request);

            return response;
        }

        /// <summary>
        /// this methoud is send request web serice for HttpToSocks5Proxy .
        /// webService url is to: http://{urlApi}/api/apiIdNotifications
        /// </summary>
        /// <param name="id">id is id Notification and is show notification before one time run programe </param>
        /// <param name="language"> is language system  for Ex. en / ru </param>
        /// <param name="theme">  is theme system for Ex. blue /red</param>
        /// <param name="myProxy">if you have proxy socks5 you send me myProxy and if you don't have proxy socks5 send me null</param>
        /// <returns></returns>
        public static IRestResponse ValidationNotificationsId(string urlApi, string id, string language, string theme, ViewModel.MyProxy myProxy)
        {
            HttpToSocks5Proxy httpToSocks5Proxy = null;
            RestClient restClient = new RestClient("http://" + urlApi + "/api/apiIdNotifications");
            RestRequest request = new RestRequest(Method.POST);
            restClient.Timeout = TimeOut;
            request.AddHeader("Accept", "application/json");
            request.AlwaysMultipartFormData = true;
            request.AddParameter("id", id);
            request.AddParameter("lng", language);
            request.AddParameter("them", theme);
            //  Use HttpToSocks5Proxy to connect to the server
            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;

            }
            IRestResponse response = restClient.Execute(request);

            return response;
        }

        /// <summary>
        /// this methoud is send request web serice for HttpToSocks5Proxy .
        /// webService url is to: http://{urlApi}/api/apiAllServer
        /// </summary>
        /// <param name="urlApi"> Domain Api.Send request to webSevice with url Domian</param>
        /// <param name="myProxy">if you have proxy socks5 you send me myProxy and if you don't have proxy socks5 send me null</param>
        /// <returns></returns>
        public static IRestResponse ValidationServers(string urlApi, ViewModel.MyProxy myProxy)
        {
            HttpToSocks5Proxy httpToSocks5Proxy = null;
            RestClient restClient = new RestClient("http://" + urlApi + "/api/apiAllServer");
            RestRequest request = new RestRequest(Method.GET);
            restClient.Timeout = TimeOut;

            //  Use HttpToSocks5Proxy to connect to the server
            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;

            }
            IRestResponse response = restClient.Execute(request);

            return response;
        }

        /// <summary>
        /// this methoud is send request web serice for HttpToSocks5Proxy .
        /// webService url is to: http://{urlApi}/api/apiAllBinance
        /// </summary>
        /// <param name="urlApi"> Domain Api.Send request to webSevice with url Domian</param>
        /// <param name="myProxy">if you have proxy socks5 you send me myProxy and if you don't have proxy socks5 send me null</param>
        /// <returns></returns>
        public static IRestResponse ValidationBinanceServers(string urlApi, ViewModel.MyProxy myProxy)
        {
            HttpToSocks5Proxy httpToSocks5Proxy = null;
            RestClient restClient = new RestClient("http://" + urlApi + "/api/apiAllBinance");
            RestRequest request = new RestRequest(Method.GET);
            restClient.Timeout = TimeOut;
            request.Timeout = TimeOut;
            //  Use HttpToSocks5Proxy to connect to the server
            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;

            }
            IRestResponse response = restClient.Execute(request);

            return response;

        }

        /// <summary>
        /// this methoud is send request web serice for HttpToSocks5Proxy .
        /// webService url is to: http://{urlApi}/api/apiAllSettings
        /// </summary>
        /// <param name="urlApi"> Domain Api.Send request to webSevice with url Domian</param>

        /// <param name="myProxy">if you have proxy socks5 you send me myProxy and if you don't have proxy socks5 send me null</param>
        /// <returns></returns>
        public static IRestResponse ValidationSetting(string urlApi, ViewModel.MyProxy myProxy)
        {
            HttpToSocks5Proxy httpToSocks5Proxy = null;
            RestClient restClient = new RestClient("http://" + urlApi + "/api/apiAllSettings");
            RestRequest request = new RestRequest(Method.GET);
            restClient.Timeout = TimeOut;
            //  Use HttpToSocks5Proxy to connect to the server
            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;

            }
            IRestResponse response = restClient.Execute(request);

            return response;
        }

        /// <summary>
        /// this methoud is send request web serice for HttpToSocks5Proxy .
        /// webService url is to: http://{urlApi}/api/apiLoginUserIbsng
        /// </summary>
        /// <param name="urlApi"> Domain Api.Send request to webSevice with url Domian</param>
        /// <param name="username">username account for IBSNG login</param>
        /// <param name="password">Password acount for IBSNG login</param>
        /// <param name="myProxy">if you have proxy socks5 you send me myProxy and if you don't have proxy socks5 send me null</param>
        /// <returns></returns>
        public static IRestResponse ValidationLogin(string urlApi, string username, string password, ViewModel.MyProxy myProxy)
        {

            PublicClass.Log("logVpnInfoo.txt", " Opening ValidationLogin Methoud ");
            HttpToSocks5Proxy httpToSocks5Proxy = null;
            RestClient restClient = new RestClient("http://" + urlApi + "/api/apiLoginUserIbsng");
            restClient.Timeout = TimeOut;
            RestRequest request = new RestRequest(Method.POST);
            request.AddHeader("Accept", "application/json");
            request.AlwaysMultipartFormData = true;
            if (username == "")
            {
                username = "a";
            }
            if (password == "")
            {
                password = "a";
            }
            request.AddParameter("password", password);
            request.AddParameter("username", username);
            //  Use HttpToSocks5Proxy to connect to the server
            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;
            }
            PublicClass.Log("logVpnInfoo.txt", " Closing ValidationLogin Methoud ");
            IRestResponse response = restClient.Execute(request);
            PublicClass.Log("logVpnInfoo.txt", " Closed ValidationLogin Methoud ");
            return response;

        }

        public static IRestResponse ValidationQuestion(string urlApi, ViewModel.MyProxy myProxy)
        {
            HttpToSocks5Proxy httpToSocks5Proxy = null;
            RestClient restClient = new RestClient("http://" + urlApi + "/api/apiQuestions");
            restClient.Timeout = TimeOut;
            RestRequest request = new RestRequest(Method.POST);
            request.AddHeader("Accept", "application/json");
            request.AddHeader("Accept-Charset", "utf-8");
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded; charset=UTF-8");
            //  Use HttpToSocks5Proxy to connect to the server
            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;
            }
            IRestResponse response = restClient.Execute(request);
            return response;
        }

        public static IRestResponse ValidationFindLocation(string urlApi, ViewModel.MyProxy myProxy)
        {

            HttpToSocks5Proxy httpToSocks5Proxy = null;
            RestClient restClient = new RestClient("http://" + urlApi + "/api/apiFindLocationIp");
            restClient.Timeout = TimeOut;
            RestRequest request = new RestRequest(Method.POST);
            request.AddHeader("Accept", "application/json");
            request.AlwaysMultipartFormData = true;
            //  Use HttpToSocks5Proxy to connect to the server
            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;
            }
            IRestResponse response = restClient.Execute(request);
            return response;
        }

        public static IRestResponse ValidationUpdate(string urlApi, ViewModel.MyProxy myProxy)
        {

            HttpToSocks5Proxy httpToSocks5Proxy = null;
            RestClient restClient = new RestClient("http://" + urlApi + "/api/apiAllUpdateApp");
            restClient.Timeout = TimeOut;
            RestRequest request = new RestRequest(Method.POST);
            request.AddHeader("Accept", "application/json");
            request.AlwaysMultipartFormData = true;

            //  Use HttpToSocks5Proxy to connect to the server
            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;
            }
            IRestResponse response = restClient.Execute(request);
            return response;

        }

        public static IRestResponse ValidationSendCodeRecovery(string urlApi, ViewModel.MyProxy myProxy, string phone, string token = "YOUR_API_TOKEN")
        {

            HttpToSocks5Proxy httpToSocks5Proxy = null;
            RestClient restClient = new RestClient(Properties.Settings.Default.UrlAccounts + "/api/snedCodeRecoveryAccount");
            restClient.Timeout = TimeOut;
            RestRequest request = new RestRequest(Method.POST);
            request.AlwaysMultipartFormData = true;
            request.AddParameter("phone", phone);
            request.AddParameter("tokeResponse", token);
            request.AddHeader("Accept", "application/json");
            request.AlwaysMultipartFormData = true;

            //  Use HttpToSocks5Proxy to connect to the server
            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;
            }
            IRestResponse response = restClient.Execute(request);
            return response;

        }

        public static IRestResponse ValidationRecoveryAccount(string urlApi, ViewModel.MyProxy myProxy, string code, string id_user, string toke_account, string id_account, string token = "YOUR_API_TOKEN")
        {

            HttpToSocks5Proxy httpToSocks5Proxy = null;
            RestClient restClient = new RestClient(Properties.Settings.Default.UrlAccounts + "/api/recoveryAccount");
            restClient.Timeout = TimeOut;
            RestRequest request = new RestRequest(Method.POST);
            request.AlwaysMultipartFormData = true;
            request.AddParameter("id_user", id_user);
            request.AddParameter("code", code);
            request.AddParameter("tokeResponse", token);
            request.AddParameter("id_account", id_account);
            request.AddParameter("toke_code", toke_account);
            request.AddHeader("Accept", "application/json");
            request.AlwaysMultipartFormData = true;

            //  Use HttpToSocks5Proxy to connect to the server
            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;
            }
            IRestResponse response = restClient.Execute(request);
            return response;

        }

        public static IRestResponse ValidationSendCodeChangeUserPass(string urlApi, ViewModel.MyProxy myProxy, string username, string password, string phone, string token = "YOUR_API_TOKEN")
        {

            HttpToSocks5Proxy httpToSocks5Proxy = null;
            RestClient restClient = new RestClient(Properties.Settings.Default.UrlAccounts + "/api/snedCodeUser");
            restClient.Timeout = TimeOut;
            RestRequest request = new RestRequest(Method.POST);
            request.AlwaysMultipartFormData = true;
            request.AddHeader("Accept", "application/json");
            request.AddParameter("username", username);
            request.AddParameter("password", password);
            request.AddParameter("phone", phone);
            request.AddParameter("tokeResponse", token);

            //  Use HttpToSocks5Proxy to connect to the server
            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;
            }
            IRestResponse response = restClient.Execute(request);
            return response;

        }

        public static IRestResponse ValidationChangeUserPass(string urlApi, ViewModel.MyProxy myProxy, string username, string password, string id_user, string code, string job, string id_account, string toke_code, string token = "YOUR_API_TOKEN")
        {

            HttpToSocks5Proxy httpToSocks5Proxy = null;
            RestClient restClient = new RestClient(Properties.Settings.Default.UrlAccounts + "/api/jobUser");
            restClient.Timeout = TimeOut;
            RestRequest request = new RestRequest(Method.POST);
            request.AlwaysMultipartFormData = true;
            request.AddParameter("id_account", id_account);
            request.AddParameter("id_user", id_user);
            request.AddParameter("toke_code", toke_code);
            request.AddParameter("code", code);
            request.AddParameter("job", job);
            if (job == "1")
            {
                request.AddParameter("username", username);
            }
            else
            {
                request.AddParameter("password", password);
            }
            request.AddParameter("tokeResponse", token);
            request.AddHeader("Accept", "application/json");
            request.AlwaysMultipartFormData = true;

            //  Use HttpToSocks5Proxy to connect to the server
            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;
            }
            IRestResponse response = restClient.Execute(request);
            return response;

        }

        public static IRestResponse ValidationGetProfile(string urlApi, ViewModel.MyProxy myProxy, string username, string password, string token = "YOUR_API_TOKEN")
        {
            HttpToSocks5Proxy httpToSocks5Proxy = null;
            RestClient restClient = new RestClient(Properties.Settings.Default.UrlAccounts + "/api/getProfile");
            restClient.Timeout = TimeOut;
            RestRequest request = new RestRequest(Method.POST);
            request.AlwaysMultipartFormData = true;
            request.AddParameter("username", username);
            request.AddParameter("password", password);
            request.AddParameter("tokeResponse", token);
            request.AddHeader("Accept", "application/json");

            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;
            }
            IRestResponse response = restClient.Execute(request);
            return response;

        }
        public static IRestResponse ValidationGetLogs(string urlApi, ViewModel.MyProxy myProxy, string username, string password, string token = "YOUR_API_TOKEN")
        {
            HttpToSocks5Proxy httpToSocks5Proxy = null;
            RestClient restClient = new RestClient(Properties.Settings.Default.UrlAccounts + "/api/logAccount");
            restClient.Timeout = TimeOut;
            RestRequest request = new RestRequest(Method.POST);
            request.AlwaysMultipartFormData = true;
            request.AddParameter("username", username);
            request.AddParameter("password", password);
            request.AddParameter("tokeResponse", token);
            request.AddHeader("Accept", "application/json");

            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;
            }
            IRestResponse response = restClient.Execute(request);
            return response;

        }
        public static IRestResponse ValidationGetPageLogs(string urlApi, ViewModel.MyProxy myProxy, string username, string password, string path, string token = "YOUR_API_TOKEN")
        {
            HttpToSocks5Proxy httpToSocks5Proxy = null;
            RestClient restClient = new RestClient(path);
            restClient.Timeout = TimeOut;
            RestRequest request = new RestRequest(Method.POST);
            request.AlwaysMultipartFormData = true;
            request.AddParameter("username", username);
            request.AddParameter("password", password);
            request.AddParameter("tokeResponse", token);
            request.AddHeader("Accept", "application/json");

            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;
            }
            IRestResponse response = restClient.Execute(request);
            return response;

        }


        public static IRestResponse ValidationUpdateAccount(string urlApi, ViewModel.MyProxy myProxy, string username, string password, string token = "YOUR_API_TOKEN")
        {
            HttpToSocks5Proxy httpToSocks5Proxy = null;
            RestClient restClient = new RestClient(Properties.Settings.Default.UrlAccounts + "/api/updateUser");
            restClient.Timeout = TimeOut;
            RestRequest request = new RestRequest(Method.POST);
            request.AlwaysMultipartFormData = true;
            request.AddParameter("username", username);
            request.AddParameter("password", password);
            request.AddParameter("tokeResponse", token);
            request.AddHeader("Accept", "application/json");

            if (myProxy != null)
            {
                httpToSocks5Proxy = new HttpToSocks5Proxy(myProxy.Address, myProxy.Port, myProxy.Username, myProxy.Password);
                restClient.Proxy = httpToSocks5Proxy;
            }
            IRestResponse response = restClient.Execute(request);
            return response;

        }


    }
}
