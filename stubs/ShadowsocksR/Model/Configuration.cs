// Stand-in for the ShadowsocksR controller's configuration (Shadowsocks.Model), written for this
// project. It is kept as gui-config.json in the working directory, where winIndex.xaml.cs reads
// and rewrites the file after Start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Shadowsocks.Model
{
    /// <summary>
    /// The controller's configuration: its list of servers. There is always at least one entry,
    /// since the program fills configs[0].
    /// </summary>
    [DataContract]
    public class Configuration
    {
        /// <summary>
        /// The file the configuration is kept in, relative to the working directory.
        /// </summary>
        internal const string FileName = "gui-config.json";

        [DataMember(Name = "configs")]
        public List<Server> configs = new List<Server>();

        /// <summary>
        /// Reads gui-config.json. A missing or unreadable file (the program blanks values in it
        /// by text replacement, which can break it) gives a new configuration; either way the
        /// list holds at least one server.
        /// </summary>
        internal static Configuration Load()
        {
            Configuration configuration = null;
            try
            {
                if (File.Exists(FileName))
                {
                    using (FileStream stream = File.OpenRead(FileName))
                    {
                        DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Configuration));
                        configuration = serializer.ReadObject(stream) as Configuration;
                    }
                }
            }
            catch (Exception)
            {
                configuration = null;
            }

            if (configuration == null)
            {
                configuration = new Configuration();
            }

            if (configuration.configs == null)
            {
                configuration.configs = new List<Server>();
            }

            configuration.configs.RemoveAll(s => s == null);
            if (configuration.configs.Count == 0)
            {
                configuration.configs.Add(new Server());
            }

            return configuration;
        }

        /// <summary>
        /// Writes gui-config.json (UTF-8, indented). Values are written as they are, escaping only
        /// what JSON requires, so the program's text replacement of a value finds it in the file.
        /// </summary>
        internal static void Save(Configuration configuration)
        {
            StringBuilder json = new StringBuilder();
            json.Append("{\n  \"configs\": [");
            List<Server> servers = configuration.configs ?? new List<Server>();
            for (int i = 0; i < servers.Count; i++)
            {
                Server server = servers[i] ?? new Server();
                json.Append(i == 0 ? "\n" : ",\n");
                json.Append("    {\n");
                json.Append("      \"server\": ").Append(Quote(server.server)).Append(",\n");
                json.Append("      \"server_port\": ").Append(server.server_port).Append(",\n");
                json.Append("      \"password\": ").Append(Quote(server.password)).Append(",\n");
                json.Append("      \"method\": ").Append(Quote(server.method)).Append(",\n");
                json.Append("      \"obfs\": ").Append(Quote(server.obfs)).Append("\n");
                json.Append("    }");
            }

            json.Append(servers.Count == 0 ? "]\n}\n" : "\n  ]\n}\n");
            File.WriteAllText(FileName, json.ToString(), new UTF8Encoding(false));
        }

        private static string Quote(string value)
        {
            if (value == null)
            {
                return "null";
            }

            StringBuilder quoted = new StringBuilder("\"");
            foreach (char c in value)
            {
                if (c == '"' || c == '\\')
                {
                    quoted.Append('\\').Append(c);
                }
                else if (c < ' ')
                {
                    quoted.Append("\\u").Append(((int)c).ToString("x4"));
                }
                else
                {
                    quoted.Append(c);
                }
            }

            return quoted.Append('"').ToString();
        }
    }
}
