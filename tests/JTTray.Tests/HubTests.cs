/*
 * Each test starts a local JTHub on its own port and a tray form pointed at that hub. It drives
 * them through the hub's HTTP endpoints or the form's controls, then polls the tray's console log
 * and the hub's tray and printer lists until the expected state appears. Printer tests need the
 * test printer installed and a spool folder they can read. One test removes that printer and
 * re-adds it before finishing.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace JTTray.Tests
{
    /// <summary>
    /// The tray's connection jobs and the hub's commands, against the JTHub stand-in.
    /// </summary>
    public class HubTests
    {
        [Fact]
        public void DisconnectAndReconnectButtons_AndTheTrayComesBackWhenTheHubDoes()
        {
            using (Hub hub = new Hub(5092))
            using (Tray tray = new Tray(hub.Url))
            {
                hub.WaitForTray("tray");
                tray.ShowConsole();
                // After the hub drops the tray, the tray waits for a manual reconnect. Clicking
                // ButtonReconnect must register the same key again.
                tray.Disconnect(hub);
                tray.WaitForLog("You will need to manually reconnect.");
                tray.Click("ButtonReconnect");
                hub.WaitForTray("tray");

                // The 90-second limit covers the 42 seconds of client retries plus the 20-second
                // timer, 62 in all, with room to spare.
                hub.Stop();
                // The client's own retries take 42 seconds before the tray's 20-second timer.
                tray.WaitForLog("JTTray will keep trying reconnect.", 90);
                hub.Start();
                // Allows the tray's 20-second timer several tries once the hub is back.
                hub.WaitForTray("tray", 60);
            }
        }

        [Fact]
        public void NonUniqueTrayKey_TheSecondTrayIsToldAndStopsReconnecting()
        {
            using (Hub hub = new Hub(5091))
            {
                // A plain client claims the key "shared" with the hub's expected version 4, so the
                // hub's duplicate check catches the tray that connects second.
                HubConnection first = new HubConnectionBuilder().WithUrl(hub.Url + "?UniqueTrayKey=shared&ClientMessagesVersion=4").Build();
                first.StartAsync().Wait();
                try
                {
                    using (Tray tray = new Tray(hub.Url, "shared"))
                    {
                        tray.WaitForLog("NonUniqueTrayKey alert received from hub");
                        tray.WaitForLog("You will need to manually reconnect.");
                        Tray.WaitFor(() => tray.ReconnectEnabled);
                        // The pause gives any automatic retry time to happen before the test
                        // checks the connection is still Disconnected and only the first client is
                        // registered.
                        Thread.Sleep(3000);
                        Assert.Equal(HubConnectionState.Disconnected, tray.Get<HubConnection>("mHubConnection").State);
                        Assert.Single(hub.Trays());
                    }
                }
                finally
                {
                    first.DisposeAsync().AsTask().Wait();
                }
            }
        }

        [Fact]
        public void NotifyWrongVersion_PrintsBothVersionsAndStopsReconnecting()
        {
            // This hub expects version "5" while the tray sends 4, so the tray is told
            // NotifyWrongVersion on connect.
            using (Hub hub = new Hub(5093, "5"))
            using (Tray tray = new Tray(hub.Url))
            {
                tray.WaitForLog("JTHub is communicating with Message Type - 5");
                tray.WaitForLog("JTTray is communicating with Message Type - 4");
                tray.WaitForLog("You will need to manually reconnect.");
                // The form's Visible flag is read on the UI thread.
                Tray.WaitFor(() => tray.Ui(() => tray.Form.Visible));
                Thread.Sleep(3000);
                Assert.Equal(HubConnectionState.Disconnected, tray.Get<HubConnection>("mHubConnection").State);
            }
        }

        [Fact]
        public void GetPrinters_SendsEveryPrinterWithOrWithoutDefaults_AndNoPrintersDisconnects()
        {
            // Names are compared after sorting because the order of the printers is not asserted.
            string[] installed = PrinterSettings.InstalledPrinters.Cast<string>().ToArray();
            Assert.Contains(Printers.TestPrinter, installed);
            using (Hub hub = new Hub(5091))
            using (Tray tray = new Tray(hub.Url, "printers", "PC 1"))
            {
                hub.WaitForTray("printers");
                hub.Post("/trays/printers/getprinters?fetch=true&maxWaitSeconds=20");
                var printers = Tray.WaitFor(() => hub.Printers("printers").Length > 0 ? hub.Printers("printers") : null)!;
                Assert.Equal(installed.OrderBy(p => p), printers.Select(p => p.PrinterName).OrderBy(p => p));
                Assert.All(printers, p => Assert.Equal("PC 1", p.ComputerName));
                var zebra = printers.Single(p => p.PrinterName == Printers.TestPrinter).DefaultSettings;
                // These values are the test printer's configured defaults: 203 dpi, A4, and a left
                // margin of 100, which is one inch.
                Assert.Equal(203, zebra.DefaultResolutionX);
                Assert.Equal("A4", zebra.DefaultPaperSizeKindEnumDescription);
                Assert.Equal(100, zebra.DefaultMarginLeft);

                // With fetch=false every printer arrives without defaults. The count of 1 means
                // the test expects the test printer to be the only one installed.
                hub.Post("/trays/printers/getprinters?fetch=false&maxWaitSeconds=20");
                Tray.WaitFor(() => hub.Printers("printers").All(p => p.DefaultSettings == null));
                Assert.Equal(1, hub.Trays().Single().PrinterCount);

                // Removing that printer leaves nothing to send, so the tray logs this and the hub
                // loses the tray. The finally block re-adds the printer so the other tests still
                // find it.
                Printers.Lpadmin("-x " + Printers.TestPrinter);
                try
                {
                    hub.Post("/trays/printers/getprinters?fetch=true&maxWaitSeconds=20");
                    tray.WaitForLog("No printers found to send to hub");
                    hub.WaitForNoTray();
                }
                finally
                {
                    Printers.AddTestPrinter();
                }
            }
        }

        [Fact]
        public void RawPrint_SendsTheCopiesToTheSpooler_TestBoxSavesTheFile_UnknownOrMissingIsReported()
        {
            string spool = Printers.SpoolFolder();
            using (Hub hub = new Hub(5091))
            using (Tray tray = new Tray(hub.Url, "print"))
            {
                hub.WaitForTray("print");
                // The lowercased name must still reach the test printer. Two copies must land in
                // one spool file as the command repeated back to back, and Æ checks that the UTF-8
                // bytes arrive unchanged.
                hub.Post("/trays/print/rawprint?printer=" + Printers.TestPrinter.ToLower() + "&copies=2", "^XA^FDÆ^XZ");
                string job = Tray.WaitFor(() => Directory.GetFiles(spool).FirstOrDefault())!;
                tray.WaitForLog("Finished print job");
                Assert.Equal("^XA^FDÆ^XZ^XA^FDÆ^XZ", File.ReadAllText(job));

                // With the Test box checked, the next job is only saved to a temp file. The spool
                // folder must still hold only the first job.
                tray.Ui(() => tray.Get<CheckBox>("checkBoxTesting").Checked = true);
                hub.Post("/trays/print/rawprint?printer=" + Printers.TestPrinter + "&copies=2", "^XA^XZ");
                tray.WaitForLog("print job saved to");
                string saved = Regex.Match(tray.Log, "print job saved to '([^']+)'").Groups[1].Value;
                Assert.Equal("^XA^XZ", File.ReadAllText(saved));
                Assert.Single(Directory.GetFiles(spool));

                // An unknown printer name and a call with no printer, which sends a null request,
                // must each produce their own log line.
                hub.Post("/trays/print/rawprint?printer=NoSuchPrinter", "^XA^XZ");
                tray.WaitForLog("No printer found by name 'NoSuchPrinter'");
                hub.Post("/trays/print/rawprint");
                tray.WaitForLog("Missing PrintRequest in call to rawPrint method");
            }
        }
    }
}
