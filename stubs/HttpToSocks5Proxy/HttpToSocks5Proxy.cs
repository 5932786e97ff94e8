// Stand-in for the HttpToSocks5Proxy NuGet package, written for this project: a local HTTP proxy that carries each request through a SOCKS5 server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MihaZupan
{
    /// <summary>
    /// An <see cref="IWebProxy"/> that listens on 127.0.0.1 as an HTTP proxy and sends every request
    /// (plain requests and CONNECT tunnels) through a SOCKS5 server (RFC 1928), with user/password
    /// authentication (RFC 1929) when a username is given.
    /// </summary>
    public class HttpToSocks5Proxy : IWebProxy
    {
        private const int MaxHeadLength = 64 * 1024;
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        private readonly string socks5Hostname;
        private readonly int socks5Port;
        private readonly string username;
        private readonly string password;
        private readonly TcpListener listener;

        public HttpToSocks5Proxy(string socks5Hostname, int socks5Port, string username, string password)
        {
            if (string.IsNullOrEmpty(socks5Hostname))
            {
                throw new ArgumentNullException(nameof(socks5Hostname));
            }
            this.socks5Hostname = socks5Hostname;
            this.socks5Port = socks5Port;
            this.username = username;
            this.password = password ?? string.Empty;

            // The local proxy always listens on a free port that the system picks, because this
            // stub's constructor takes no port; the package's constructors also accept an optional
            // internalServerPort that fixes the port.
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            InternalServerPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "HttpToSocks5Proxy " + InternalServerPort }.Start();
        }

        /// <summary>The port of the local HTTP proxy on 127.0.0.1.</summary>
        public int InternalServerPort { get; }

        public ICredentials Credentials { get; set; }

        public Uri GetProxy(Uri destination)
        {
            return new Uri("http://127.0.0.1:" + InternalServerPort);
        }

        public bool IsBypassed(Uri host)
        {
            return false;
        }

        private void AcceptLoop()
        {
            while (true)
            {
                Socket client;
                try
                {
                    client = listener.AcceptSocket();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => HandleClient(client)) { IsBackground = true }.Start();
            }
        }

        private void HandleClient(Socket client)
        {
            using (client)
            {
                byte[] extra;
                string head = ReadHead(client, out extra);
                string host;
                int port;
                byte[] toServer;
                bool isConnect;
                if (head == null || !ParseRequest(head, extra, out host, out port, out toServer, out isConnect))
                {
                    SendStatus(client, "400 Bad Request");
                    return;
                }

                Socket server;
                try
                {
                    server = ConnectThroughSocks5(host, port);
                }
                catch (Exception)
                {
                    SendStatus(client, "502 Bad Gateway");
                    return;
                }

                using (server)
                {
                    try
                    {
                        if (isConnect)
                        {
                            client.Send(Latin1.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                        }
                        server.Send(toServer);
                    }
                    catch (SocketException)
                    {
                        return;
                    }
                    Thread upstream = new Thread(() => Pump(client, server)) { IsBackground = true };
                    upstream.Start();
                    Pump(server, client);
                    upstream.Join();
                }
            }
        }

        /// <summary>
        /// CONNECT host:port sends the already-read bytes on as they are; an absolute-URI request is
        /// rewritten to origin-form, without Proxy-* headers and with Connection: close (one request per connection).
        /// </summary>
        private static bool ParseRequest(string head, byte[] extra, out string host, out int port, out byte[] toServer, out bool isConnect)
        {
            string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
            string[] requestLine = lines[0].Split(' ');
            host = null;
            port = 0;
            toServer = extra;
            isConnect = requestLine[0].Equals("CONNECT", StringComparison.OrdinalIgnoreCase);
            if (requestLine.Length != 3)
            {
                return false;
            }
            if (isConnect)
            {
                int colon = requestLine[1].LastIndexOf(':');
                host = colon > 0 ? requestLine[1].Substring(0, colon).Trim('[', ']') : null;
                return host != null && int.TryParse(requestLine[1].Substring(colon + 1), out port);
            }

            Uri uri;
            if (!Uri.TryCreate(requestLine[1], UriKind.Absolute, out uri) || uri.Scheme != Uri.UriSchemeHttp)
            {
                return false;
            }
            host = uri.IdnHost.Trim('[', ']');
            port = uri.Port;
            StringBuilder builder = new StringBuilder();
            builder.Append(requestLine[0]).Append(' ').Append(uri.PathAndQuery).Append(' ').Append(requestLine[2]).Append("\r\n");
            for (int i = 1; i < lines.Length; i++)
            {
                string name = lines[i].Split(':')[0].Trim();
                if (!name.Equals("Proxy-Connection", StringComparison.OrdinalIgnoreCase)
                    && !name.Equals("Proxy-Authorization", StringComparison.OrdinalIgnoreCase)
                    && !name.Equals("Connection", StringComparison.OrdinalIgnoreCase))
                {
                    builder.Append(lines[i]).Append("\r\n");
                }
            }
            builder.Append("Connection: close\r\n\r\n");
            toServer = Concat(Latin1.GetBytes(builder.ToString()), extra);
            return true;
        }

        /// <summary>Reads up to the blank line; returns the head (without it) and the bytes already read after it, or null.</summary>
        private static string ReadHead(Socket client, out byte[] extra)
        {
            extra = new byte[0];
            List<byte> received = new List<byte>();
            byte[] buffer = new byte[8192];
            try
            {
                while (received.Count < MaxHeadLength)
                {
                    int read = client.Receive(buffer);
                    if (read == 0)
                    {
                        return null;
                    }
                    received.AddRange(new ArraySegment<byte>(buffer, 0, read));
                    string text = Latin1.GetString(received.ToArray());
                    int end = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    if (end >= 0)
                    {
                        extra = received.GetRange(end + 4, received.Count - end - 4).ToArray();
                        return text.Substring(0, end);
                    }
                }
            }
            catch (SocketException)
            {
            }
            return null;
        }

        private Socket ConnectThroughSocks5(string host, int port)
        {
            Socket socket = new TcpClient(socks5Hostname, socks5Port).Client;
            try
            {
                bool useAuth = !string.IsNullOrEmpty(username);
                socket.Send(useAuth ? new byte[] { 5, 2, 0, 2 } : new byte[] { 5, 1, 0 });
                byte[] reply = ReadExactly(socket, 2);
                if (reply[0] != 5 || (reply[1] != 0 && !(useAuth && reply[1] == 2)))
                {
                    throw new IOException("SOCKS5 server accepted none of the offered methods");
                }
                if (reply[1] == 2)
                {
                    byte[] user = Encoding.UTF8.GetBytes(username);
                    byte[] pass = Encoding.UTF8.GetBytes(password);
                    socket.Send(Concat(new byte[] { 1, (byte)user.Length }, user, new[] { (byte)pass.Length }, pass));
                    if (ReadExactly(socket, 2)[1] != 0)
                    {
                        throw new IOException("SOCKS5 authentication failed");
                    }
                }

                IPAddress address;
                byte[] destination;
                if (IPAddress.TryParse(host, out address))
                {
                    byte type = address.AddressFamily == AddressFamily.InterNetwork ? (byte)1 : (byte)4;
                    destination = Concat(new[] { type }, address.GetAddressBytes());
                }
                else
                {
                    byte[] name = Encoding.ASCII.GetBytes(host);
                    destination = Concat(new byte[] { 3, (byte)name.Length }, name);
                }
                socket.Send(Concat(new byte[] { 5, 1, 0 }, destination, new[] { (byte)(port >> 8), (byte)port }));

                reply = ReadExactly(socket, 4);
                if (reply[0] != 5 || reply[1] != 0)
                {
                    throw new IOException("SOCKS5 CONNECT failed with reply " + reply[1]);
                }
                int addressLength = reply[3] == 1 ? 4 : reply[3] == 4 ? 16 : ReadExactly(socket, 1)[0];
                ReadExactly(socket, addressLength + 2);
                return socket;
            }
            catch
            {
                socket.Close();
                throw;
            }
        }

        private static byte[] ReadExactly(Socket socket, int count)
        {
            byte[] buffer = new byte[count];
            for (int offset = 0; offset < count;)
            {
                int read = socket.Receive(buffer, offset, count - offset, SocketFlags.None);
                if (read == 0)
                {
                    throw new IOException("SOCKS5 server closed the connection");
                }
                offset += read;
            }
            return buffer;
        }

        /// <summary>Copies one direction until end of stream, then half-closes; on an error shuts both sockets down.</summary>
        private static void Pump(Socket from, Socket to)
        {
            byte[] buffer = new byte[81920];
            try
            {
                int read;
                while ((read = from.Receive(buffer)) > 0)
                {
                    to.Send(buffer, read, SocketFlags.None);
                }
                to.Shutdown(SocketShutdown.Send);
            }
            catch (Exception)
            {
                try
                {
                    from.Shutdown(SocketShutdown.Both);
                    to.Shutdown(SocketShutdown.Both);
                }
                catch (Exception)
                {
                }
            }
        }

        private static void SendStatus(Socket client, string status)
        {
            try
            {
                client.Send(Latin1.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
                client.Shutdown(SocketShutdown.Send);
            }
            catch (Exception)
            {
            }
        }

        private static byte[] Concat(params byte[][] parts)
        {
            List<byte> all = new List<byte>();
            foreach (byte[] part in parts)
            {
                all.AddRange(part);
            }
            return all.ToArray();
        }
    }
}
