namespace JTTray
{
    partial class JTHubURLPrompt
    {
        private System.Windows.Forms.Label labelHubURL;
        private System.Windows.Forms.TextBox textBoxHubURL;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.labelHubURL = new System.Windows.Forms.Label();
            this.textBoxHubURL = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelHubURL
            // 
            this.labelHubURL.AutoSize = true;
            this.labelHubURL.Location = new System.Drawing.Point(12, 15);
            this.labelHubURL.Name = "labelHubURL";
            this.labelHubURL.Text = "JTHub address:";
            // 
            // textBoxHubURL
            // 
            this.textBoxHubURL.Location = new System.Drawing.Point(12, 35);
            this.textBoxHubURL.Name = "textBoxHubURL";
            this.textBoxHubURL.Size = new System.Drawing.Size(400, 20);
            this.textBoxHubURL.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(256, 70);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(337, 70);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            // 
            // JTHubURLPrompt
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(424, 105);
            this.Controls.Add(this.labelHubURL);
            this.Controls.Add(this.textBoxHubURL);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "JTHubURLPrompt";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "JTHub URL";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
