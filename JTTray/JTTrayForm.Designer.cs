namespace JTTray
{
    partial class JTTrayForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Button ClearConsoleButton;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuTray;
        private System.Windows.Forms.ToolStripMenuItem viewConsoleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button ButtonExitConsole;
        private System.Windows.Forms.Button ButtonReconnect;
        private System.Windows.Forms.Button ButtonDisconnect;
        private System.Windows.Forms.Button ButtonURL;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox checkBoxRunAtLogin;
        private System.Windows.Forms.Button buttonKey;
        private System.Windows.Forms.CheckBox checkBoxTesting;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JTTrayForm));
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuTray = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.viewConsoleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.checkBoxTesting = new System.Windows.Forms.CheckBox();
            this.buttonKey = new System.Windows.Forms.Button();
            this.checkBoxRunAtLogin = new System.Windows.Forms.CheckBox();
            this.ButtonURL = new System.Windows.Forms.Button();
            this.ButtonDisconnect = new System.Windows.Forms.Button();
            this.ButtonReconnect = new System.Windows.Forms.Button();
            this.ButtonExitConsole = new System.Windows.Forms.Button();
            this.ClearConsoleButton = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuTray.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.Color.Black;
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.ForeColor = System.Drawing.Color.White;
            this.richTextBox1.Location = new System.Drawing.Point(0, 0);
            this.richTextBox1.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(1008, 675);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuTray;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "ElraVik Tray";
            this.notifyIcon1.Visible = true;
            // 
            // contextMenuTray
            // 
            this.contextMenuTray.ImageScalingSize = new System.Drawing.Size(28, 28);
            this.contextMenuTray.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewConsoleToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.contextMenuTray.Name = "contextMenuTray";
            this.contextMenuTray.Size = new System.Drawing.Size(233, 80);
            // 
            // viewConsoleToolStripMenuItem
            // 
            this.viewConsoleToolStripMenuItem.Name = "viewConsoleToolStripMenuItem";
            this.viewConsoleToolStripMenuItem.Size = new System.Drawing.Size(232, 38);
            this.viewConsoleToolStripMenuItem.Text = "View Console";
            this.viewConsoleToolStripMenuItem.Click += new System.EventHandler(this.viewConsoleToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(232, 38);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.checkBoxTesting);
            this.panel1.Controls.Add(this.buttonKey);
            this.panel1.Controls.Add(this.checkBoxRunAtLogin);
            this.panel1.Controls.Add(this.ButtonURL);
            this.panel1.Controls.Add(this.ButtonDisconnect);
            this.panel1.Controls.Add(this.ButtonReconnect);
            this.panel1.Controls.Add(this.ButtonExitConsole);
            this.panel1.Controls.Add(this.ClearConsoleButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 675);
            this.panel1.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1008, 54);
            this.panel1.TabIndex = 1;
            // 
            // checkBoxTesting
            // 
            this.checkBoxTesting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxTesting.AutoSize = true;
            this.checkBoxTesting.Location = new System.Drawing.Point(531, 11);
            this.checkBoxTesting.Name = "checkBoxTesting";
            this.checkBoxTesting.Size = new System.Drawing.Size(93, 33);
            this.checkBoxTesting.TabIndex = 7;
            this.checkBoxTesting.Text = "Test";
            this.toolTip1.SetToolTip(this.checkBoxTesting, "When checked, JTTray saves print jobs as .txt files");
            this.checkBoxTesting.UseVisualStyleBackColor = true;
            this.checkBoxTesting.CheckedChanged += new System.EventHandler(this.checkBoxTesting_CheckedChanged);
            // 
            // buttonKey
            // 
            this.buttonKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonKey.Image = ((System.Drawing.Image)(resources.GetObject("buttonKey.Image")));
            this.buttonKey.Location = new System.Drawing.Point(7, 9);
            this.buttonKey.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.buttonKey.Name = "buttonKey";
            this.buttonKey.Size = new System.Drawing.Size(38, 38);
            this.buttonKey.TabIndex = 6;
            this.toolTip1.SetToolTip(this.buttonKey, "Identifying Information");
            this.buttonKey.UseVisualStyleBackColor = true;
            this.buttonKey.Click += new System.EventHandler(this.buttonKey_Click);
            // 
            // checkBoxRunAtLogin
            // 
            this.checkBoxRunAtLogin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxRunAtLogin.AutoSize = true;
            this.checkBoxRunAtLogin.Location = new System.Drawing.Point(249, 11);
            this.checkBoxRunAtLogin.Name = "checkBoxRunAtLogin";
            this.checkBoxRunAtLogin.Size = new System.Drawing.Size(276, 33);
            this.checkBoxRunAtLogin.TabIndex = 5;
            this.checkBoxRunAtLogin.Text = "JTTray starts on login";
            this.checkBoxRunAtLogin.UseVisualStyleBackColor = true;
            this.checkBoxRunAtLogin.CheckedChanged += new System.EventHandler(this.checkBoxRunAtLogin_CheckedChanged);
            // 
            // ButtonURL
            // 
            this.ButtonURL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ButtonURL.Image = ((System.Drawing.Image)(resources.GetObject("ButtonURL.Image")));
            this.ButtonURL.Location = new System.Drawing.Point(103, 9);
            this.ButtonURL.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.ButtonURL.Name = "ButtonURL";
            this.ButtonURL.Size = new System.Drawing.Size(38, 38);
            this.ButtonURL.TabIndex = 1;
            this.toolTip1.SetToolTip(this.ButtonURL, "Change URL");
            this.ButtonURL.UseVisualStyleBackColor = true;
            this.ButtonURL.Click += new System.EventHandler(this.ButtonURL_Click);
            // 
            // ButtonDisconnect
            // 
            this.ButtonDisconnect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ButtonDisconnect.Image = global::JTTray.Properties.Resources.controls_stop;
            this.ButtonDisconnect.Location = new System.Drawing.Point(201, 9);
            this.ButtonDisconnect.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.ButtonDisconnect.Name = "ButtonDisconnect";
            this.ButtonDisconnect.Size = new System.Drawing.Size(38, 38);
            this.ButtonDisconnect.TabIndex = 3;
            this.toolTip1.SetToolTip(this.ButtonDisconnect, "Disconnect from JTHub");
            this.ButtonDisconnect.UseVisualStyleBackColor = true;
            this.ButtonDisconnect.Click += new System.EventHandler(this.ButtonDisconnect_Click);
            // 
            // ButtonReconnect
            // 
            this.ButtonReconnect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ButtonReconnect.Image = ((System.Drawing.Image)(resources.GetObject("ButtonReconnect.Image")));
            this.ButtonReconnect.Location = new System.Drawing.Point(152, 9);
            this.ButtonReconnect.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.ButtonReconnect.Name = "ButtonReconnect";
            this.ButtonReconnect.Size = new System.Drawing.Size(38, 38);
            this.ButtonReconnect.TabIndex = 2;
            this.toolTip1.SetToolTip(this.ButtonReconnect, "Connect to JTHub");
            this.ButtonReconnect.UseVisualStyleBackColor = true;
            this.ButtonReconnect.Click += new System.EventHandler(this.ButtonReconnect_Click);
            // 
            // ButtonExitConsole
            // 
            this.ButtonExitConsole.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonExitConsole.Image = ((System.Drawing.Image)(resources.GetObject("ButtonExitConsole.Image")));
            this.ButtonExitConsole.Location = new System.Drawing.Point(940, 9);
            this.ButtonExitConsole.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.ButtonExitConsole.Name = "ButtonExitConsole";
            this.ButtonExitConsole.Size = new System.Drawing.Size(38, 38);
            this.ButtonExitConsole.TabIndex = 4;
            this.toolTip1.SetToolTip(this.ButtonExitConsole, "Exit JTTray");
            this.ButtonExitConsole.UseVisualStyleBackColor = true;
            this.ButtonExitConsole.Click += new System.EventHandler(this.ButtonExitConsole_Click);
            // 
            // ClearConsoleButton
            // 
            this.ClearConsoleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ClearConsoleButton.Image = ((System.Drawing.Image)(resources.GetObject("ClearConsoleButton.Image")));
            this.ClearConsoleButton.Location = new System.Drawing.Point(54, 9);
            this.ClearConsoleButton.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.ClearConsoleButton.Name = "ClearConsoleButton";
            this.ClearConsoleButton.Size = new System.Drawing.Size(38, 38);
            this.ClearConsoleButton.TabIndex = 0;
            this.toolTip1.SetToolTip(this.ClearConsoleButton, "Clear the console text");
            this.ClearConsoleButton.UseVisualStyleBackColor = true;
            this.ClearConsoleButton.Click += new System.EventHandler(this.ClearConsoleButton_Click);
            // 
            // JTTrayForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(14F, 29F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 729);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(1024, 768);
            this.Name = "JTTrayForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ElraVik JTTray";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Load += new System.EventHandler(this.JTTrayForm_Load);
            this.Resize += new System.EventHandler(this.JTTrayForm_Resize);
            this.contextMenuTray.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
