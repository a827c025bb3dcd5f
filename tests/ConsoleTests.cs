/*
 * Drives the console window against a device served on this machine. Each test opens a Window,
 * usually starts a device through Devices.Start with a few extra setting lines, then polls with
 * Until or Wait until the window's label and rows match. Rows read as application|alias|processes
 * strings, and each row's Tag is its IVtpApplication, so a test can also change the device
 * directly and check that the window follows. The order of the using blocks decides whether the
 * window or the service comes up first. Mouse tests send real input through xdotool, so they need
 * an X display.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Vector.VTP.Control;
using Xunit;

namespace ControlServiceConsole.Tests
{
	/// <summary>
	/// The jobs of shared/JOBS.md, through the window and its tracker against the stand-in device.
	/// </summary>
	public class ConsoleTests
	{
		/// <summary>
		/// The versionLabel text is expected to begin with this, so it follows the console's own
		/// assembly version rather than a fixed number.
		/// </summary>
		static readonly string Vtp = "VTP " + Assembly.GetEntryAssembly().GetName().Version;

		/// <summary>
		/// Data Logger has two executables and so gives two rows. Bus Monitor has none and still
		/// gets one row, whose alias column reads "no executables exists".
		/// </summary>
		static readonly string[] ShippedRows = { "Data Logger|logger|deactivated", "Data Logger|uploader|deactivated", "Bus Monitor|no executables exists|deactivated" };

		/// <summary>
		/// This asks the service through the row's tag, so it counts every running process of the
		/// whole application as the device reports it now, not what the row's text shows.
		/// </summary>
		static int Running(ListViewItem row)
		{
			return ((IVtpApplication)row.Tag).RemoteProcessInformationList.Count(p => p.IsRunning);
		}

		static bool IsActive(ListViewItem row)
		{
			return ((IVtpApplication)row.Tag).IsActive;
		}

		static void Click(Window window, string entry)
		{
			window.Get<ToolStripMenuItem>(entry).PerformClick();
		}

		/// <summary>
		/// No service runs here. After a second and a half of connection attempts, the window must
		/// still be idle: reboot is disabled and there are no rows.
		/// </summary>
		[Fact]
		public void StartsNotConnectedWithoutService()
		{
			using (Window window = new Window())
			{
				window.Wait(1.5);
				Assert.Equal("Control Service Console", window.Form.Text);
				Assert.Equal("Not connected to service", window.DeviceLabel);
				Assert.False(window.Get<Button>("rebootButton").Enabled);
				Assert.Single(window.Get<ImageList>("imageList").Images);
				Assert.Equal(new[] { "Command Window", "Explorer", "System Control Panel", "Vector Hardware Configuration", "Reboot" },
					new[] { "openCmdWindowButton", "openExplorerButton", "openSyspanelButton", "openHwconfigButton", "rebootButton" }.Select(b => window.Get<Button>(b).Text));
				Assert.Equal(new[] { "Application", "Alias", "Processes" }, window.Get<ListView>("appListView").Columns.Cast<ColumnHeader>().Select(c => c.Text));
				Assert.Empty(window.Rows);
			}
		}

		/// <summary>
		/// For example, the third case gives an unknown type, so the label falls back to the host
		/// name "device-01", ERT reads "unsupported" even though it is enabled, and Reboot stays
		/// disabled.
		/// </summary>
		[Theory]
		[InlineData("ControlBox", "true", "false", "ControlBox", "disabled", true)]
		[InlineData("RackUnit", "true", "true", "RackUnit", "enabled", true)]
		[InlineData("UnknownHardwareType", "false", "true", "device-01", "unsupported", false)]
		public void ShowsDeviceDetails(string type, string ertSupported, string ertEnabled, string label, string ert, bool reboot)
		{
			using (Window window = new Window())
			using (Devices.Start("HardwareType=" + type, "ErtSupported=" + ertSupported, "ErtEnabled=" + ertEnabled))
			{
				window.Until(() => window.DeviceLabel == label);
				Assert.Equal(Vtp + ", ERT " + ert + "\nWindows 10.0.19045 64-bit", window.Get<Label>("versionLabel").Text);
				Assert.Equal(reboot, window.Get<Button>("rebootButton").Enabled);
			}
		}

		/// <summary>
		/// The service starts before the window here, so its first connection already meets version
		/// 0.1.2. Two seconds later the window has still shown neither details nor rows.
		/// </summary>
		[Fact]
		public void VersionOtherThanTheConsolesGivesNeitherDetailsNorLists()
		{
			using (Devices.Start("VtpVersion=0.1.2"))
			using (Window window = new Window())
			{
				window.Wait(2);
				Assert.Equal("Not connected to service", window.DeviceLabel);
				Assert.Equal("", window.Get<Label>("versionLabel").Text);
				Assert.Empty(window.Rows);
			}
		}

		/// <summary>
		/// A busy hardware reply is borne within ten seconds of the ban's start: the applications are
		/// listed without the device's details. Later, in Connect or in UpdateApps, the tracker cleans up
		/// and connects again, and the next hardware reply gives the details.
		/// </summary>
		[Theory]
		[InlineData("startOfConnectBan", 0, "Not connected to service")]
		[InlineData("startOfConnectBan", 61, "ControlBox")]
		[InlineData("startOfConnectBanInUpdApps", 61, "ControlBox")]
		public void BearsBusyRepliesForTenSeconds(string ban, int secondsAgo, string label)
		{
			using (Window window = new Window())
			{
				// The ban time is set before the device starts, so the first busy reply already
				// sees a ban that began secondsAgo seconds back.
				window.SetTracker(ban, DateTime.Now.AddSeconds(-secondsAgo));
				// BusyHardwareQueries=1 makes only the first hardware request busy. ControlBox can
				// therefore appear only after a second hardware request, which means after a
				// reconnect.
				using (Devices.Start("BusyHardwareQueries=1"))
					window.Until(() => window.Rows.Length == 3 && window.DeviceLabel == label, 4);
			}
		}

		[Fact]
		public void ListsOneRowPerExecutableWithItsProcesses()
		{
			using (Window window = new Window())
			using (Devices.Start())
			{
				window.Until(() => window.Rows.Length > 0);
				Assert.Equal(ShippedRows, window.Rows);

				// The application is activated and started directly on the device, behind the
				// window's back. The window's own refresh must then show the new process id within
				// seven seconds.
				IVtpApplication logger = (IVtpApplication)window.Select("Data Logger", "logger").Tag;
				logger.Activate();
				VAppProcessInformation process;
				logger.Start("logger", null, out process);
				window.Until(() => window.Rows[0] == "Data Logger|logger|" + process.ProcessId, 7);
				// Activation belongs to the application, so the sibling uploader row changes from
				// deactivated to activated even though it runs nothing.
				Assert.Equal("Data Logger|uploader|activated", window.Rows[1]);
			}
		}

		[Fact]
		public void ContextMenuFollowsTheRowsState()
		{
			using (Window window = new Window())
			using (Devices.Start())
			{
				window.Until(() => window.Rows.Length == 3);
				// This runs the Opening handler with a fresh CancelEventArgs and reports each
				// entry as + when enabled or - when disabled, followed by its current text.
				Func<string> open = () =>
				{
					CancelEventArgs e = new CancelEventArgs();
					window.Call("appListViewContextMenu_Opening", null, e);
					return e.Cancel ? "cancelled" : string.Join(" ", new[] { "activeMenuEntry", "startMenuEntry", "stopAllMenuEntry", "uninstallMenuEntry" }
						.Select(entry => window.Get<ToolStripMenuItem>(entry)).Select(entry => (entry.Enabled ? "+" : "-") + entry.Text));
				};

				window.Select("Bus Monitor", "no executables exists");
				Assert.Equal("-Activate -Start -Stop All +Uninstall", open());
				ListViewItem logger = window.Select("Data Logger", "logger");
				Assert.Equal("+Activate -Start -Stop All +Uninstall", open());
				((IVtpApplication)logger.Tag).Activate();
				Assert.Equal("+Deactivate +Start -Stop All -Uninstall", open());
				// Writing an id into the process column fakes a running process without starting
				// one. The enabled entries therefore follow the row texts alone.
				logger.SubItems[2].Text = "101";
				Assert.Equal("+Deactivate +Start +Stop All -Uninstall", open());
				window.Select("Data Logger", "uploader").SubItems[2].Text = "102";
				Assert.Equal("+Deactivate -Start +Stop All -Uninstall", open());
				// With no row selected, opening is cancelled.
				window.Get<ListView>("appListView").SelectedItems.Clear();
				Assert.Equal("cancelled", open());

				ListView list = window.Get<ListView>("appListView");
				// The click lands 20 by 5 pixels inside the logger row, and the menu must open
				// with its top-left corner exactly at that point.
				Point row = list.PointToScreen(logger.Bounds.Location + new Size(20, 5));
				Process.Start("xdotool", string.Format("mousemove {0} {1} click 3", row.X, row.Y));
				ContextMenuStrip menu = window.Get<ContextMenuStrip>("appListViewContextMenu");
				window.Until(() => menu.Visible);
				Assert.Equal(row, menu.Bounds.Location);
			}
		}

		[Fact]
		public void ActivatesAndDeactivatesStoppingItsProcesses()
		{
			using (Window window = new Window())
			using (Devices.Start())
			{
				window.Until(() => window.Rows.Length == 3);
				ListViewItem logger = window.Select("Data Logger", "logger");
				Click(window, "activeMenuEntry");
				Assert.True(IsActive(logger));

				VAppProcessInformation process;
				((IVtpApplication)logger.Tag).Start("logger", null, out process);
				// The second click on the same entry deactivates the application, and it must also
				// leave none of its processes running.
				Click(window, "activeMenuEntry");
				Assert.False(IsActive(logger));
				Assert.Equal(0, Running(logger));
			}
		}

		[Fact]
		public void StartActivatesAndStartsTheRowsExecutable()
		{
			using (Window window = new Window())
			using (Devices.Start())
			{
				window.Until(() => window.Rows.Length == 3);
				ListViewItem uploader = window.Select("Data Logger", "uploader");
				Click(window, "startMenuEntry");
				Assert.True(IsActive(uploader));
				Assert.Equal(new[] { "uploader" }, ((IVtpApplication)uploader.Tag).RemoteProcessInformationList.Where(p => p.IsRunning).Select(p => p.Executable.Alias));

				// The application leaves the device before the list is refreshed: the failure is shown.
				IVtpApplication application = (IVtpApplication)uploader.Tag;
				application.StopAll();
				application.Deactivate();
				application.StartRemoteUninstall((progress, status) => status);
				string shown = null;
				// A Forms timer still ticks while the message box runs its modal loop. That lets
				// this handler read the box's text and close it, which in turn lets the blocking
				// click below return.
				System.Windows.Forms.Timer close = new System.Windows.Forms.Timer { Interval = 100 };
				close.Tick += (sender, e) =>
				{
					Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != window.Form);
					if (box != null)
					{
						shown = (string)box.GetType().GetField("msgbox_text", Window.Private).GetValue(box);
						box.Close();
					}
				};
				close.Start();
				Click(window, "startMenuEntry");
				close.Dispose();
				Assert.StartsWith("Activating application logger failed\n80004005", shown);
			}
		}

		[Fact]
		public void StopAllEndsEveryProcess()
		{
			using (Window window = new Window())
			using (Devices.Start())
			{
				window.Until(() => window.Rows.Length == 3);
				ListViewItem logger = window.Select("Data Logger", "logger");
				IVtpApplication application = (IVtpApplication)logger.Tag;
				VAppProcessInformation process;
				application.Activate();
				application.Start("logger", null, out process);
				application.Start("uploader", null, out process);
				// Both executables count, because Running counts the whole application's processes
				// and not only the selected row's.
				Assert.Equal(2, Running(logger));
				Click(window, "stopAllMenuEntry");
				Assert.Equal(0, Running(logger));
			}
		}

		[Fact]
		public void UninstallsOnlyAnInactiveApplication()
		{
			using (Window window = new Window())
			using (Devices.Start())
			{
				window.Until(() => window.Rows.Length == 3);
				// Two uninstalls are requested, yet only Data Logger's two rows disappear within
				// seven seconds. The Bus Monitor row stays.
				window.Select("Bus Monitor", "no executables exists");
				Click(window, "uninstallMenuEntry");
				window.Select("Data Logger", "uploader");
				Click(window, "uninstallMenuEntry");
				window.Until(() => window.Rows.Length == 1, 7);
				Assert.Equal(ShippedRows[2], window.Rows[0]);
			}
		}

		[Fact]
		public void RebootDropsTheConnectionAndReconnects()
		{
			using (Window window = new Window())
			using (Devices.Start("RebootSeconds=1"))
			{
				window.Until(() => window.DeviceLabel == "ControlBox");
				window.Get<Button>("rebootButton").PerformClick();
				window.Until(() => window.DeviceLabel == "Not connected to service" && window.Rows.Length == 0);
				window.Until(() => window.DeviceLabel == "ControlBox" && window.Rows.Length == 3);
			}
		}

		[Fact]
		public void LostConnectionClearsTheWindowUntilTheServiceIsBack()
		{
			using (Window window = new Window())
			{
				// Leaving this block disposes the device, which closes its connections. The next
				// request then fails, and the window must clear itself.
				using (Devices.Start())
					window.Until(() => window.DeviceLabel == "ControlBox" && window.Rows.Length == 3);
				window.Until(() => window.DeviceLabel == "Not connected to service" && window.Rows.Length == 0);
				Assert.Equal("", window.Get<Label>("versionLabel").Text);
				Assert.False(window.Get<Button>("rebootButton").Enabled);
				// A new device on the same port must be found again with no action from the test.
				using (Devices.Start())
					window.Until(() => window.DeviceLabel == "ControlBox" && window.Rows.Length == 3);
			}
		}

		[Fact]
		public void SystemButtonsStartTheirProgramsWhereFound()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			string home = Environment.CurrentDirectory;
			string[] programs = { "cmd.exe", "explorer.exe", "control.exe" };
			try
			{
				using (Window window = new Window())
				{
					// The first presses happen in an empty folder where none of the programs
					// exist. They must return without failing.
					Environment.CurrentDirectory = folder;
					foreach (string button in new[] { "openCmdWindowButton", "openExplorerButton", "openSyspanelButton" })
						window.Get<Button>(button).PerformClick();

					// Each program is replaced by a shell script that leaves a "<name>.started"
					// file. Only the second round of presses can create those files.
					foreach (string program in programs)
						File.WriteAllText(program, "#!/bin/sh\ntouch \"$0.started\"\n");
					Process.Start("chmod", "+x " + string.Join(" ", programs)).WaitForExit();
					foreach (string button in new[] { "openCmdWindowButton", "openExplorerButton", "openSyspanelButton" })
						window.Get<Button>(button).PerformClick();
					window.Until(() => programs.All(p => File.Exists(p + ".started")));
				}
			}
			finally
			{
				// The working directory is restored before the folder is deleted, so the delete
				// never targets the current directory.
				Environment.CurrentDirectory = home;
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void HardwareConfigurationCallsTheDriver()
		{
			// The method is called by reflection with a zero window handle, and the test expects
			// it to return 0.
			using (Window window = new Window())
				Assert.Equal(0, window.Call("xlPopupHwConfig_Dynamic", IntPtr.Zero, false));
		}

		[Fact]
		public void LabelsMoveTheWindowAndCtrlRightClickClosesIt()
		{
			using (Window window = new Window())
			{
				window.Wait(0.5);
				Point at = window.Form.Location;
				Point label = window.OnScreen("versionLabel");
				// Dragging by 30 by 20 pixels from the version label must move the window by
				// exactly that offset.
				Process.Start("xdotool", string.Format("mousemove {0} {1} mousedown 1 mousemove {2} {3} mouseup 1", label.X, label.Y, label.X + 30, label.Y + 20));
				window.Until(() => window.Form.Location == at + new Size(30, 20));

				label = window.OnScreen("deviceTypeLabel");
				// WaitForExit makes the half-second wait start after the plain right-click has
				// been sent. A click without Ctrl must leave the window open.
				Process.Start("xdotool", string.Format("mousemove {0} {1} click 3", label.X, label.Y)).WaitForExit();
				window.Wait(0.5);
				Assert.True(window.Form.Visible);
				Process.Start("xdotool", string.Format("mousemove {0} {1} keydown ctrl click 3 keyup ctrl", label.X, label.Y));
				window.Until(() => window.Form.IsDisposed);
			}
		}
	}
}
