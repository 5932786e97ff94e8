// Stand-in for the ShadowsocksR controller (Shadowsocks.Controller), a whole proxy client program,
// written for this project from the way winIndex.xaml.cs and winSplash.xaml.cs call it. It keeps
// the configuration it is given (gui-config.json in the working directory) and whether it is
// started; it proxies nothing.
using System;
using Shadowsocks.Model;

namespace Shadowsocks.Controller
{
    public class ShadowsocksController
    {
        private readonly object sync = new object();
        private Configuration configuration;
        private bool started;

        /// <summary>
        /// The configuration in use: the one last saved through this controller, else the one in
        /// gui-config.json, else a new one. It always has at least one server in configs.
        /// </summary>
        public Configuration GetCurrentConfiguration()
        {
            lock (this.sync)
            {
                if (this.configuration == null)
                {
                    this.configuration = Configuration.Load();
                }

                return this.configuration;
            }
        }

        /// <summary>
        /// Keeps the configuration and writes it to gui-config.json.
        /// </summary>
        public void SaveServersConfig(Configuration config)
        {
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }

            lock (this.sync)
            {
                this.configuration = config;
                Configuration.Save(config);
            }
        }

        /// <summary>
        /// Marks the controller started; a second Start does nothing.
        /// </summary>
        public void Start()
        {
            lock (this.sync)
            {
                if (this.started)
                {
                    return;
                }

                this.GetCurrentConfiguration();
                this.started = true;
            }
        }

        /// <summary>
        /// Marks the controller stopped; stopping one that is not started does nothing.
        /// </summary>
        public void Stop()
        {
            lock (this.sync)
            {
                if (!this.started)
                {
                    return;
                }

                this.started = false;
            }
        }
    }
}
