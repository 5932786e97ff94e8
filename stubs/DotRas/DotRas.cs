// Stand-in for the DotRas library (Windows RAS dialling, a service of the operating system),
// written for this project. It dials nothing: phone-book entries are kept in the .pbk file
// (INI sections with PhoneNumber=), a dial of an entry that has a phone number "connects" and
// is kept as an active connection until it is hung up, so the program's flow runs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace DotRas
{
    public enum RasVpnStrategy { Default, PptpOnly, PptpFirst, L2tpOnly, L2tpFirst, SstpOnly, SstpFirst, IkeV2Only, IkeV2First }

    public enum RasDeviceType { Modem, Isdn, X25, Vpn, Pad, Generic, Serial, FrameRelay, Atm, Sonet, SW56, Irda, Parallel, PPPoE }

    public enum RasPreSharedKey { Client, Server, Ddm }

    public class RasHandle
    {
    }

    public class RasDevice
    {
        public string Name { get; private set; }
        public RasDeviceType DeviceType { get; private set; }

        public static RasDevice Create(string name, RasDeviceType deviceType)
        {
            return new RasDevice { Name = name, DeviceType = deviceType };
        }
    }

    public class RasEntryOptions
    {
        public bool UsePreSharedKey { get; set; }
        public bool UseLogOnCredentials { get; set; }
        public bool RequirePap { get; set; }
        public bool ReconnectIfDropped { get; set; }
        public bool ShowDialingProgress { get; set; }
    }

    public class RasEntry
    {
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public RasVpnStrategy VpnStrategy { get; set; }
        public RasDevice Device { get; set; }
        public RasEntryOptions Options { get; } = new RasEntryOptions();
        internal RasPhoneBook Owner { get; set; }

        /// <summary>
        /// The last argument is ignored in this stub, which sets only the name, phone number,
        /// strategy and device; DotRas also applies useRemoteDefaultGateway to the entry's options.
        /// </summary>
        public static RasEntry CreateVpnEntry(string name, string serverAddress, RasVpnStrategy strategy, RasDevice device, bool useRemoteDefaultGateway)
        {
            return new RasEntry { Name = name, PhoneNumber = serverAddress, VpnStrategy = strategy, Device = device };
        }

        public bool Update()
        {
            if (Owner == null)
            {
                return false;
            }
            Owner.Write();
            return true;
        }

        /// <summary>
        /// In this stub the key and value are ignored and nothing is stored, so this only reports
        /// whether the entry belongs to a phone book; DotRas saves the pre-shared key for the
        /// entry.
        /// </summary>
        public bool UpdateCredentials(RasPreSharedKey key, string value)
        {
            return Owner != null;
        }
    }

    public class RasEntryCollection : Collection<RasEntry>
    {
        private readonly RasPhoneBook owner;

        internal RasEntryCollection(RasPhoneBook owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Only adding is overridden here, so removing an entry from this collection leaves its
        /// section in the .pbk file; in DotRas, removing an entry also deletes it from the phone
        /// book.
        /// </summary>
        protected override void InsertItem(int index, RasEntry item)
        {
            item.Owner = owner;
            base.InsertItem(index, item);
            owner.Write();
        }
    }

    public class RasPhoneBook : IDisposable
    {
        public static readonly string AllUsersPath = @"C:\ProgramData\Microsoft\Network\Connections\Pbk\rasphone.pbk";

        public string Path { get; private set; }
        public RasEntryCollection Entries { get; private set; }

        public void Open()
        {
            Open(AllUsersPath);
        }

        public void Open(string phoneBookPath)
        {
            Path = phoneBookPath;
            Entries = new RasEntryCollection(this);
            var entries = ReadEntries(phoneBookPath);
            Path = null;
            foreach (var entry in entries)
            {
                Entries.Add(entry);
            }
            Path = phoneBookPath;
        }

        // The stand-in holds no file watcher, so there is nothing to release.
        public void Dispose()
        {
        }

        internal static List<RasEntry> ReadEntries(string path)
        {
            var entries = new List<RasEntry>();
            if (!File.Exists(path))
            {
                return entries;
            }
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    entries.Add(new RasEntry { Name = line.Substring(1, line.Length - 2) });
                }
                else if (entries.Count > 0 && line.StartsWith("PhoneNumber=", StringComparison.OrdinalIgnoreCase))
                {
                    entries[entries.Count - 1].PhoneNumber = line.Substring("PhoneNumber=".Length);
                }
            }
            return entries;
        }

        internal void Write()
        {
            if (Path == null)
            {
                return;
            }
            // Other keys of the file are kept; only each entry's PhoneNumber is rewritten.
            var lines = File.Exists(Path) ? File.ReadAllLines(Path).ToList() : new List<string>();
            foreach (var entry in Entries)
            {
                int start = lines.FindIndex(l => l.Trim() == "[" + entry.Name + "]");
                if (start < 0)
                {
                    lines.Add("[" + entry.Name + "]");
                    lines.Add("PhoneNumber=" + entry.PhoneNumber);
                    continue;
                }
                int end = lines.FindIndex(start + 1, l => l.Trim().StartsWith("["));
                if (end < 0)
                {
                    end = lines.Count;
                }
                int phone = lines.FindIndex(start + 1, end - start - 1, l => l.Trim().StartsWith("PhoneNumber=", StringComparison.OrdinalIgnoreCase));
                if (phone < 0)
                {
                    lines.Insert(start + 1, "PhoneNumber=" + entry.PhoneNumber);
                }
                else
                {
                    lines[phone] = "PhoneNumber=" + entry.PhoneNumber;
                }
            }
            var folder = System.IO.Path.GetDirectoryName(Path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllLines(Path, lines);
        }
    }

    public class RasConnection
    {
        private static readonly List<RasConnection> active = new List<RasConnection>();

        public string EntryName { get; private set; }
        public string PhoneBookPath { get; private set; }
        public RasHandle Handle { get; private set; }

        internal static void Add(string entryName, string phoneBookPath, RasHandle handle)
        {
            lock (active)
            {
                active.Add(new RasConnection { EntryName = entryName, PhoneBookPath = phoneBookPath, Handle = handle });
            }
        }

        public static ReadOnlyCollection<RasConnection> GetActiveConnections()
        {
            lock (active)
            {
                return active.ToList().AsReadOnly();
            }
        }

        public static RasConnection GetActiveConnectionByName(string entryName, string phoneBookPath)
        {
            lock (active)
            {
                return active.FirstOrDefault(c => c.EntryName == entryName
                    && string.Equals(System.IO.Path.GetFullPath(c.PhoneBookPath), System.IO.Path.GetFullPath(phoneBookPath), StringComparison.OrdinalIgnoreCase));
            }
        }

        public void HangUp()
        {
            lock (active)
            {
                active.Remove(this);
            }
        }
    }

    public class StateChangedEventArgs : EventArgs
    {
        public string State { get; internal set; }
        public string ErrorMessage { get; internal set; }
    }

    public class DialCompletedEventArgs : EventArgs
    {
        public RasHandle Handle { get; internal set; }
        public bool Connected { get; internal set; }
        public bool Cancelled { get; internal set; }
        public Exception Error { get; internal set; }
    }

    public class RasDialer
    {
        private bool cancelled;

        public string EntryName { get; set; }
        public string PhoneBookPath { get; set; }
        public NetworkCredential Credentials { get; set; }
        public bool IsBusy { get; private set; }

        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<DialCompletedEventArgs> DialCompleted;

        public RasHandle DialAsync()
        {
            var entry = RasPhoneBook.ReadEntries(PhoneBookPath).FirstOrDefault(e => e.Name == EntryName);
            if (entry == null)
            {
                throw new ArgumentException("The entry " + EntryName + " is not in the phone book " + PhoneBookPath);
            }
            var handle = new RasHandle();
            IsBusy = true;
            cancelled = false;
            Task.Run(() =>
            {
                bool connected = !cancelled && !string.IsNullOrEmpty(entry.PhoneNumber);
                string error = connected ? null : (cancelled ? "The dial was cancelled." : "The entry has no phone number.");
                StateChanged?.Invoke(this, new StateChangedEventArgs { State = connected ? "Connected" : "Disconnected", ErrorMessage = error });
                if (connected)
                {
                    RasConnection.Add(EntryName, PhoneBookPath, handle);
                }
                IsBusy = false;
                DialCompleted?.Invoke(this, new DialCompletedEventArgs { Handle = handle, Connected = connected, Cancelled = cancelled });
            });
            return handle;
        }

        public void DialAsyncCancel()
        {
            cancelled = true;
            IsBusy = false;
        }
    }
}
