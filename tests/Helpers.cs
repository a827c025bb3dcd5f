using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ControlService;
using Xunit;

// Every test uses the device's one port, 12355.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ControlServiceConsole.Tests
{
	static class Devices
	{
		/// <summary>
		/// Starts the stand-in device on 127.0.0.1:12355 with its shipped settings, the console's VTP
		/// version (that of the entry assembly) and the given settings over them.
		/// </summary>
		public static Device Start(params string[] settings)
		{
			List<string> lines = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(typeof(Device).Assembly.Location), "ControlService.settings")).ToList();
			lines.Add("VtpVersion=" + Assembly.GetEntryAssembly().GetName().Version);
			lines.AddRange(settings);
			Device device = new Device(lines);
			device.Start();
			return device;
		}
	}

	/// <summary>
	/// The console's window, shown as Program shows it, with the tracker it starts.
	/// </summary>
	class Window : IDisposable
	{
		public const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		public readonly ControlServiceConsole Form = new ControlServiceConsole();

		public Window()
		{
			Form.Show();
		}

		public T Get<T>(string field)
		{
			return (T)typeof(ControlServiceConsole).GetField(field, Private).GetValue(Form);
		}

		public object Call(string method, params object[] args)
		{
			return typeof(ControlServiceConsole).GetMethod(method, Private).Invoke(Form, args);
		}

		public AppProcessTracker Tracker
		{
			get { return Get<AppProcessTracker>("mTracker"); }
		}

		public void SetTracker(string field, object value)
		{
			lock (Tracker)
				typeof(AppProcessTracker).GetField(field, Private).SetValue(Tracker, value);
		}

		public string DeviceLabel
		{
			get { return Get<Label>("deviceTypeLabel").Text; }
		}

		/// <summary>
		/// Each row as "Application|Alias|Processes".
		/// </summary>
		public string[] Rows
		{
			get { return Get<ListView>("appListView").Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray(); }
		}

		public ListViewItem Select(string application, string alias)
		{
			ListView list = Get<ListView>("appListView");
			list.SelectedItems.Clear();
			ListViewItem item = list.Items.Cast<ListViewItem>().First(i => i.Text == application && i.SubItems[1].Text == alias);
			item.Selected = true;
			return item;
		}

		/// <summary>
		/// Handles the window's messages, and with them the tracker's events, until the condition holds.
		/// </summary>
		public void Until(Func<bool> condition, int seconds = 8)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!condition())
			{
				Assert.True(DateTime.Now < end, "timed out: " + DeviceLabel + " " + string.Join(", ", Rows));
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		public void Wait(double seconds)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			Until(() => DateTime.Now > end, (int)seconds + 1);
		}

		public Point OnScreen(string control)
		{
			Control label = Get<Control>(control);
			return label.PointToScreen(new Point(label.Width / 2, label.Height / 2));
		}

		/// <summary>
		/// Stops the tracker, which lives as long as the program does, and closes the window.
		/// </summary>
		public void Dispose()
		{
			lock (Tracker)
			{
				foreach (string handler in new[] { "mGotDeviceTypeHandler", "AppListChanged", "RpcDisconnected" })
					SetTracker(handler, null);
				((System.Threading.Timer)typeof(AppProcessTracker).GetField("mTimer", Private).GetValue(Tracker)).Dispose();
			}
			Application.DoEvents();
			Form.Dispose();
		}
	}
}
