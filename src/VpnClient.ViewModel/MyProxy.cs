/*
 * Serializable proxy record holding an id, an address, a port and credentials. The five-argument
 * constructor copies each argument into its matching property; the parameterless one leaves the
 * strings null and Port at 0.
 */
namespace VpnClient.ViewModel
{
    [System.Serializable]
    public class MyProxy
    {

        public MyProxy(string id, string address, int port, string username, string password)
        {
            this.Id = id;
            this.Address = address;
            this.Port = port;
            this.Username = username;
            this.Password = password;
        }
        public MyProxy()
        {
        }
        public string Id { set; get; }
        public string Address { set; get; }
        public int Port { set; get; }
        public string Username { set; get; }
        public string Password { set; get; }
    }
}
