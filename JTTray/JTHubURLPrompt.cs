using System;
using System.Windows.Forms;

namespace JTTray
{
    /// <summary>
    /// Asks for the JTHub address. OK stores it in the registry, where the URL check timer reads it.
    /// </summary>
    public partial class JTHubURLPrompt : Form
    {
        public string HubURL
        {
            get { return textBoxHubURL.Text; }
        }

        public JTHubURLPrompt(string? currentUrl)
        {
            InitializeComponent();
            textBoxHubURL.Text = currentUrl;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            RegistryUtilities.SetJTHubURLValueInRegistry(HubURL);
            this.DialogResult = DialogResult.OK;
        }
    }
}
