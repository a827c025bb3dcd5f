/*
 * Shows a remote device's hardware type, version details and application list in a fixed,
 * borderless-control window. All of this is fed by events from an AppProcessTracker that the
 * constructor creates. Tracker events rewrite the labels and reconcile the list view against each
 * new application list by application id, with one row per executable alias. Buttons start system
 * tools, call a hardware configuration routine that is loaded at run time, or reboot the device
 * through the tracker. A right-click menu acts on the single selected row, and its Opening handler
 * enables entries from how many rows of that app show process ids. Dragging any label moves the
 * window, and Ctrl+right-click on the device type label closes it, since the form has no control
 * box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Vector.VTP.Control;

namespace ControlServiceConsole {
    public partial class ControlServiceConsole : Form {
        /// <summary>
        /// Source of device, application list and disconnect events, and the target of reboot
        /// requests.
        /// </summary>
        AppProcessTracker mTracker;
        /// <summary>
        /// Point, in label client coordinates, where the left button went down; label_MouseMove
        /// measures the drag from it.
        /// </summary>
        Point mDownAt;

        /// <summary>
        /// Signature used to call the native export resolved by xlPopupHwConfig_Dynamic; its int
        /// result is returned unchanged.
        /// </summary>
        private delegate int Fn_xlPopupHwConfig (IntPtr s, bool wait);

        public ControlServiceConsole() {
            InitializeComponent();
            // The tracker's first tick comes at once on a pool thread; with the handle made first,
            // its events are queued to this thread rather than run there while Show builds the window.
            CreateHandle();
            // Handlers are attached right after construction, and each one writes controls
            // directly.
            mTracker = new AppProcessTracker();
            mTracker.GotDeviceType += OnDeviceTypeChanged;
            mTracker.AppListChanged += OnAppListChanged;
            mTracker.RpcDisconnected += OnControlServiceDisconnected;
        }

        /// <summary>
        /// Searches Windows\Sysnative, then the System folder, then the Windows folder, and starts
        /// the first existing file. Sysnative lets a 32-bit process reach the native System32 on
        /// 64-bit Windows; when it does not exist, the search falls through to the next folder. Any
        /// failure, including the not-found exception, is swallowed, so the click silently does
        /// nothing.
        /// </summary>
        private void StartSystemExecutable(string executable) {
            try {
                string fullPath = Path.Combine (Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.Windows), "Sysnative"), executable);
                if (!File.Exists (fullPath)) {
                    // check system folder
                    fullPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.System), executable);
                    if (!File.Exists (fullPath)) {
                        // check windows folder
                        fullPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.Windows), executable);
                        if (!File.Exists (fullPath))
                            throw new FileNotFoundException ("Executable not found", executable);
                    }
                }
                Process.Start (fullPath);
            }
            catch (Exception) {
            }
        }

        private void OnDeviceTypeChanged(object sender, AppProcessTracker.DeviceInformation deviceInfo) {
            // Unknown hardware shows the host name instead and keeps reboot off, so reboot is only
            // offered for a recognised device.
            if (deviceInfo.hwType == VHardwareType.UnknownHardwareType) {
                deviceTypeLabel.Text = deviceInfo.hostName;
                rebootButton.Enabled = false;

            } else {
                deviceTypeLabel.Text = deviceInfo.hwType.ToString ();
                rebootButton.Enabled = true;
            }

            // Without a version the label keeps its previous text. For example, ERT supported but
            // not enabled reads "ERT disabled", and the "\n" puts the Windows details on a second
            // line.
            if (deviceInfo.vtpVersion != null) {
                versionLabel.Text = "VTP " + deviceInfo.vtpVersion.ToString () + ", ERT "
                    + (deviceInfo.ertSupported ? (deviceInfo.ertEnabled ? "enabled" : "disabled") : "unsupported") + "\n"
                    + "Windows " + deviceInfo.osInfo.OsVersion + " " + deviceInfo.osInfo.OsType;
            }
        }

        /// <summary>
        /// Reconciles the rows with appList in three passes: drop rows whose app id is gone, add
        /// rows for ids that have none, then refresh the process column of every row.
        /// </summary>
        private void OnAppListChanged(object sender, VtpApplicationList appList) {
            try {
                // remove old items
                List<ListViewItem> oldAppList = new List<ListViewItem> ();
                // Rows are collected first and removed afterwards, because Items cannot change
                // while it is being enumerated.
                foreach (ListViewItem item in appListView.Items) {
                    if (appList.FirstOrDefault (x => 
                        x.ApplicationId == (item.Tag as IVtpApplication).ApplicationId) == null)
                        oldAppList.Add (item);
                }
                foreach (ListViewItem item in oldAppList) {
                    appListView.Items.Remove (item);
                }

                // add new items
                foreach (IVtpApplication app in appList) {
                    // Any existing row with this id counts, so an app shown as several executable
                    // rows is added only once; hidden apps never get rows.
                    ListViewItem item = appListView.Items.Cast<ListViewItem> ()
                        .FirstOrDefault (x => (x.Tag as IVtpApplication).ApplicationId == app.ApplicationId);
                    if (item == null) {
                        // new item found
                        if (app.ListOfAvailableExecutables.Count () > 0) {
                            foreach (var exe in app.ListOfAvailableExecutables) {
                                item = new ListViewItem (new String[] {
                                    app.DisplayName, exe.Alias, ""
                                });
                                item.Name = app.DisplayName;
                                item.Tag = app;
                                if (!app.IsHidden)
                                    appListView.Items.Add (item);
                            }

                        } else {
                            // app.ListOfAvailableExecutables.Count () == 0
                            item = new ListViewItem (new String[] {
                                app.DisplayName, "no executables exists", ""
                            });
                            item.Name = app.DisplayName;
                            item.Tag = app;
                            if (!app.IsHidden)
                                appListView.Items.Add (item);
                        }
                    }
                }

                // update process column
                foreach (ListViewItem item in appListView.Items) {
                    // Placeholder rows for apps without executables always read "deactivated",
                    // whatever IsActive says.
                    if (item.SubItems[1].Text.Equals("no executables exists")) {
                        item.SubItems[2].Text = "deactivated";
                        continue;
                    }

                    try {
                        // Only running processes whose executable alias matches this row's alias
                        // are counted. Pids 120 and 344 give "120,344"; none gives the activation
                        // state instead.
                        var pidList = (item.Tag as IVtpApplication).RemoteProcessInformationList
                            .Where (info => info.IsRunning && item.SubItems[1].Text.Equals (info.Executable.Alias))
                            .Select (info => info.ProcessId);
                        string procStatus;
                        var app = (item.Tag as IVtpApplication);
                        if (app.IsActive)
                            procStatus = "activated";
                        else
                            procStatus = "deactivated";
                        
                        item.SubItems[2].Text = pidList.Count () > 0 ? 
                            String.Join (",", pidList) :
                            procStatus;

                    } catch (VtpException ve) {
                        // A VtpException puts its message in the cell. Any other exception ends
                        // the whole update through the outer catch, leaving the rows partly
                        // refreshed.
                        item.SubItems[2].Text = ve.Message;
                    }
                }
            } catch (Exception) {
                
            }
        }

        /// <summary>
        /// Resets the view to the same state the designer sets up; reboot stays off until device
        /// info with a known type arrives.
        /// </summary>
        private void OnControlServiceDisconnected(object sender) {
            deviceTypeLabel.Text = "Not connected to service";
            rebootButton.Enabled = false;
            versionLabel.Text = "";

            appListView.Items.Clear ();
        }

        private void openCmdWindowButton_Click(object sender, EventArgs e) {
            StartSystemExecutable("cmd.exe");
        }

        private void openExplorerButton_Click(object sender, EventArgs e) {
            StartSystemExecutable("explorer.exe");
        }

        private void openHwconfigButton_Click(object sender, EventArgs e) {
            try {
                // Passes a zero handle and no wait. The result is ignored and any load or call
                // failure is swallowed.
                xlPopupHwConfig_Dynamic (IntPtr.Zero, false);
            }
            catch (Exception) {
            }
        }

        private void openSyspanelButton_Click(object sender, EventArgs e) {
            StartSystemExecutable("control.exe");
        }

        private void rebootButton_Click(object sender, EventArgs e) {
            mTracker.RebootDevice ();
        }

        private void label_MouseClick(object sender, MouseEventArgs e) {
            // Exact equality means Ctrl must be the only modifier held; Ctrl+Shift does not close
            // the window.
            if (e.Button == System.Windows.Forms.MouseButtons.Right &&
                ModifierKeys == Keys.Control)
                Close ();
        }

        private void label_MouseDown(object sender, MouseEventArgs e) {
            mDownAt = e.Location;
        }

        private void label_MouseMove(object sender, MouseEventArgs e) {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
                TopLevelControl.Location += (Size)e.Location - (Size)mDownAt;
        }

        private void appListView_MouseClick(object sender, MouseEventArgs e) {
            // The Opening handler runs before display and cancels it unless exactly one row is
            // selected.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
                appListViewContextMenu.Show (appListView, e.Location);
        }

        private void startMenuEntry_Click(object sender, EventArgs e) {
            try {
                // With nothing selected this index throws; the catch below reports that as a
                // message box too.
                var item = appListView.SelectedItems[0];
                IVtpApplication application = item.Tag as IVtpApplication;

                // Activates before every start, even when already active. The row's alias in
                // column 1 picks which executable to start.
                VtpResult hres = application.Activate ();
                if (!hres.Succeeded)
                    throw new Exception ("Activating application " + application.ApplicationId + 
                        " failed\n" + hres.HRESULT.ToString ("X") + " " + new Win32Exception ((int)hres.HRESULT).Message);

                VAppProcessInformation apinfo;
                hres = application.Start (item.SubItems[1].Text, null, out apinfo);
                if (!hres.Succeeded)
                    throw new Exception ("Starting application " + application.ApplicationId + 
                        " failed\n" + hres.HRESULT.ToString ("X") + " " + new Win32Exception ((int)hres.HRESULT).Message);

            } catch (Exception ex) {
                MessageBox.Show (ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void stopAllMenuEntry_Click(object sender, EventArgs e) {
            IVtpApplication application = appListView.SelectedItems[0].Tag as IVtpApplication;
            // The returned result is not checked, and the process column changes only on the next
            // list event.
            application.StopAll ();
        }

        private void activeMenuEntry_Click(object sender, EventArgs e) {
            IVtpApplication application = appListView.SelectedItems[0].Tag as IVtpApplication;
           
            // Toggles the state: an inactive app is activated, while an active one has its
            // processes stopped before it is deactivated.
            if (!application.IsActive) {
                application.Activate ();

            } else {
                application.StopAll ();
                application.Deactivate ();
            }
        }

        private void uninstallMenuEntry_Click (object sender, EventArgs e) {
            IVtpApplication application = appListView.SelectedItems[0].Tag as IVtpApplication;
            // Uninstall is attempted only for inactive apps, matching the menu state set in the
            // Opening handler.
            if (!application.IsActive) {
                ProgressNotificationHandler handler = new ProgressNotificationHandler(uninstallProgressHandlerFunc);
                application.StartRemoteUninstall (handler);
            }
        }

        //progress handling, called within uninstall routine
        private VtpResult uninstallProgressHandlerFunc (ushort progress, VtpResult status) {
            // Ignores progress and hands each status back unchanged to the uninstall routine.
            return status;
        }

        private void appListViewContextMenu_Opening(object sender, CancelEventArgs e) {
            if (appListView.SelectedItems.Count == 1) {
                var item = appListView.SelectedItems[0];
                IVtpApplication app = item.Tag as IVtpApplication;
                int executables = app.ListOfAvailableExecutables.Count ();
                // Counts rows with the same display name whose process column is neither state
                // word, meaning it holds pids or error text.
                int runningNo = appListView.Items.Cast<ListViewItem> ()
                    .Where (x => x.SubItems[0].Text.Equals (app.DisplayName)
                        && x.SubItems[2].Text != "activated" && x.SubItems[2].Text != "deactivated")
                    .Count ();

                if (executables > 0) {
                    activeMenuEntry.Enabled = true;

                    //start
                    if (runningNo < executables) {
                        if (runningNo == 0) { //if no program is running
                            stopAllMenuEntry.Enabled = false;
                            // When nothing is running, the activation state alone decides: an
                            // inactive app offers only Activate and Uninstall, while an active one
                            // offers Start and Deactivate.
                            if (!app.IsActive) {
                                startMenuEntry.Enabled = false;
                                activeMenuEntry.Text = "Activate";
                                uninstallMenuEntry.Enabled = true;
                            } else {
                                startMenuEntry.Enabled = true;
                                activeMenuEntry.Text = "Deactivate";
                                uninstallMenuEntry.Enabled = false;
                            }
                        } else { // runningNo > 0, less programs running than available executables
                            stopAllMenuEntry.Enabled = true;
                            startMenuEntry.Enabled = true;
                            activeMenuEntry.Text = "Deactivate";
                            uninstallMenuEntry.Enabled = false;
                        }
                    } else {
                        stopAllMenuEntry.Enabled = true;
                        startMenuEntry.Enabled = false;
                        activeMenuEntry.Text = "Deactivate";
                        uninstallMenuEntry.Enabled = false;
                    }
                } else {
                    // An app without executables offers only Uninstall.
                    stopAllMenuEntry.Enabled = false;
                    startMenuEntry.Enabled = false;
                    activeMenuEntry.Text = "Activate";
                    activeMenuEntry.Enabled = false;
                    uninstallMenuEntry.Enabled = true;
                }
            } else
                e.Cancel = true;
        }
    }
}
