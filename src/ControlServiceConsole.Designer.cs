using System;

namespace ControlServiceConsole {
    partial class ControlServiceConsole {
        [global::System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = global::System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string libname);

        [global::System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        private static extern bool FreeLibrary(IntPtr hModule);

        [global::System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = global::System.Runtime.InteropServices.CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        private int xlPopupHwConfig_Dynamic(IntPtr s, bool wait)
        {
            const string fName = "xlPopupHwConfig";
            const string dll = "vcndrvms.dll";

            IntPtr hModule = LoadLibrary(dll);
            if (hModule == IntPtr.Zero)
            {
                int errCode = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                throw new Exception(String.Format("Failed to load library (ErrorCode: {0})", errCode));
            }

            Fn_xlPopupHwConfig candidate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(
                  GetProcAddress(hModule, fName), typeof(Fn_xlPopupHwConfig)) as Fn_xlPopupHwConfig;
            int hres = candidate(s, wait);
           
            if (hModule != IntPtr.Zero)
            {
                FreeLibrary(hModule);
            }
            return hres;
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlServiceConsole));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.labelTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.logoLabel = new System.Windows.Forms.Label();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.deviceTypeLabel = new System.Windows.Forms.Label();
            this.versionLabel = new System.Windows.Forms.Label();
            this.openCmdWindowButton = new System.Windows.Forms.Button();
            this.openExplorerButton = new System.Windows.Forms.Button();
            this.openSyspanelButton = new System.Windows.Forms.Button();
            this.openHwconfigButton = new System.Windows.Forms.Button();
            this.rebootButton = new System.Windows.Forms.Button();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.appListView = new System.Windows.Forms.ListView();
            this.appNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.aliasColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.processesColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.appListViewContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.startMenuEntry = new System.Windows.Forms.ToolStripMenuItem();
            this.stopAllMenuEntry = new System.Windows.Forms.ToolStripMenuItem();
            this.activeMenuEntry = new System.Windows.Forms.ToolStripMenuItem();
            this.uninstallMenuEntry = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanel.SuspendLayout();
            this.labelTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.appListViewContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 5;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel.Controls.Add(this.labelTableLayoutPanel, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.openCmdWindowButton, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.openExplorerButton, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.openSyspanelButton, 2, 1);
            this.tableLayoutPanel.Controls.Add(this.openHwconfigButton, 3, 1);
            this.tableLayoutPanel.Controls.Add(this.rebootButton, 4, 1);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 99F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(600, 161);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // labelTableLayoutPanel
            // 
            this.labelTableLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.labelTableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.SetColumnSpan(this.labelTableLayoutPanel, 5);
            this.labelTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 208F));
            this.labelTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.labelTableLayoutPanel.Controls.Add(this.logoLabel, 0, 0);
            this.labelTableLayoutPanel.Controls.Add(this.deviceTypeLabel, 1, 0);
            this.labelTableLayoutPanel.Controls.Add(this.versionLabel, 1, 1);
            this.labelTableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.labelTableLayoutPanel.Name = "labelTableLayoutPanel";
            this.labelTableLayoutPanel.RowCount = 2;
            this.labelTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 55.91398F));
            this.labelTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 44.08602F));
            this.labelTableLayoutPanel.Size = new System.Drawing.Size(594, 93);
            this.labelTableLayoutPanel.TabIndex = 1;
            // 
            // logoLabel
            // 
            this.logoLabel.AutoSize = true;
            this.logoLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logoLabel.ImageKey = "Vector_Logo_black_red_RGB.png";
            this.logoLabel.ImageList = this.imageList;
            this.logoLabel.Location = new System.Drawing.Point(3, 0);
            this.logoLabel.Name = "logoLabel";
            this.labelTableLayoutPanel.SetRowSpan(this.logoLabel, 2);
            this.logoLabel.Size = new System.Drawing.Size(202, 93);
            this.logoLabel.TabIndex = 6;
            this.logoLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label_MouseDown);
            this.logoLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.label_MouseMove);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "Vector_Logo_black_red_RGB.png");
            // 
            // deviceTypeLabel
            // 
            this.deviceTypeLabel.AutoSize = true;
            this.deviceTypeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.deviceTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 18.33962F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.deviceTypeLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(0)))), ((int)(((byte)(51)))));
            this.deviceTypeLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.deviceTypeLabel.ImageKey = "(none)";
            this.deviceTypeLabel.Location = new System.Drawing.Point(211, 0);
            this.deviceTypeLabel.Name = "deviceTypeLabel";
            this.deviceTypeLabel.Size = new System.Drawing.Size(380, 52);
            this.deviceTypeLabel.TabIndex = 5;
            this.deviceTypeLabel.Text = "Not connected to service";
            this.deviceTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.deviceTypeLabel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.label_MouseClick);
            this.deviceTypeLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label_MouseDown);
            this.deviceTypeLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.label_MouseMove);
            // 
            // versionLabel
            // 
            this.versionLabel.AutoSize = true;
            this.versionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.versionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.830189F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.versionLabel.Location = new System.Drawing.Point(211, 52);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new System.Drawing.Size(380, 41);
            this.versionLabel.TabIndex = 7;
            this.versionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.versionLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label_MouseDown);
            this.versionLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.label_MouseMove);
            // 
            // openCmdWindowButton
            // 
            this.openCmdWindowButton.AutoSize = true;
            this.openCmdWindowButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.openCmdWindowButton.Location = new System.Drawing.Point(3, 102);
            this.openCmdWindowButton.Name = "openCmdWindowButton";
            this.openCmdWindowButton.Size = new System.Drawing.Size(114, 56);
            this.openCmdWindowButton.TabIndex = 0;
            this.openCmdWindowButton.Text = "Command Window";
            this.openCmdWindowButton.UseVisualStyleBackColor = true;
            this.openCmdWindowButton.Click += new System.EventHandler(this.openCmdWindowButton_Click);
            // 
            // openExplorerButton
            // 
            this.openExplorerButton.AutoSize = true;
            this.openExplorerButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.openExplorerButton.Location = new System.Drawing.Point(123, 102);
            this.openExplorerButton.Name = "openExplorerButton";
            this.openExplorerButton.Size = new System.Drawing.Size(114, 56);
            this.openExplorerButton.TabIndex = 1;
            this.openExplorerButton.Text = "Explorer";
            this.openExplorerButton.UseVisualStyleBackColor = true;
            this.openExplorerButton.Click += new System.EventHandler(this.openExplorerButton_Click);
            // 
            // openSyspanelButton
            // 
            this.openSyspanelButton.AutoSize = true;
            this.openSyspanelButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.openSyspanelButton.Location = new System.Drawing.Point(243, 102);
            this.openSyspanelButton.Name = "openSyspanelButton";
            this.openSyspanelButton.Size = new System.Drawing.Size(114, 56);
            this.openSyspanelButton.TabIndex = 2;
            this.openSyspanelButton.Text = "System Control Panel";
            this.openSyspanelButton.UseVisualStyleBackColor = true;
            this.openSyspanelButton.Click += new System.EventHandler(this.openSyspanelButton_Click);
            // 
            // openHwconfigButton
            // 
            this.openHwconfigButton.AutoSize = true;
            this.openHwconfigButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.openHwconfigButton.Location = new System.Drawing.Point(363, 102);
            this.openHwconfigButton.Name = "openHwconfigButton";
            this.openHwconfigButton.Size = new System.Drawing.Size(114, 56);
            this.openHwconfigButton.TabIndex = 3;
            this.openHwconfigButton.Text = "Vector Hardware Configuration";
            this.openHwconfigButton.UseVisualStyleBackColor = true;
            this.openHwconfigButton.Click += new System.EventHandler(this.openHwconfigButton_Click);
            // 
            // rebootButton
            // 
            this.rebootButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rebootButton.Enabled = false;
            this.rebootButton.Location = new System.Drawing.Point(483, 102);
            this.rebootButton.Name = "rebootButton";
            this.rebootButton.Size = new System.Drawing.Size(114, 56);
            this.rebootButton.TabIndex = 4;
            this.rebootButton.Text = "Reboot";
            this.rebootButton.UseVisualStyleBackColor = true;
            this.rebootButton.Click += new System.EventHandler(this.rebootButton_Click);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.IsSplitterFixed = true;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.tableLayoutPanel);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.appListView);
            this.splitContainer.Size = new System.Drawing.Size(600, 320);
            this.splitContainer.SplitterDistance = 161;
            this.splitContainer.TabIndex = 1;
            // 
            // appListView
            // 
            this.appListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.appNameColumnHeader,
            this.aliasColumnHeader,
            this.processesColumnHeader});
            this.appListView.ContextMenuStrip = this.appListViewContextMenu;
            this.appListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.appListView.FullRowSelect = true;
            this.appListView.Location = new System.Drawing.Point(0, 0);
            this.appListView.MultiSelect = false;
            this.appListView.Name = "appListView";
            this.appListView.Size = new System.Drawing.Size(600, 155);
            this.appListView.TabIndex = 0;
            this.appListView.UseCompatibleStateImageBehavior = false;
            this.appListView.View = System.Windows.Forms.View.Details;
            this.appListView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.appListView_MouseClick);
            // 
            // appNameColumnHeader
            // 
            this.appNameColumnHeader.Text = "Application";
            this.appNameColumnHeader.Width = 220;
            // 
            // aliasColumnHeader
            // 
            this.aliasColumnHeader.Text = "Alias";
            this.aliasColumnHeader.Width = 220;
            // 
            // processesColumnHeader
            // 
            this.processesColumnHeader.Text = "Processes";
            this.processesColumnHeader.Width = 150;
            // 
            // appListViewContextMenu
            // 
            this.appListViewContextMenu.ImageScalingSize = new System.Drawing.Size(18, 18);
            this.appListViewContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.activeMenuEntry,
            this.startMenuEntry,
            this.stopAllMenuEntry,
            this.uninstallMenuEntry});
            this.appListViewContextMenu.Name = "appListViewContextMenu";
            this.appListViewContextMenu.Size = new System.Drawing.Size(115, 88);
            this.appListViewContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.appListViewContextMenu_Opening);
            // 
            // startMenuEntry
            // 
            this.startMenuEntry.Name = "startMenuEntry";
            this.startMenuEntry.Size = new System.Drawing.Size(115, 22);
            this.startMenuEntry.Text = "Start";
            this.startMenuEntry.Click += new System.EventHandler(this.startMenuEntry_Click);
            // 
            // stopAllMenuEntry
            // 
            this.stopAllMenuEntry.Name = "stopAllMenuEntry";
            this.stopAllMenuEntry.Size = new System.Drawing.Size(115, 22);
            this.stopAllMenuEntry.Text = "Stop All";
            this.stopAllMenuEntry.Click += new System.EventHandler(this.stopAllMenuEntry_Click);
            // 
            // activeMenuEntry
            // 
            this.activeMenuEntry.Name = "activeMenuEntry";
            this.activeMenuEntry.Size = new System.Drawing.Size(115, 22);
            this.activeMenuEntry.Text = "Activate";
            this.activeMenuEntry.Click += new System.EventHandler(this.activeMenuEntry_Click);
            // 
            // uninstallMenuEntry
            // 
            this.uninstallMenuEntry.Name = "uninstallMenuEntry";
            this.uninstallMenuEntry.Size = new System.Drawing.Size(115, 22);
            this.uninstallMenuEntry.Text = "Uninstall";
            this.uninstallMenuEntry.Click += new System.EventHandler(this.uninstallMenuEntry_Click);
            // 
            // ControlServiceConsole
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 320);
            this.ControlBox = false;
            this.Controls.Add(this.splitContainer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ControlServiceConsole";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Control Service Console";
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.labelTableLayoutPanel.ResumeLayout(false);
            this.labelTableLayoutPanel.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.appListViewContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Button openCmdWindowButton;
        private System.Windows.Forms.Button openExplorerButton;
        private System.Windows.Forms.Button openSyspanelButton;
        private System.Windows.Forms.Button openHwconfigButton;
        private System.Windows.Forms.Button rebootButton;
        private System.Windows.Forms.Label deviceTypeLabel;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.ListView appListView;
        private System.Windows.Forms.ColumnHeader appNameColumnHeader;
        private System.Windows.Forms.ColumnHeader processesColumnHeader;
        private System.Windows.Forms.TableLayoutPanel labelTableLayoutPanel;
        private System.Windows.Forms.Label logoLabel;
        private System.Windows.Forms.Label versionLabel;
        private System.Windows.Forms.ContextMenuStrip appListViewContextMenu;
        private System.Windows.Forms.ToolStripMenuItem startMenuEntry;
        private System.Windows.Forms.ToolStripMenuItem stopAllMenuEntry;
        private System.Windows.Forms.ColumnHeader aliasColumnHeader;
        private System.Windows.Forms.ToolStripMenuItem activeMenuEntry;
        private System.Windows.Forms.ToolStripMenuItem uninstallMenuEntry;
    }
}
