namespace JTTray
{
    partial class JTTrayInstanceInfoPrompt
    {
        private System.Windows.Forms.Label labelUniqueKey;
        private System.Windows.Forms.TextBox textBoxUniqueKey;
        private System.Windows.Forms.Label labelFriendlyName;
        private System.Windows.Forms.TextBox textBoxFriendlyName;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.labelUniqueKey = new System.Windows.Forms.Label();
            this.textBoxUniqueKey = new System.Windows.Forms.TextBox();
            this.labelFriendlyName = new System.Windows.Forms.Label();
            this.textBoxFriendlyName = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelUniqueKey
            // 
            this.labelUniqueKey.AutoSize = true;
            this.labelUniqueKey.Location = new System.Drawing.Point(12, 15);
            this.labelUniqueKey.Name = "labelUniqueKey";
            this.labelUniqueKey.Text = "Unique Tray Key:";
            // 
            // textBoxUniqueKey
            // 
            this.textBoxUniqueKey.Location = new System.Drawing.Point(12, 35);
            this.textBoxUniqueKey.Name = "textBoxUniqueKey";
            this.textBoxUniqueKey.Size = new System.Drawing.Size(400, 20);
            this.textBoxUniqueKey.TabIndex = 0;
            // 
            // labelFriendlyName
            // 
            this.labelFriendlyName.AutoSize = true;
            this.labelFriendlyName.Location = new System.Drawing.Point(12, 65);
            this.labelFriendlyName.Name = "labelFriendlyName";
            this.labelFriendlyName.Text = "Friendly Name:";
            // 
            // textBoxFriendlyName
            // 
            this.textBoxFriendlyName.Location = new System.Drawing.Point(12, 85);
            this.textBoxFriendlyName.Name = "textBoxFriendlyName";
            this.textBoxFriendlyName.Size = new System.Drawing.Size(400, 20);
            this.textBoxFriendlyName.TabIndex = 1;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(256, 120);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(337, 120);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            // 
            // JTTrayInstanceInfoPrompt
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(424, 155);
            this.Controls.Add(this.labelUniqueKey);
            this.Controls.Add(this.textBoxUniqueKey);
            this.Controls.Add(this.labelFriendlyName);
            this.Controls.Add(this.textBoxFriendlyName);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "JTTrayInstanceInfoPrompt";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Identifying Information";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
