/*
 * Runs the client's connection lifecycle and keeps the main window in step with it. RAS
 * connections are dialed through DotRas from a phone book entry, and their completion callbacks
 * switch the UI. Other connection types are polled by DispatcherTimers that watch a static flag
 * until it turns true or a tick budget runs out. ChangeUiToConnected and ChangeUiToUnConnected are
 * the shared end points: they swap the connection panel, set the animation resources, apply the
 * kill-switch rules and start or stop the clock and traffic timers. winIndexStatic must be
 * assigned before any of these run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using DotRas;
using MaterialDesignThemes.Wpf;
using VpnClient.CustomUserControls;
using VpnClient.Utilities;
using VpnClient.Utilitis;
using VpnClient.ViewModel;
using VpnClient.Wpf.CustomUserControls;
using VpnClient.Wpf.CustomWindows;
using Application = System.Windows.Application;

namespace VpnClient.Wpf
{
	public static partial class Vpns
	{
		public static bool CISCOIsConnect = false;
		/// <summary>
		/// Counts polling ticks without a connection. All Check*IsConnected timers share it, and
		/// each of them resets it to 0 when it connects or gives up.
		/// </summary>
		public static int connectCheckTicks = 0;
		/// <summary>
		/// Holds only the most recently started polling timer, because each Check*IsConnected call
		/// replaces it. Every such timer is also added to winSplash.DispatcherTimers.
		/// </summary>
		private static DispatcherTimer timerDisConnect;
		/// <summary>
		/// Adapter read at connect time. The traffic timer measures this adapter's counters.
		/// </summary>
		private static NetworkInterface networkInterfaceActive;
		private static NetworkInterface[] allInterfaces;
		/// <summary>
		/// Start of the current session, read by ClockTimer_Tick to compute the elapsed time.
		/// </summary>
		private static DateTime connectedTime;
		/// <summary>
		/// Elements 0 and 1 are passed back to PublicClass.Statistics as the first and second
		/// baselines on each traffic tick.
		/// </summary>
		private static long[] baselineBytes;
		/// <summary>
		/// Current DotRas dialer, replaced on each connect. Whether it is null decides which branch
		/// DisConnect takes.
		/// </summary>
		private static RasDialer dialer;
		/// <summary>
		/// Handle from the last DialAsync. DisConnect takes its first branch only when this is set.
		/// </summary>
		private static RasHandle handle;

		private static int counterRecieve = 0;

		/// <summary>
		/// Cleared by ChangeUiToConnected and set again by ChangeUiToUnConnected.
		/// </summary>
		public static bool firstTimeConnect = true;

		/// <summary>
		/// Win32 call used by FlushMemory. Passing -1 for both sizes asks Windows to trim the
		/// process working set.
		/// </summary>
		[DllImport("kernel32.dll")]
		public static extern bool SetProcessWorkingSetSize(IntPtr process, int minSize, int maxSize);

		/// <summary>
		/// Main window to which every UI change is marshalled. Each ChangeUi* method reads it
		/// without a null check.
		/// </summary>
		public static winIndex winIndexStatic = null;
		/// <summary>
		/// When set, its IP display is refreshed on each connect and disconnect.
		/// </summary>
		public static FindLocationUC findLocationUC = null;

		public static List<NotificationMoreUC> notificationMoreUCs = new List<NotificationMoreUC>();


		/// <summary>
		/// Detects only while IsOldWindow is unset (0). Builds above 9000 store 1, all
		/// others store 2, and the value is saved at once.
		/// </summary>
		public static void CheckBuildNumber()
		{
			if (Properties.Settings.Default.IsOldWindow == 0)
			{
				int build = Environment.OSVersion.Version.Build;
				if (build > 9000)
				{
					Properties.Settings.Default.IsOldWindow = 1;
				}
				else
				{
					Properties.Settings.Default.IsOldWindow = 2;
				}
				Properties.Settings.Default.Save();
			}
		}

		/// <summary>
		/// Dials the fixed entry in the system-wide rasphone.pbk with the given credentials, and
		/// the outcome arrives later in Dialer_DialCompleted. An exception thrown while starting
		/// the dial is only logged, so the caller gets no sign of failure.
		/// </summary>
		public static void ConnectAsync(string username, string password)
		{
			dialer = new RasDialer();

			dialer.EntryName = "ZalsaTiaVpn";

			dialer.PhoneBookPath = @"C:\\ProgramData\\Microsoft\\Network\\Connections\\Pbk\\rasphone.pbk";

			// Subscribed before dialing so that a fast completion still reaches the handler.
			dialer.DialCompleted += Dialer_DialCompleted;

			PublicClass.Log(PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt", "*** Vpn is Starting... ***" + Environment.NewLine);

			try
			{
				dialer.Credentials = new NetworkCredential(username, password);

				handle = dialer.DialAsync();
			}
			catch (Exception ex)
			{
				PublicClass.Log(PublicClass.GetCurrentDirectori() + "\\logVpnWelvitro.txt", ex.Message + Environment.NewLine);
			}
		}

		private static void Dialer_DialCompleted(object sender, DialCompletedEventArgs e)
		{
			// Null means the dial finished without an active ZalsaTiaVpn connection, so the screen
			// returns to disconnected.
			var rasConnection = RasConnection.GetActiveConnectionByName("ZalsaTiaVpn", @"C:\ProgramData\Microsoft\Network\Connections\Pbk\rasphone.pbk");
			if (rasConnection != null)
			{
				foreach (Window wn in Application.Current.Windows)
				{
					// ChangeUiToConnected runs once for each open winIndex window. With one such
					// window it runs once; with none the UI stays as it was.
					if (wn.GetType() == typeof(winIndex))
					{
						ChangeUiToConnected();
					}
				}
			}
			else
			{
				ChangeUiToUnConnected();
			}
		}

		/// <summary>
		/// Cancels any dial still in progress, rewrites the server of the first entry in the phone
		/// book at pathConnection, then dials the entry named Server1 from that book. The new
		/// server reaches the dial only if Server1 is the book's first entry. If the file is
		/// missing, nothing happens beyond the first two log lines.
		/// </summary>
		public static void Connect(string username, string password, string preSharedKey, string server, string pathConnection)
		{
			// Only the seconds field (0 to 59) is logged, so these lines show progress within a
			// minute rather than full timestamps.
			PublicClass.Log(PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt", "Vpn Start It Time:" + DateTime.Now.Second);

			if (dialer != null)
			{
				if (dialer.IsBusy)
				{
					dialer.DialAsyncCancel();
				}
			}

			PublicClass.Log(PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt", "Vpn Ok SoFar Time:" + DateTime.Now.Second);


			if (File.Exists(pathConnection))
			{
				PublicClass.Log(PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt", "*** Vpn is Starting... ***" + Environment.NewLine);
				// Runs before the dialer is built so the dial reads the rewritten server address.
				UpdateConnection(server, pathConnection);
				dialer = new RasDialer();
				dialer.EntryName = "Server1";
				dialer.PhoneBookPath = pathConnection;
				// RAS completes on a thread of its own; Application.Windows may only be read on the UI thread.
				dialer.DialCompleted += (s, e) => Application.Current.Dispatcher.Invoke(() =>
				{
					var rasConnection = RasConnection.GetActiveConnectionByName("Server1", pathConnection);
					if (rasConnection != null)
					{						
                        foreach (Window wn in Application.Current.Windows)
						{
							if (wn.GetType() == typeof(winIndex))
							{
								ChangeUiToConnected();
							}
						}
					}
					else
					{
						ChangeUiToUnConnected();
					}
				});
				// State changes are only logged; the completion lambda above decides the UI.
				dialer.StateChanged += Dialer_StateChanged;
				PublicClass.Log(PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt", "Vpn Updated Time:" + DateTime.Now.Second);
				try
				{
					dialer.Credentials = new NetworkCredential(username, password);
					// Returns at once, and the outcome arrives through DialCompleted.
					handle = dialer.DialAsync();

					PublicClass.Log(PublicClass.GetCurrentDirectori() + @"\logVpnWelvitro.txt", "Connecting Vpn Time:" + DateTime.Now.Second);
				}
				catch (Exception ex)
				{
					PublicClass.Log(PublicClass.GetCurrentDirectori() + "\\logVpnWelvitro.txt", ex.Message + Environment.NewLine);
				}
			}
		}

		/// <summary>
		/// Logs only the error text carried by each state change.
		/// </summary>
		private static void Dialer_StateChanged(object sender, StateChangedEventArgs e)
		{
			PublicClass.Log(PublicClass.GetCurrentDirectori() + "\\logVpnWelvitro.txt", e.ErrorMessage + Environment.NewLine);
		}

		/// <summary>
		/// Runs on a thread-pool task and, when the phone book file exists, hangs up every active
		/// RAS connection on the machine, not only this client's. When both the dialer and the
		/// handle are set, a busy dial is cancelled first. When the dialer exists but no handle was
		/// obtained, nothing is hung up. The returned task lets callers await the hang-ups.
		/// </summary>
		public static Task DisConnect(string pathConnection)
		{
			return Task.Run(() =>
			{
				if (File.Exists(pathConnection) && dialer != null && handle != null)
				{
					if (dialer.IsBusy)
					{
						dialer.DialAsyncCancel();
					}
					var rasConnections = RasConnection.GetActiveConnections();
					if (rasConnections != null)
					{
						foreach (var rasConnection in rasConnections)
						{
							rasConnection.HangUp();
						}
					}
				}
				else if
			(File.Exists(pathConnection) && dialer == null)
				{
					var rasConnections = RasConnection.GetActiveConnections();
					if (rasConnections != null)
					{
						foreach (var rasConnection in rasConnections)
						{
							rasConnection.HangUp();
						}
					}
				}
			});
		}

		/// <summary>
		/// Writes server as the phone number of the phone book's first entry, which for a VPN entry
		/// is its host address, and saves it. A missing file or an empty book leaves everything
		/// unchanged. A failed Update is logged and swallowed.
		/// </summary>
		public static void UpdateConnection(string server, string pathConnection)
		{
			if (File.Exists(pathConnection))
			{
				RasPhoneBook rasPhoneBook = new RasPhoneBook();
				rasPhoneBook.Open(pathConnection);
				PublicClass.Log(PublicClass.GetCurrentDirectori() + "\\logVpnWelvitro.txt", "status1 Vpn Time:" + DateTime.Now.Second);
				if (rasPhoneBook.Entries != null)
				{
					PublicClass.Log(PublicClass.GetCurrentDirectori() + "\\logVpnWelvitro.txt", "status2 Vpn Time:" + DateTime.Now.Second);
					if (rasPhoneBook.Entries.Count > 0)
					{
						PublicClass.Log(PublicClass.GetCurrentDirectori() + "\\logVpnWelvitro.txt", "status3 Vpn Time:" + DateTime.Now.Second);
						// Only entry 0 is edited, whatever its name.
						rasPhoneBook.Entries[0].PhoneNumber = server;
						try
						{
							rasPhoneBook.Entries[0].Update();
						}
						catch (Exception ex)
						{
							PublicClass.Log(PublicClass.GetCurrentDirectori() + "\\logVpnWelvitro.txt", ex.Message + " Time:" + DateTime.Now.Second);
						}
					}
				}
				rasPhoneBook.Dispose();
			}
		}


		/// <summary>
		/// Polls Cisco.CiscoIsConnect every interval milliseconds. It switches the UI to connected
		/// the first time the flag is true. It gives up with the disconnected UI once 35 ticks have
		/// passed without the flag, or at once if StrThreadMustBeClose is not "n". For example,
		/// with interval 1000 and a counter starting at 0, the 36th tick, about 36 s in, gives up.
		/// The timer is registered in winSplash.DispatcherTimers so that disconnect can stop it.
		/// </summary>
		public static void CheckCISCOIsConnected(int interval)
		{
			timerDisConnect = new DispatcherTimer();
			winSplash.DispatcherTimers.Add(timerDisConnect);
			timerDisConnect.Tick += (s, e) =>
			{
				// The counter is shared, so a poll starts from whatever value an earlier one left;
				// both exits reset it to 0.
				if (connectCheckTicks < 35 && Application.Current.Resources["StrThreadMustBeClose"] as string == "n")
				{
					if (Cisco.CiscoIsConnect)
					{
						ChangeUiToConnected();
						connectCheckTicks = 0;
						timerDisConnect.Stop();
						timerDisConnect.IsEnabled = false;
					}
					else
					{
						connectCheckTicks++;
					}
				}
				else
				{
					connectCheckTicks = 0;
					// ChangeUiToUnConnected also sets StrThreadMustBeClose to "y", so a later poll
					// gives up on its first tick unless that resource is set back to "n" first.
					ChangeUiToUnConnected();
					timerDisConnect.Stop();
					timerDisConnect.IsEnabled = false;
				}
			};
			timerDisConnect.Interval = TimeSpan.FromMilliseconds(interval);
			timerDisConnect.Start();
		}

		/// <summary>
		/// Opens the file with FileShare.ReadWrite so a log another process is still writing can be
		/// read. Returns an empty string for a missing file or any read error, so callers can use
		/// Contains without a null check.
		/// </summary>
		public static string GetLogs(string logPath)
		{
			try
			{
				if (File.Exists(logPath))
				{
					using (FileStream fileStream = new FileStream(logPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						using (StreamReader streamReader = new StreamReader(fileStream, System.Text.Encoding.Default))
						{
							return streamReader.ReadToEnd();
						}
					}
				}
				return string.Empty;
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Searches for a fixed driver-failure phrase in one log: the fixed path when isOpenVpn is
		/// true, otherwise CiscoNewLogs.txt in the app directory. The whole file is searched, so a
		/// phrase left from an earlier session still counts.
		/// </summary>
		private static bool CheckLogsForDriver(bool isOpenVpn)
		{
			bool foundDriverMissing = false;
			if (isOpenVpn)
			{
				string logPath = @"C:\OpenVpnLogs\OpenVPNNewlog.txt";
				string logs = Vpns.GetLogs(logPath);
				if (logs.Contains("There are no TAP-Windows"))
				{
					foundDriverMissing = true;
				}
			}
			else
			{
				string logPath = PublicClass.GetCurrentDirectori() + "\\CiscoNewLogs.txt";
				string logs = Vpns.GetLogs(logPath);
				if (logs.Contains("Set up tun device failed"))
				{
					foundDriverMissing = true;
				}
			}
			return foundDriverMissing;
		}

		/// <summary>
		/// Maps status strings onto the UI, and any other text leaves the UI as it is. The driver
		/// check runs after every status, whichever it was.
		/// </summary>
		public static void CiscoNew_onStatusChanged(string status)
		{
			if (status == "Connected")
			{
				ChangeUiToConnected();
			}
			else if (status == "Failed to connect" || status == "CiscoNew process killed" || status == "Disconnected")
			{
				ChangeUiToUnConnected();
			}
			if (CheckLogsForDriver(false))
			{
				// The dialog controls belong to the UI thread, so they are set through Invoke.
				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					winIndexStatic.TxtDialoHostErrorConnection.Text = Application.Current.Resources["StrDriverMissing"] as string;
					winIndexStatic.DialogHostErrorConnection.IsOpen = true;
				}));
			}
		}

		public static void CiscoNew_onConnectionChanged(bool connected)
		{
		}

		/// <summary>
		/// Same 35-tick poll as CheckCISCOIsConnected, watching OpenConnect.OpenConnectIsConnected
		/// instead.
		/// </summary>
		public static void CheckOpenConnectIsConnected(int interval)
		{
			timerDisConnect = new DispatcherTimer();
			winSplash.DispatcherTimers.Add(timerDisConnect);
			timerDisConnect.Tick += (s, e) =>
			{
				if (connectCheckTicks < 35 && Application.Current.Resources["StrThreadMustBeClose"] as string == "n")
				{
					if (OpenConnect.OpenConnectIsConnected)
					{
						ChangeUiToConnected();
						connectCheckTicks = 0;
						timerDisConnect.Stop();
						timerDisConnect.IsEnabled = false;
					}
					else
					{
						connectCheckTicks++;
					}
				}
				else
				{
					connectCheckTicks = 0;
					ChangeUiToUnConnected();
					timerDisConnect.Stop();
					timerDisConnect.IsEnabled = false;
				}
			};
			timerDisConnect.Interval = TimeSpan.FromMilliseconds(interval);
			timerDisConnect.Start();
		}

		/// <summary>
		/// Only the isOpenVpn case is checked; for false it always returns false. AUTH_FAILED
		/// anywhere in the log counts, including lines from earlier sessions.
		/// </summary>
		private static bool CheckLogsForAutentcatin(bool isOpenVpn)
		{
			bool foundAuthFailed = false;
			if (isOpenVpn)
			{
				string logPath = @"C:\OpenVpnLogs\OpenVPNNewlog.txt";
				string logs = Vpns.GetLogs(logPath);
				if (logs.Contains("AUTH_FAILED"))
				{
					foundAuthFailed = true;
				}
			}
			else
			{				
			}
			return foundAuthFailed;
		}

		/// <summary>
		/// Same poll with a budget of 20 ticks on OpenVpn.openVPnIsConnect. With interval 1000 and
		/// a counter starting at 0, it gives up on the 21st tick.
		/// </summary>
		public static void CheckOpenVpnIsConnected(int interval)
		{
			timerDisConnect = new DispatcherTimer();
			winSplash.DispatcherTimers.Add(timerDisConnect);
			timerDisConnect.Tick += (s, e) =>
			{
				if (connectCheckTicks < 20 && Application.Current.Resources["StrThreadMustBeClose"] as string == "n")
				{
					if (OpenVpn.openVPnIsConnect)
					{
						ChangeUiToConnected();
						connectCheckTicks = 0;
						timerDisConnect.Stop();
						timerDisConnect.IsEnabled = false;
					}
					else
					{

						connectCheckTicks++;
					}
				}
				else
				{
					connectCheckTicks = 0;
					ChangeUiToUnConnected();
					timerDisConnect.Stop();
					timerDisConnect.IsEnabled = false;
				}
			};
			timerDisConnect.Interval = TimeSpan.FromMilliseconds(interval);
			timerDisConnect.Start();
		}

		/// <summary>
		/// Works like CiscoNew_onStatusChanged but reads the other log and also checks for an
		/// authentication failure. When both checks match, the authentication message is written
		/// last, so it is the one the dialog shows.
		/// </summary>
		public static void OpenVpnNew_onStatusChanged(string status)
		{
			if (status == "Connected")
			{
				ChangeUiToConnected();
			}
			else if (status == "Failed to connect" || status == "OpenVPN process killed" || status == "Disconnected")
			{
				ChangeUiToUnConnected();
			}
			if (CheckLogsForDriver(true))
			{
				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					winIndexStatic.TxtDialoHostErrorConnection.Text = Application.Current.Resources["StrDriverMissing"] as string;
					winIndexStatic.DialogHostErrorConnection.IsOpen = true;
				}));
			}
			if (CheckLogsForAutentcatin(true))
			{
				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					winIndexStatic.TxtDialoHostErrorConnection.Text = Application.Current.Resources["StrVpnFailedAutentication"] as string;
					winIndexStatic.DialogHostErrorConnection.IsOpen = true;
				}));
			}
		}

		public static void OpenVpnNew_onConnectionChanged(bool connected)
		{
		}

		/// <summary>
		/// Same 20-tick poll as CheckOpenVpnIsConnected, watching Kerio.KerioIsConnect.
		/// </summary>
		public static void CheckKerioIsConnected(int interval)
		{
			timerDisConnect = new DispatcherTimer();
			winSplash.DispatcherTimers.Add(timerDisConnect);
			timerDisConnect.Tick += (s, e) =>
			{
				if (connectCheckTicks < 20 && Application.Current.Resources["StrThreadMustBeClose"] as string == "n")
				{
					if (Kerio.KerioIsConnect)
					{
						ChangeUiToConnected();
						connectCheckTicks = 0;
						timerDisConnect.Stop();
						timerDisConnect.IsEnabled = false;
					}
					else
					{
						connectCheckTicks++;
					}
				}
				else
				{
					connectCheckTicks = 0;
					ChangeUiToUnConnected();
					timerDisConnect.Stop();
					timerDisConnect.IsEnabled = false;
				}
			};
			timerDisConnect.Interval = TimeSpan.FromMilliseconds(interval);
			timerDisConnect.Start();
		}

		/// <summary>
		/// Collects generations 0 and 1, waits for pending finalizers, and on NT trims the working
		/// set. Trimmed pages are loaded back when next touched.
		/// </summary>
		public static void FlushMemory()
		{
			GC.Collect(1);
			GC.WaitForPendingFinalizers();
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle, -1, -1);
			}
		}

		/// <summary>
		/// Shows the connected panel and starts the 3 s traffic timer and the 800 ms clock timer.
		/// It then allows the kill-switch programs, stops the polling timer, publishes the adapter
		/// description and refreshes the IP view. UI work goes through the window's dispatcher at
		/// ContextIdle priority.
		/// </summary>
		public static void ChangeUiToConnected()
		{
			winIndex winIndex = winIndexStatic;

			// Read before the dispatcher block so the baseline and the traffic timer use the same
			// adapter.
			networkInterfaceActive = PublicClass.GetLocalActiveNetworkAdaptor();

			winIndex.Dispatcher.Invoke(new Action(() =>
			{
				winIndexStatic = winIndex;
				winIndex.ChangeStrAnim("Stop", "توقف");
				winIndex.ChangeAnimColor("#3dc99a", "#5cd6ee");
				winIndex.GridConnections.Children.Clear();
				winIndex.GridConnections.Children.Add(new ConnectedUC());
				winIndex.vpnPower = 2;

				Application.Current.Resources["VisibilityAnimTimer"] = Visibility.Visible;
				Application.Current.Resources["MarginAnim1"] = new Thickness(0, 45, 0, 0);
				Application.Current.Resources["MarginAnim2"] = new Thickness(0, -55, 0, 0);

				// Baseline counters taken at connect time. TrafficTimer_Tick reports traffic relative to
				// them, so usage counts from this moment.
				baselineBytes = PublicClass.Statistics(networkInterfaceActive);
				// These timers are not added to winSplash.DispatcherTimers; they stop themselves
				// once StrThreadMustBeClose leaves "n".
				DispatcherTimer trafficTimer = new DispatcherTimer();
				trafficTimer.Interval = TimeSpan.FromSeconds(3);
				trafficTimer.Tick += TrafficTimer_Tick;
				trafficTimer.Start();

				connectedTime = DateTime.Now;
				DispatcherTimer clockTimer = new DispatcherTimer();
				clockTimer.Interval = TimeSpan.FromMilliseconds(800);
				clockTimer.Tick += ClockTimer_Tick;
				clockTimer.Start();
			}), DispatcherPriority.ContextIdle);

			// Each listed program gets its allow rule once the tunnel is up, and
			// ChangeUiToUnConnected blocks it again.
			if (Properties.Settings.Default.KillSwitch)
			{
				foreach (KillSwitchItem killSwitchItem in KillSwitchListUC.killSwitchItems)
				{
					KillSwitch.RunKillSwitchAllow(killSwitchItem.SafeFileName, killSwitchItem.FileName);
				}
			}

			// Ends the polling timer that may still be waiting for this connection.
			if (timerDisConnect != null)
			{
				timerDisConnect.Stop();
				timerDisConnect.IsEnabled = false;
			}

			firstTimeConnect = false;

			string currentNetwork = PublicClass.GetLocalActiveNetworkAdaptor().Description;
			Application.Current.Resources["StrCurrentNetwork"] = currentNetwork;

			winIndex.Dispatcher.Invoke(new Action(() =>
			{
				if (findLocationUC != null)
					findLocationUC.RefreshIp(true);
			}), DispatcherPriority.ContextIdle);
		}

		/// <summary>
		/// Restores the start animation and the server list, then sets the stop resource so the
		/// clock and traffic timers end on their next tick. It blocks the kill-switch programs,
		/// stops the registered timers, adds the session's traffic to the saved totals and
		/// refreshes the IP view.
		/// </summary>
		public static void ChangeUiToUnConnected()
		{
			winIndex winIndex = winIndexStatic;
			winIndex.Dispatcher.Invoke(new Action(() =>
			{
				winIndex.ChangeStrAnim("Start", "شروع");
				winIndex.ChangeAnimColor("#FFFF5A88", "#FFFFA78B");
				winIndex.GridAnim.IsEnabled = true;
				winIndex.GridConnections.Children.Clear();
				winIndex.GridConnections.Children.Add(new ServersIndexUC());
			}), DispatcherPriority.ContextIdle);
			Application.Current.Resources["StrThreadMustBeClose"] = "y";
			Application.Current.Resources["VisibilityAnimTimer"] = Visibility.Hidden;
			Application.Current.Resources["MarginAnim1"] = new Thickness(0, 65, 0, 0);
			Application.Current.Resources["MarginAnim2"] = new Thickness(0, -3, 0, 0);
			winIndex.vpnPower = VpnState.Disconnected;

			if (Properties.Settings.Default.KillSwitch)
			{
				foreach (KillSwitchItem killSwitchItem in KillSwitchListUC.killSwitchItems)
				{
					KillSwitch.RunKillSwitchBlock(killSwitchItem.SafeFileName, killSwitchItem.FileName);
				}
			}

			// Only timers registered in winSplash.DispatcherTimers stop here; the traffic and
			// clock timers end through the stop resource.
			foreach (DispatcherTimer dispatcherTimer in winSplash.DispatcherTimers)
			{
				dispatcherTimer.Stop();
				dispatcherTimer.IsEnabled = false;
			}

			firstTimeConnect = true;
			
			// The session's counters are cleared once added, so a later call adds nothing twice.
			Properties.Settings.Default.DownloadBytes += ConnectedUC.DownladBytes;
			Properties.Settings.Default.UploadBytes += ConnectedUC.UploadBytes;
			Properties.Settings.Default.Save();
			ConnectedUC.DownladBytes = 0;
			ConnectedUC.UploadBytes = 0;

			winIndex.Dispatcher.Invoke(new Action(() =>
			{
				if (findLocationUC != null)
					findLocationUC.RefreshIp(false);
			}), DispatcherPriority.ContextIdle);
		}

		/// <summary>
		/// Shows the wait state during a disconnect: it sets the stop resource, blocks the
		/// kill-switch programs and stops the registered timers. The current panel and the saved
		/// traffic totals stay unchanged. Invoke without a priority runs at Send, so the display
		/// changes before the method returns.
		/// </summary>
		public static void ChangeUiToWaitngDiscoonect()
		{
			winIndex winIndex = winIndexStatic;
			winIndex.Dispatcher.Invoke(new Action(() =>
			{
				winIndex.ChangeStrAnim("Wait", "صبر کنید");
				winIndex.ChangeAnimColor("#fccf1c", "#fc7255");
				Application.Current.Resources["StrThreadMustBeClose"] = "y";
				Application.Current.Resources["VisibilityAnimTimer"] = Visibility.Hidden;
				Application.Current.Resources["MarginAnim1"] = new Thickness(0, 65, 0, 0);
				Application.Current.Resources["MarginAnim2"] = new Thickness(0, -3, 0, 0);
				winIndex.vpnPower = 6;
			}));


			if (Properties.Settings.Default.KillSwitch)
			{
				foreach (KillSwitchItem killSwitchItem in KillSwitchListUC.killSwitchItems)
				{
					KillSwitch.RunKillSwitchBlock(killSwitchItem.SafeFileName, killSwitchItem.FileName);
				}
			}

			foreach (DispatcherTimer dispatcherTimer in winSplash.DispatcherTimers)
			{
				dispatcherTimer.Stop();
				dispatcherTimer.IsEnabled = false;
			}

		}

		/// <summary>
		/// Adds AvailabilityChanged to system network-availability events. Each call adds another
		/// subscription, and the handler then runs once for each one.
		/// </summary>
		public static void ChaneckInternet()
		{
			NetworkAvailabilityChangedEventHandler networkAvailabilityChangedEventHandler = new NetworkAvailabilityChangedEventHandler(AvailabilityChanged);
			NetworkChange.NetworkAvailabilityChanged += networkAvailabilityChangedEventHandler;
		}

		/// <summary>
		/// Runs on every change in either direction. It switches the UI to disconnected only when
		/// no interface has the fixed VPN entry name.
		/// </summary>
		private static void AvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
		{
			NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
			var vpnInterface = interfaces.FirstOrDefault(f => f.Name == "ZalsaTiaVpn");
			if (vpnInterface == null)
				ChangeUiToUnConnected();
		}

		/// <summary>
		/// Shows the time since connectedTime. For example, 1 h 2 min 5 s formats as 01:02.05, with
		/// a dot before the seconds. Days are dropped, because hh is only the hours component.
		/// </summary>
		private static void ClockTimer_Tick(object sender, EventArgs e)
		{
			string stopSign = Application.Current.Resources["StrThreadMustBeClose"] as string;
			if (stopSign == "n")
			{
				TimeSpan timeSpan = DateTime.Now - connectedTime;
				Application.Current.Resources["StrAnimation"] = string.Format("{0:hh\\:mm\\.ss}", timeSpan);
			}
			else
			{
				(sender as DispatcherTimer).Stop();
				(sender as DispatcherTimer).IsEnabled = false;
			}
		}

		/// <summary>
		/// Every 3 s, gets traffic since the baselines from PublicClass.Statistics and publishes it
		/// twice: as raw counts, which ChangeUiToUnConnected adds to the saved totals, and as
		/// formatted strings. An exception skips that tick and keeps the previous values.
		/// </summary>
		private static void TrafficTimer_Tick(object sender, EventArgs e)
		{
			string stopSign = Application.Current.Resources["StrThreadMustBeClose"] as string;
			if (stopSign == "n")
			{
				counterRecieve++;
				try
				{
					long[] result = PublicClass.Statistics(baselineBytes[0], baselineBytes[1], networkInterfaceActive);
					ConnectedUC.DownladBytes = result[0];
					ConnectedUC.UploadBytes = result[1];

					ConnectedUC.Bytes.Upload = AutoByteSize.ToPrettySize(result[1], 0);
					ConnectedUC.Bytes.Download = AutoByteSize.ToPrettySize(result[0], 0);
				}
				catch (Exception)
				{
				}
			}
			else
			{
				(sender as DispatcherTimer).Stop();
				(sender as DispatcherTimer).IsEnabled = false;
			}
		}
	}
}
