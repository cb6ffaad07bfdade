using Microsoft.Win32;
using System;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace JTTray.Tests
{
    public class TrayTests
    {
        [Fact]
        public void Start_BlankAddressOpensThePromptOnce_StoredAddressConnectsWithTheTraysIdentity()
        {
            // With no stored address the program opens the URL prompt at start. After Cancel, the
            // log must show the manual-reconnect line and no dialog may remain open, so the prompt
            // does not reopen.
            using (Tray tray = new Tray(null))
            {
                tray.Answer(tray.Dialog("JTHubURLPrompt"), "buttonCancel");
                tray.WaitForLog("You will need to manually reconnect.");
                Assert.Empty(tray.OpenDialogs);
            }

            using (Hub hub = new Hub(5091))
            using (Tray tray = new Tray(hub.Url, "start-key", "PC 1"))
            {
                var connection = hub.WaitForTray("start-key");
                Assert.Equal("PC 1", connection.MachineName);
                Assert.Equal(WindowsIdentity.GetCurrent().Name, connection.WindowsUserName);
                Assert.False(tray.Ui(() => tray.Form.Visible));
                Assert.True(tray.Get<NotifyIcon>("notifyIcon1").Visible);
            }
        }

        [Fact]
        public void Console_ShowsLinesFromAnyThread_AndClosingOnlyHides()
        {
            using (Hub hub = new Hub(5091))
            using (Tray tray = new Tray(hub.Url))
            {
                hub.WaitForTray("tray");
                // Waiting on Task.Run makes the line come from a pool thread, yet it must still
                // reach the console log.
                Task.Run(() => Console.WriteLine("line from a worker thread")).Wait();
                tray.WaitForLog("line from a worker thread");

                tray.ShowConsole();
                // Closing the form must hide it without disposing it, so it can be shown again.
                tray.Ui(() => tray.Form.Close());
                Tray.WaitFor(() => !tray.Ui(() => tray.Form.Visible));
                Assert.False(tray.Form.IsDisposed);

                // The balloon-click handler is private, so it is invoked by reflection with a null
                // sender, and it must show the console again.
                tray.Ui(() => typeof(JTTrayForm).GetMethod("NotifyIcon1_BalloonTipClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(tray.Form, new object?[] { null, EventArgs.Empty }));
                Tray.WaitFor(() => tray.Ui(() => tray.Form.Visible));
                // Showing the console keeps the one connection to the hub.
                Thread.Sleep(1000);
                // After the pause the hub must still list exactly one tray, and the log must hold
                // no NonUniqueTrayKey line.
                Assert.Single(hub.Trays());
                Assert.DoesNotContain("NonUniqueTrayKey", tray.Log);
            }
        }

        [Fact]
        public void ClearConsole_EmptiesTheLog()
        {
            using (Tray tray = new Tray(null))
            {
                tray.Answer(tray.Dialog("JTHubURLPrompt"), "buttonCancel");
                tray.WaitForLog("You will need to manually reconnect.");
                tray.Click("ClearConsoleButton");
                Tray.WaitFor(() => tray.Log == "");
            }
        }

        [Fact]
        public void Exit_FromTheButtonOrTheTrayMenu_EndsTheProgramWithoutReconnecting()
        {
            using (Hub hub = new Hub(5091))
            {
                foreach (string exit in new[] { "ButtonExitConsole", "exitToolStripMenuItem" })
                {
                    using (Tray tray = new Tray(hub.Url))
                    {
                        hub.WaitForTray("tray");
                        tray.ShowConsole();
                        tray.Click(exit);
                        Assert.True(tray.Ended, exit);
                        Assert.False(tray.Get<NotifyIcon>("notifyIcon1").Visible);
                        hub.WaitForNoTray();
                        // The pause leaves time for any reconnect, and the tray list must still be
                        // empty after it.
                        Thread.Sleep(2000);
                        Assert.Empty(hub.Trays());
                    }
                }
            }
        }

        [Fact]
        public void ChangeURL_OnlyWhileDisconnected_InvalidIsReported_CancelWaitsForManualReconnect()
        {
            using (Hub hub = new Hub(5091))
            using (Tray tray = new Tray(hub.Url))
            {
                hub.WaitForTray("tray");
                tray.ShowConsole();
                // While the tray is connected, the URL button only shows a message and opens no
                // prompt.
                tray.Click("ButtonURL");
                Form message = tray.Dialog("MessageBoxForm");
                Assert.Equal("Please disconnect first before changing URL", Tray.MessageText(message));
                tray.Answer(message);

                tray.Disconnect(hub);

                tray.Click("ButtonURL");
                Form prompt = tray.Dialog("JTHubURLPrompt");
                // An invalid address is still stored in the registry and reported in the log,
                // rather than being rejected in the prompt.
                Tray.SetText(prompt, "textBoxHubURL", "not a url");
                tray.Answer(prompt, "buttonOK");
                tray.WaitForLog("INVALID URI - Hub address = not a url");
                Assert.Equal("not a url", RegistryUtilities.GetJTHubURLValueFromRegistry());

                tray.Click("ButtonURL");
                tray.Answer(tray.Dialog("JTHubURLPrompt"), "buttonCancel");
                tray.WaitForLog("You will need to manually reconnect.");
                Assert.Equal("not a url", RegistryUtilities.GetJTHubURLValueFromRegistry());

                tray.Click("ButtonURL");
                prompt = tray.Dialog("JTHubURLPrompt");
                Tray.SetText(prompt, "textBoxHubURL", hub.Url);
                tray.Answer(prompt, "buttonOK");
                hub.WaitForTray("tray");
            }
        }

        [Fact]
        public void URLCheckTimer_ReconnectsToAnAddressChangedInTheRegistry_AndWatchesABlankOne()
        {
            using (Hub hub = new Hub(5091))
            using (Tray tray = new Tray(hub.Url))
            {
                hub.WaitForTray("tray");
                // Shortening the URL check to 1000 ms lets the registry changes below be noticed
                // within the 20-second waits.
                tray.Get<System.Timers.Timer>("mCheckURLTimer").Interval = 1000;

                // A single space counts as blank: the change is logged and the tray leaves the
                // hub.
                RegistryUtilities.SetJTHubURLValueInRegistry(" ");
                tray.WaitForLog("New registry value for JTHub address is missing or blank!");
                hub.WaitForNoTray();

                // This address differs from hub.Url only in the letter case of its path, yet it is
                // taken as a new address and reaches the same hub.
                RegistryUtilities.SetJTHubURLValueInRegistry(hub.Address + "/jthub");
                tray.WaitForLog("Connecting to new JTHub address.");
                hub.WaitForTray("tray");
            }
        }

        [Fact]
        public void IdentifyingInfo_ShownWhileConnected_ChangedWhileDisconnected_RefusedWhenLocked()
        {
            using (Hub hub = new Hub(5091))
            using (Tray tray = new Tray(hub.Url, "info-key", "PC 1"))
            {
                hub.WaitForTray("info-key");
                tray.ShowConsole();
                // While connected, the key button shows the tray key and puts it on the clipboard,
                // which is read here on the program's STA thread.
                tray.Click("buttonKey");
                Form message = tray.Dialog("MessageBoxForm");
                Assert.Contains("Unique Tray Key:  'info-key'", Tray.MessageText(message));
                Assert.Equal("info-key", tray.Ui(() => Clipboard.GetText()));
                tray.Answer(message);

                tray.Disconnect(hub);
                tray.Click("buttonKey");
                // While disconnected, the same button opens a prompt instead. The new key and name
                // are stored and used for the next connection.
                Form prompt = tray.Dialog("JTTrayInstanceInfoPrompt");
                Tray.SetText(prompt, "textBoxUniqueKey", "new-key");
                Tray.SetText(prompt, "textBoxFriendlyName", "PC 2");
                tray.Answer(prompt, "buttonOK");
                Assert.Equal("PC 2", hub.WaitForTray("new-key").MachineName);
                Assert.Equal("new-key", RegistryUtilities.GetUniqueTrayKeyValueFromRegistry());
                Assert.Equal("PC 2", RegistryUtilities.GetComputerNameValueFromRegistry());

                tray.Disconnect(hub);
                // A TrayKeyLocked value of 1 makes the button show only the locked message, with
                // no prompt behind it.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\ElraVik\JTTray"))
                {
                    key.SetValue("TrayKeyLocked", 1);
                }
                tray.Click("buttonKey");
                message = tray.Dialog("MessageBoxForm");
                Assert.StartsWith("The Tray Key value is locked.", Tray.MessageText(message));
                Assert.Equal(new[] { "MessageBoxForm" }, tray.OpenDialogs);
                tray.Answer(message);
            }
        }

        [Fact]
        public void RunAtLogin_WritesOrRemovesTheRunValue_AndTheBoxShowsItAtStart()
        {
            // The Run value is written before the program starts, so the box must start checked.
            // The finally block removes the value whatever the outcome.
            RegistryUtilities.SetWindowsRunValueInRegistry(true);
            try
            {
                using (Tray tray = new Tray(null))
                {
                    tray.Answer(tray.Dialog("JTHubURLPrompt"), "buttonCancel");
                    CheckBox box = tray.Get<CheckBox>("checkBoxRunAtLogin");
                    Assert.True(tray.Ui(() => box.Checked));

                    // Each change of the box writes or removes the Run value at once: unchecked
                    // leaves no value, and checked stores the quoted executable path.
                    tray.Ui(() => box.Checked = false);
                    Assert.Null(RegistryUtilities.GetWindowsRunValueFromRegistry());
                    tray.Ui(() => box.Checked = true);
                    Assert.Equal("\"" + Application.ExecutablePath + "\"", RegistryUtilities.GetWindowsRunValueFromRegistry());
                }
            }
            finally
            {
                RegistryUtilities.SetWindowsRunValueInRegistry(false);
            }
        }
    }
}
