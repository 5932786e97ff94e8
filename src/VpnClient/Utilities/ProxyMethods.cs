/*
 * Stores proxy settings as BinaryFormatter files in the directory from
 * PublicClass.GetCurrentDirectori: a list of proxies in one file and one selected proxy in
 * another. GetProxies and GetProxy read these files with a binder that resolves only a fixed set
 * of types, and fall back to an empty list or a new MyProxy when deserialization throws. The add,
 * update and delete methods change a list and then call Save, which rewrites the whole list file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Threading;
using VpnClient.Utilitis;
using VpnClient.ViewModel;

namespace VpnClient.Utilities
{
    public static class ProxyMethods
    {
        /// <summary>
        /// Both paths are computed once, when the class is first used.
        /// </summary>
        public static string proxyListPath = PublicClass.GetCurrentDirectori() + "\\Proxies.Data";
        public static string proxyPath = PublicClass.GetCurrentDirectori() + "\\Proxy.Data";

        public static List<MyProxy> GetProxies()
        {
            // When the file is missing, an empty list is written first so that later reads find a
            // file.
            if (File.Exists(proxyListPath))
            {
                using (FileStream file = new FileStream(proxyListPath, FileMode.Open, FileAccess.Read))
                {
                    var formatter = new BinaryFormatter();
                    formatter.Binder = new ProxySerializationBinder();
                    List<MyProxy> proxies = null;
                    try
                    {
                        // The `as` cast returns null if the file holds some other allowed type.
                        // Only thrown exceptions fall back to an empty list.
                        proxies = formatter.Deserialize(file) as List<MyProxy>;
                    }
                    catch (Exception ex)
                    {
                        proxies = new List<MyProxy>();
                    }
                    return proxies;
                }
            }
            else
            {
                var proxies = new List<MyProxy>();
                Save(proxies);
                return proxies;
            }
        }

        public static MyProxy GetProxy()
        {
            if (File.Exists(proxyPath))
            {
                PublicClass.Log("logVpnInfoo.txt", " GetProxy1");

                using (FileStream file = new FileStream(proxyPath, FileMode.Open, FileAccess.Read))
                {
                    var formatter = new BinaryFormatter();
                    formatter.Binder = new ProxySerializationBinder();
                    MyProxy proxy = null;
                    try
                    {
                        proxy = formatter.Deserialize(file) as MyProxy;
                    }
                    catch (Exception ex)
                    {
                        proxy = new MyProxy();
                    }
                    return proxy;
                }
            }
            else
            {
                // Save ignores null, so nothing is written here, and callers get null when the
                // file is missing.
                MyProxy proxy = null;
                Save(proxy);
                return proxy;
            }
        }

        /// <summary>
        /// The argument is cast to List&lt;MyProxy&gt;. This method writes only the list file,
        /// never the single-proxy file.
        /// </summary>
        public static void Save(object file)
        {
            if (file != null)
            {
                PublicClass.Log("logVpnInfoo.txt", " GetProxy2");

                byte[] fieByte = GetProxyBytes(file as List<MyProxy>);
                PublicClass.Log("logVpnInfoo.txt", " GetProxy3");

                File.WriteAllBytes(proxyListPath, fieByte);
                PublicClass.Log("logVpnInfoo.txt", " GetProxy4");

            }

        }

        /// <summary>
        /// This writes the single selected proxy that GetProxy reads. Unlike Save, it does not
        /// check for null.
        /// </summary>
        public static void SaveProxy(object file)
        {
            byte[] fieByte = GetProxyBytes(file as MyProxy);
            File.WriteAllBytes(proxyPath, fieByte);

        }

        /// <summary>
        /// Writing needs no binder; the binder only limits which types can be rebuilt when reading.
        /// </summary>
        public static byte[] GetProxyBytes(List<MyProxy> proxies)
        {
            byte[] Result = null;
            using (MemoryStream buffer = new MemoryStream())
            {
                var BFormatter = new BinaryFormatter();
                BFormatter.Serialize(buffer, proxies);
                Result = buffer.ToArray();
            }
            return Result;
        }

        public static byte[] GetProxyBytes(MyProxy proxy)
        {
            byte[] Result = null;
            using (MemoryStream buffer = new MemoryStream())
            {
                var BFormatter = new BinaryFormatter();
                BFormatter.Serialize(buffer, proxy);
                Result = buffer.ToArray();
            }
            return Result;
        }

        /// <summary>
        /// The id is used as a list position, not compared with MyProxy.Id. A position outside the
        /// list makes RemoveAt throw ArgumentOutOfRangeException.
        /// </summary>
        public static void DeleteProxy(int id)
        {
            var proxies = GetProxies();
            proxies.RemoveAt(id);
            Save(proxies);
        }

        public static void DeleteProxyFile()
        {
            File.Delete(proxyPath);
        }

        public static void DeleteProxy(ref List<MyProxy> proxies, MyProxy proxy)
        {
            // An item matches only if all five fields are equal. If none match, p is null, Remove
            // returns false, and the unchanged list is still saved.
            var p = proxies.FirstOrDefault(f => f.Address == proxy.Address && f.Password == proxy.Password
                          && f.Port == proxy.Port && f.Username == proxy.Username && f.Id == proxy.Id);
            proxies.Remove(p);
            Save(proxies);
        }


        public static void AddProxy(MyProxy proxy, List<MyProxy> proxies)
        {
            proxies.Add(proxy);
            Save(proxies);
        }

        public static void UpdateProxy(MyProxy Newproxy, List<MyProxy> proxies)
        {
            // The match uses Id alone. If no item has that Id, proxy is null and the next line
            // throws.
            var proxy = proxies.FirstOrDefault(f => f.Id == Newproxy.Id);
            proxy.Address = Newproxy.Address;
            proxy.Port = Newproxy.Port;
            proxy.Username = Newproxy.Username;
            proxy.Password = Newproxy.Password;
            proxy.Id = Newproxy.Id;
            Save(proxies);

        }

        public static bool IsContain(MyProxy myProxy, MyProxy winSplashProxy)
        {
            if (myProxy != null && winSplashProxy != null)
            {
                // The non-short-circuit & evaluates all five comparisons, but the result is the
                // same as with &&.
                var res = myProxy.Address == winSplashProxy.Address &
                    myProxy.Port == winSplashProxy.Port &
                          myProxy.Password == winSplashProxy.Password &
                          myProxy.Username == winSplashProxy.Username &
                          myProxy.Id == winSplashProxy.Id;
                return res;
            }
            return false;
        }

        /// <summary>
        /// When a type is unknown or not allowed, BindToType throws SerializationException, and
        /// GetProxies and GetProxy catch it and use their fallback values.
        /// </summary>
        private sealed class ProxySerializationBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && IsAllowed(type))
                    return type;
                throw new SerializationException("Type not allowed: " + typeName);
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays, nullables and element types are checked recursively. For example,
                // MyProxy[] is allowed because its element type comes from MyProxy's assembly, and
                // int? is allowed because int is primitive. List<string> fails every check and is
                // rejected.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type == typeof(List<MyProxy>) || type.Assembly == typeof(MyProxy).Assembly)
                    return true;
                var underlying = Nullable.GetUnderlyingType(type);
                if (underlying != null)
                    return IsAllowed(underlying);
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(Guid) || type == typeof(TimeSpan);
            }
        }

    }
}
