using System;
using System.Windows.Forms;

namespace JTTray
{
    /// <summary>
    /// Asks for the unique tray key and the friendly name. OK stores both in the registry.
    /// </summary>
    public partial class JTTrayInstanceInfoPrompt : Form
    {
        public string UniqueKey
        {
            get { return textBoxUniqueKey.Text; }
        }

        public string FriendlyName
        {
            get { return textBoxFriendlyName.Text; }
        }

        public JTTrayInstanceInfoPrompt(string? uniqueKey, string? friendlyName)
        {
            InitializeComponent();
            textBoxUniqueKey.Text = uniqueKey;
            textBoxFriendlyName.Text = friendlyName;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            RegistryUtilities.SetUniqueTrayKeyValueInRegistry(UniqueKey);
            RegistryUtilities.SetComputerNameValueInRegistry(FriendlyName);
            this.DialogResult = DialogResult.OK;
        }
    }
}
