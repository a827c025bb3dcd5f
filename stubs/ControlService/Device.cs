// Stand-in for the device and its Control Service: not the device's software, but a small service that
// keeps the state its settings give and answers the requests of the client library stand-in
// (stubs/Vector.VTP), one tab-separated line each, with the HRESULT in hex and the answer's fields.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ControlService
{
	public class Device : IDisposable
	{
		class Application
		{
			public string Id;
			public string DisplayName;
			public bool Hidden;
			public bool Active;

			/// <summary>
			/// Alias and command of each executable.
			/// </summary>
			public List<string[]> Executables = new List<string[]>();

			/// <summary>
			/// Alias and process of each started executable.
			/// </summary>
			public List<KeyValuePair<string, Process>> Processes = new List<KeyValuePair<string, Process>>();
		}

		const uint Ok = 0;
		const uint Fail = 0x80004005;
		const uint Busy = 0x83060006;

		readonly Dictionary<string, string> mSettings = new Dictionary<string, string>();
		readonly List<Application> mApplications = new List<Application>();
		readonly List<TcpClient> mClients = new List<TcpClient>();
		TcpListener mListener;
		int mBusyQueries;

		/// <summary>
		/// Reads the settings: key=value lines, where each App line holds
		/// id|display name|hidden|active|alias=command|...
		/// </summary>
		public Device(IEnumerable<string> settings)
		{
			foreach (string line in settings.Where(l => l.Contains("=") && !l.StartsWith("#")))
			{
				string key = line.Substring(0, line.IndexOf('='));
				string value = line.Substring(key.Length + 1);
				if (key != "App")
				{
					mSettings[key] = value;
					continue;
				}
				string[] fields = value.Split('|');
				mApplications.Add(new Application
				{
					Id = fields[0],
					DisplayName = fields[1],
					Hidden = bool.Parse(fields[2]),
					Active = bool.Parse(fields[3]),
					Executables = fields.Skip(4).Select(exe => exe.Split(new[] { '=' }, 2)).ToList()
				});
			}
			mBusyQueries = int.Parse(Setting("BusyHardwareQueries", "0"));
		}

		string Setting(string key, string fallback = "")
		{
			string value;
			return mSettings.TryGetValue(key, out value) ? value : fallback;
		}

		public void Start()
		{
			mListener = new TcpListener(IPAddress.Loopback, int.Parse(Setting("Port", "12355")));
			mListener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			mListener.Start();
			new Thread(Accept) { IsBackground = true }.Start(mListener);
		}

		/// <summary>
		/// Stops listening, drops every connection and ends every started process.
		/// </summary>
		public void Dispose()
		{
			mListener.Stop();
			lock (this)
			{
				foreach (TcpClient client in mClients)
					client.Close();
				mClients.Clear();
				mApplications.ForEach(StopAll);
			}
		}

		void Accept(object listener)
		{
			try
			{
				while (true)
				{
					TcpClient client = ((TcpListener)listener).AcceptTcpClient();
					lock (this)
						mClients.Add(client);
					new Thread(Serve) { IsBackground = true }.Start(client);
				}
			}
			catch (SocketException)
			{
				// stopped
			}
		}

		void Serve(object state)
		{
			TcpClient client = (TcpClient)state;
			try
			{
				StreamReader reader = new StreamReader(client.GetStream());
				StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					string[] request = line.Split('\t');
					lock (this)
						writer.WriteLine(Answer(request));
					if (request[0] == "RebootDevice")
						Reboot();
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			lock (this)
				mClients.Remove(client);
			client.Close();
		}

		/// <summary>
		/// Drops every connection, accepts none for RebootSeconds, then serves again with no process running.
		/// </summary>
		void Reboot()
		{
			Dispose();
			Thread.Sleep(TimeSpan.FromSeconds(double.Parse(Setting("RebootSeconds", "5"))));
			Start();
		}

		static void StopAll(Application app)
		{
			foreach (var process in app.Processes.Where(p => !p.Value.HasExited))
				process.Value.Kill();
			app.Processes.Clear();
		}

		static string Reply(uint result, params string[] fields)
		{
			return string.Join("\t", new[] { result.ToString("X8") }.Concat(fields));
		}

		string Answer(string[] request)
		{
			switch (request[0])
			{
				case "HardwareInformation":
					if (mBusyQueries > 0)
					{
						mBusyQueries--;
						return Reply(Busy);
					}
					return Reply(Ok, Setting("SerialNumber"), Setting("ArticleNumber"), Setting("HardwareType"));
				case "VtpVersionInformation":
					return Reply(Ok, Setting("VtpVersion"), Setting("VtpVersion"));
				case "OperatingSystemInformation":
					return Reply(Ok, Setting("OsVersion"), Setting("OsType"));
				case "ExtendedRealTimeInformation":
					return Reply(Ok, Setting("ErtSupported"), Setting("ErtEnabled"));
				case "HostName":
					return Reply(Ok, Setting("HostName"));
				case "InstalledApplications":
					return Reply(Ok, mApplications.Select(a => string.Join("|", new[] { a.Id, a.DisplayName, a.Hidden.ToString() }.Concat(a.Executables.Select(e => e[0])))).ToArray());
				case "RebootDevice":
					return Reply(Ok);
			}

			Application app = mApplications.FirstOrDefault(a => a.Id == request[1]);
			if (app == null)
				return Reply(Fail);
			switch (request[0])
			{
				case "IsActive":
					return Reply(Ok, app.Active.ToString());
				case "Processes":
					return Reply(Ok, app.Processes.Select(p => p.Key + "|" + p.Value.Id + "|" + !p.Value.HasExited).ToArray());
				case "Activate":
				case "Deactivate":
					app.Active = request[0] == "Activate";
					return Reply(Ok);
				case "StopAll":
					StopAll(app);
					return Reply(Ok);
				case "Start":
					string[] exe = app.Executables.FirstOrDefault(e => e[0] == request[2]);
					if (!app.Active || exe == null)
						return Reply(Fail);
					string[] command = (exe[1] + " " + request[3]).Trim().Split(new[] { ' ' }, 2);
					Process process = Process.Start(new ProcessStartInfo(command[0], command.Length > 1 ? command[1] : "") { UseShellExecute = false });
					app.Processes.Add(new KeyValuePair<string, Process>(exe[0], process));
					return Reply(Ok, process.Id.ToString());
				case "Uninstall":
					if (app.Active)
						return Reply(Fail);
					mApplications.Remove(app);
					return Reply(Ok);
			}
			return Reply(Fail);
		}
	}
}
