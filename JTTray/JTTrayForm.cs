/*
 * Runs a tray-resident Windows Forms client that keeps a SignalR connection to a hub, answers the
 * hub's requests for the local printer list and for raw print jobs, and logs everything to a
 * console pane that stays hidden until it is opened from the tray icon. At start-up the Load
 * handler reads the hub address, tray key and friendly name from the registry. InitializeHub then
 * builds the connection and registers its handlers, and startConnection starts it on a pool
 * thread. Two timers share the connection state: a one-shot 20 second timer retries failed or
 * closed connections while mShouldAutoReconnect is set, and a repeating timer polls the registry
 * and rebuilds the connection when the hub address changes. Connection events, hub handlers and
 * timer callbacks run off the UI thread, so button changes go through helpers that marshal with
 * BeginInvoke when needed.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Principal;
using System.Timers;
using System.Threading;
using System.Windows.Forms;
using System.Threading.Tasks;
using JTHubAndTrayInterfaces;

namespace JTTray
{
    public partial class JTTrayForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Writer installed as Console.Out in the constructor. Every Console.WriteLine in this
        /// class goes through it, including calls from timer and hub threads, and it is built over
        /// richTextBox1.
        /// </summary>
        private ConsoleStream mConsole;

        /// <summary>
        /// Current hub connection. It is null before the first build, after an invalid address,
        /// when building fails before assignment, or after the registry address turns blank. The
        /// Reconnect button treats null as a reason to rebuild from scratch, and the retry timer
        /// treats it as a reason to stop retrying.
        /// </summary>
        private HubConnection? mHubConnection;
        /// <summary>
        /// Gates the disconnect balloon in the Closed handler. It is cleared once a balloon is
        /// shown, so repeated closes during retries stay quiet, and it is set again after each
        /// successful start or reconnect. The version-mismatch and registry-change paths clear it
        /// to suppress the balloon entirely.
        /// </summary>
        private static bool mNotifyOnDisconnectOrError = true;
        /// <summary>
        /// One-shot 20 second retry timer; each Start yields at most one attempt through
        /// MReconnectTimer_Elapsed.
        /// </summary>
        private static System.Timers.Timer mReconnectTimer;
        /// <summary>
        /// Repeating registry poll for a changed hub address. It is restarted after each successful
        /// connect, so the interval counts from that moment.
        /// </summary>
        private static System.Timers.Timer mCheckURLTimer;
        
        /// <summary>
        /// Hub address last read from the registry or accepted in the URL dialog; the poll compares
        /// each new registry read against it.
        /// </summary>
        public string? HubURLFromRegistry { get; set; }
        /// <summary>
        /// Sent to the hub as UniqueTrayKey in the connection query string. A new value only takes
        /// effect when InitializeHub rebuilds the connection.
        /// </summary>
        public string? UniqueTrayKeyFromRegistry { get; set; }
        /// <summary>
        /// Sent as MachineName in the query string, printed in logs, and passed to
        /// PrinterUtilities.GetPrinters.
        /// </summary>
        public string? ComputerNameFromRegistry { get; set; }

        /// <summary>
        /// Message contract version sent as ClientMessagesVersion. It is shown beside the hub's
        /// value when the hub calls NotifyWrongVersion.
        /// </summary>
        internal const string CONST_CLIENT_MESSAGESVERSION = "4";
        /// <summary>
        /// When true, a closed or failed connection schedules another attempt through
        /// mReconnectTimer. It is cleared by a manual disconnect, exit, an invalid address, a
        /// version mismatch, a duplicate tray key, an empty printer list, and a null connection at
        /// retry time. The Reconnect button and a new registry address set it again.
        /// </summary>
        private bool mShouldAutoReconnect = true;
        /// <summary>
        /// Set on the first Load so the start-up sequence runs once.
        /// </summary>
        private bool mLoaded;

        /// <summary>
        /// Builds the form hidden from the taskbar, redirects console output into the text box, and
        /// creates both timers without starting them. InitializeHub starts the URL poll, and the
        /// Load handler starts the first connection.
        /// </summary>
        public JTTrayForm()
        {
            InitializeComponent();
            // Appends the assembly version, in its four-part form, to the window title.
            this.Text = this.Text + " - (" + typeof(JTTrayForm).Assembly.GetName().Version.ToString() + ")";
            mConsole = new ConsoleStream(richTextBox1);
            // From here on Console output goes into the console pane, so this must come before any
            // logging.
            Console.SetOut(mConsole);
            // Clicking any balloon, whether an error or a disconnect notice, opens the console
            // where the details were logged.
            notifyIcon1.BalloonTipClicked += NotifyIcon1_BalloonTipClicked;
            // Together with the designer's Minimized start state, the app shows only as a tray
            // icon until ShowConsole sets this back.
            this.ShowInTaskbar = false;

            // The interval comes from a registry value in minutes; for example, 5 minutes gives
            // 300000 ms. AutoReset keeps it firing until it is stopped.
            mCheckURLTimer = new System.Timers.Timer(TimeSpan.FromMinutes(RegistryUtilities.GetHubURLChangedCheckMinutesValueFromRegistry()).TotalMilliseconds);
            mCheckURLTimer.AutoReset = true;
            mCheckURLTimer.Elapsed += MCheckURLTimer_Elapsed;

            // AutoReset false makes it fire once per Start, so retries never overlap; the callback
            // decides whether to try again.
            mReconnectTimer = new System.Timers.Timer(20000);
            mReconnectTimer.AutoReset = false;
            mReconnectTimer.Elapsed += MReconnectTimer_Elapsed;

       
            // The CheckedChanged handler is already attached, so assigning true here raises it and
            // calls SetWindowsRunValueInRegistry(true). Assigning false to an already unchecked
            // box raises nothing.
            if (RegistryUtilities.GetWindowsRunValueFromRegistry() == null)
            {
                checkBoxRunAtLogin.Checked = false;
            }
            else
            {
                checkBoxRunAtLogin.Checked = true;
            }
        }

        /// <summary>
        /// Runs on a pool thread 20 seconds after a failed start or a close. A null connection
        /// leaves nothing to restart, so retries end and Reconnect is enabled. Otherwise a start is
        /// tried only from Disconnected, so a connection that the library is reconnecting or has
        /// already reconnected is left alone.
        /// </summary>
        private void MReconnectTimer_Elapsed(object? sender, System.Timers.ElapsedEventArgs e)
        {
            mReconnectTimer.Stop();

            if (mShouldAutoReconnect)
            {
                if (mHubConnection == null)
                {
                    mShouldAutoReconnect = false;
                    Console.WriteLine(DateTime.Now.ToString() + " - Hub failed to initialize");
                    Console.WriteLine(DateTime.Now.ToString() + " - Stopping automatic reconnection attempts.");

                    EnableReconnectButtonState();
                    return;
                }

                if (mHubConnection.State == HubConnectionState.Disconnected)
                {
                    startConnection();
                }
            }
        }

        private void NotifyIcon1_BalloonTipClicked(object? sender, EventArgs e)
        {
            ShowConsole();
        }

        /// <summary>
        /// Rebuilds the connection for hubURL, then calls startConnection. It validates the
        /// address, encodes identity values into a query string, builds an auto-reconnecting
        /// connection, and wires lifecycle events and hub methods. It is called from Load, from
        /// both dialogs, from Reconnect when there is no connection, and from the registry poll on
        /// a pool thread.
        /// </summary>
        private void InitializeHub(string hubURL)
        {
            // The poll is started before validation, so an invalid or rejected address is still
            // watched for registry changes.
            mCheckURLTimer.Start();

            try
            {
                // The connection to the old address is disposed and dropped first, so an invalid
                // new address leaves none for Connect to restart.
                mHubConnection?.DisposeAsync();
                mHubConnection = null;

                Uri hubUri;
                bool validURI = Uri.TryCreate(hubURL, UriKind.Absolute, out hubUri);
                validURI = validURI && (hubUri.Scheme == Uri.UriSchemeHttp || hubUri.Scheme == Uri.UriSchemeHttps);
                if (!validURI )
                {
                    Console.WriteLine(DateTime.Now.ToString() + " - INVALID URI - Hub address = " + hubURL);
                    Console.WriteLine(DateTime.Now.ToString() + " - Monitoring for registry changes...");

                    // Retries are turned off and Reconnect is enabled. Because the connection is
                    // null, pressing Reconnect re-runs this method with the stored address.
                    mShouldAutoReconnect = false;
                    mReconnectTimer.Stop();
                    EnableReconnectButtonState();
                    return;
                }

                Dictionary<string, string> connParams = new Dictionary<string, string>();
                connParams.Add("MachineName", ComputerNameFromRegistry);
                connParams.Add("WindowsUserName", WindowsIdentity.GetCurrent().Name);
                connParams.Add("ClientMessagesVersion", JTTrayForm.CONST_CLIENT_MESSAGESVERSION);
                connParams.Add("UniqueTrayKey", UniqueTrayKeyFromRegistry);
                // Each key and value is URL-encoded and joined with '&', so a space becomes '+'
                // and a backslash in the Windows user name becomes '%5C'. For two pairs a=1 and
                // b='x y', the loop gives '&a=1&b=x+y', trimming gives 'a=1&b=x+y', and the result
                // is '?a=1&b=x+y'.
                string formattedParameters = "";
                foreach (KeyValuePair<string,string> kvp in connParams)
                {
                    formattedParameters = formattedParameters + "&" + WebUtility.UrlEncode(kvp.Key) + "=" + WebUtility.UrlEncode(kvp.Value);
                }
                formattedParameters = formattedParameters.TrimStart('&');
                formattedParameters = "?" + formattedParameters;
                
                Console.WriteLine(DateTime.Now.ToString() + " - Hub address = " + hubURL );
                Console.WriteLine(DateTime.Now.ToString() + " - Unique Tray Key = " + UniqueTrayKeyFromRegistry);
                Console.WriteLine(DateTime.Now.ToString() + " - Friendly Name = " + ComputerNameFromRegistry);

               // WithAutomaticReconnect makes the library retry on its own after an established
               // connection drops, raising Reconnecting and Reconnected. Closed fires only when
               // those retries give up or on StopAsync, and this class's own retry timer then
               // takes over.
               mHubConnection = new HubConnectionBuilder()
                    .WithUrl(hubURL + formattedParameters)
                    .WithAutomaticReconnect()
                    .Build();

                // Lifecycle events are wired before any start so that the first close is observed.
                mHubConnection.Closed += MHubConnection_Closed;
                mHubConnection.Reconnected += MHubConnection_Reconnected;
                mHubConnection.Reconnecting += MHubConnection_Reconnecting;

                Console.WriteLine(DateTime.Now.ToString() + " - Initializing Hub methods");


                //error / info from hub , stop trying to reconnect
                mHubConnection.On<string>("NotifyWrongVersion" , (supportedVersion) =>
                {
                    // Both flags are cleared before the stop, so the Closed handler neither shows
                    // its balloon nor schedules a retry.
                    mShouldAutoReconnect = false;
                    mNotifyOnDisconnectOrError = false;

                    Console.WriteLine();
                    Console.WriteLine("*************************************");
                    Console.WriteLine("*");
                    Console.WriteLine("* JTTray and JTHub cannot communicate because they are incompatible versions.");
                    Console.WriteLine("* JTHub is communicating with Message Type - " + supportedVersion);
                    Console.WriteLine("* JTTray is communicating with Message Type - " + JTTrayForm.CONST_CLIENT_MESSAGESVERSION);
                    Console.WriteLine("*");
                    Console.WriteLine("* The one with the lower number will need to be upgraded. Contact your System Admin for assistance.");
                    Console.WriteLine("*");
                    Console.WriteLine("*************************************");

                    // A balloon is used only while the console is hidden or minimized; otherwise
                    // the logged banner is already on screen.
                    if (!this.Visible || this.WindowState == FormWindowState.Minimized)
                    {
                        notifyIcon1.BalloonTipIcon = ToolTipIcon.Error;
                        notifyIcon1.BalloonTipText = "JTTray and JTHub cannot communicate because they are incompatible versions" + Environment.NewLine + "Click here for more information";
                        notifyIcon1.ShowBalloonTip(4000);
                    }

                    // Stopping and showing the console are posted to the UI thread with
                    // BeginInvoke, because this handler runs on a connection thread and
                    // ShowConsole changes the form.
                    if(mHubConnection != null && mHubConnection.State == HubConnectionState.Connected)
                    {
                        this.BeginInvoke(new Action(() =>
                        {
                            mHubConnection.StopAsync();
                            ShowConsole();
                        }));
                    }
                });

                //server asks for default printers
                mHubConnection.On<bool, int>("GetPrinters", (FetchAdditionalPrinterProperties, maxWaitSecondsForFetchPrinterProperties) =>
                {
                    Console.WriteLine();
                    Console.WriteLine(DateTime.Now.ToString()  + " - GetPrinters request received by hub");
                    Console.WriteLine();

                    if (!FetchAdditionalPrinterProperties)
                    {
                        Console.WriteLine(DateTime.Now.ToString() + " - NO Server is not asking for default printer settings to be fetched");
                    }
                    else
                    {
                        Console.WriteLine(DateTime.Now.ToString() + " - YES Server is asking for default printer settings to be fetched");
                        Console.WriteLine(DateTime.Now.ToString() + " - Server says max wait seconds for fetching printer defaults = " + maxWaitSecondsForFetchPrinterProperties);
                    }

                    Console.WriteLine();
                    Console.WriteLine(DateTime.Now.ToString() + " - Fetching data from printers installed on this computer");

                    // The hub's flag and wait limit are passed through unchanged, together with
                    // the identity values. A null result and an empty list are handled the same
                    // way.
                    List<Printer> Printers = PrinterUtilities.GetPrinters(FetchAdditionalPrinterProperties, maxWaitSecondsForFetchPrinterProperties, ComputerNameFromRegistry,UniqueTrayKeyFromRegistry);
                    if (Printers == null || Printers.Count == 0)
                    {
                        string message = "No printers found to send to hub";
                        if (!this.Visible || this.WindowState == FormWindowState.Minimized)
                        {
                            notifyIcon1.BalloonTipIcon = ToolTipIcon.Error;
                            notifyIcon1.BalloonTipText = message;
                            notifyIcon1.ShowBalloonTip(4000);
                        }
                        Console.WriteLine();
                        Console.WriteLine(DateTime.Now.ToString() + " - " + message);
                        Console.WriteLine();

                        // An empty list ends the session through stopConnection, which also turns
                        // off automatic retries, so the tray stays disconnected until Reconnect is
                        // pressed.
                        stopConnection();
                        return;
                    }

                    foreach (Printer p in Printers)
                    {
                        Console.WriteLine("   - " + p.PrinterName);
                    }

                    // The reply is sent without awaiting, so the count is logged before the send
                    // completes and a send failure is not reported here.
                    mHubConnection.SendAsync("GetPrintersFromJTTrayResponse", Printers);
                    Console.WriteLine(DateTime.Now.ToString() + " - " + Printers.Count.ToString() + " Printers sent to hub");
                });

                // hub reports that the tray key is already used by another tray
                mHubConnection.On("NonUniqueTrayKey", () =>
                {
                    string message = "The hub reports that your tray key is already being used.";

                    if (!this.Visible || this.WindowState == FormWindowState.Minimized)
                    {
                        notifyIcon1.BalloonTipIcon = ToolTipIcon.Error;
                        notifyIcon1.BalloonTipText = message;
                        notifyIcon1.ShowBalloonTip(4000);
                    }

                    Console.WriteLine();
                    Console.WriteLine(DateTime.Now.ToString() + " - **ATTENTION** NonUniqueTrayKey alert received from hub");
                    Console.WriteLine(DateTime.Now.ToString() + " - " + message);
                    Console.WriteLine(DateTime.Now.ToString() + " - Please change to a unique key or contact your system administrator for help.");
                    Console.WriteLine();

                    //stop and stop automatic reconnects because administrator needs to change key
                    stopConnection();
                });


                // hub asks tray to print raw commands
                mHubConnection.On<RawPrintRequest>("RawPrint", (jsonPrintRequest) =>
                {
                    Console.WriteLine();
                    Console.WriteLine(DateTime.Now.ToString() + " - RawPrint request received from hub");

                    if (jsonPrintRequest != null)
                    {
                        // The target name must match an installed printer ignoring case; for
                        // example, 'label printer' matches 'Label Printer'. No match only logs the
                        // name, and nothing is sent back to the hub.
                        if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Cast<string>().Any(p => string.Equals(p, jsonPrintRequest.TargetPrinter.PrinterName, StringComparison.OrdinalIgnoreCase)))
                        {
                            // A fresh GUID tags this job's start, error and finish log lines and
                            // is passed to the print helper.
                            string printJobId = Guid.NewGuid().ToString();
                            Console.WriteLine(DateTime.Now.ToString() + " - Begin print job '" + jsonPrintRequest.NumberToPrint.ToString() + "' copies : jobid-" + printJobId);
                            try
                            {
                                // With the Test box checked, the helper is told not to send to the
                                // printer.
                                bool sendToPrinter = !this.checkBoxTesting.Checked;
                                RawPrinterHelper.SendStringToPrinterViaUTF8File(jsonPrintRequest.TargetPrinter.PrinterName, jsonPrintRequest.RawCommand, sendToPrinter, jsonPrintRequest.NumberToPrint, printJobId);
                            }
                            catch (Exception ex)
                            {
                                // A print error is logged with the innermost exception's message
                                // and does not stop the handler; 'Finished' is logged either way.
                                Console.WriteLine(DateTime.Now.ToString() + " -   Error printing: " + ex.GetBaseException().Message + "' : jobid-" + printJobId);
                            }

                            Console.WriteLine(DateTime.Now.ToString() + " - Finished print job : jobid-" + printJobId);

                            return;
                        }
                        else
                        {
                            Console.WriteLine(DateTime.Now.ToString() + " - No printer found by name '" +  jsonPrintRequest.TargetPrinter.PrinterName + "'");
                        }

                        return;
                    }

                    Console.WriteLine(DateTime.Now.ToString() + " - Missing PrintRequest in call to rawPrint method");
                });
            }
            catch (Exception e)
            {
                // Errors while building or registering handlers end up here and fall through to
                // startConnection. If the connection was never assigned, the start inside
                // startConnection throws, and when retries are on its catch turns them off.
                Console.WriteLine();
                Console.WriteLine(DateTime.Now.ToString() + " - ERROR initializing Hub: " + e.GetBaseException().ToString());
                notifyIcon1.BalloonTipIcon = ToolTipIcon.Error;
                notifyIcon1.BalloonTipText = "Error initializing JTTray...";
                notifyIcon1.ShowBalloonTip(3000);
            }

            Console.WriteLine(DateTime.Now.ToString() + " - Hub information initialized");
            // Reached on success and after a caught build error, but not after an invalid address,
            // which returns above.
            startConnection();
        }



        /// <summary>
        /// Raised when an established connection drops and the library begins its own retries. This
        /// class's retry timer is stopped so the two retry paths do not run together, and both
        /// buttons stay disabled until the outcome is known.
        /// </summary>
        private Task MHubConnection_Reconnecting(Exception? arg)
        {
            mReconnectTimer.Stop();

            Console.WriteLine();
            Console.WriteLine(DateTime.Now.ToString() + " - Connection state changed : new state=" + mHubConnection.State.ToString());
            SetButtonsDisabled();
            return Task.CompletedTask;
        }

        /// <summary>
        /// A library reconnect succeeded: the URL poll interval restarts from now, and the
        /// disconnect balloon is rearmed for the next loss.
        /// </summary>
        private Task MHubConnection_Reconnected(string? arg)
        {
            mReconnectTimer.Stop();
            Console.WriteLine();
            Console.WriteLine(DateTime.Now.ToString() + " - Connection state changed : new state=" + mHubConnection.State.ToString());
            mCheckURLTimer.Stop();
            mCheckURLTimer.Start();

            mNotifyOnDisconnectOrError = true;
            EnableDisconnectButtonState();
            return Task.CompletedTask;
        }


        /// <summary>
        /// Raised after StopAsync, after the library's retries give up, and explicitly with null
        /// from the registry poll. Both the message and whether a retry is scheduled follow
        /// mShouldAutoReconnect, so a caller that stops on purpose must clear it before the close
        /// arrives.
        /// </summary>
        private Task MHubConnection_Closed(Exception? arg)
        {
            mReconnectTimer.Stop();
            Console.WriteLine();
            Console.WriteLine(DateTime.Now.ToString() + " - Connection state changed : new state=" + mHubConnection.State.ToString());

            string message = string.Empty;
            if (mShouldAutoReconnect)
            {
                message = "No connection to JTHub." + Environment.NewLine + "JTTray will keep trying reconnect.";
            }
            else
            {
                message = "No connection to JTHub." + Environment.NewLine + "You will need to manually reconnect.";
            }

            if (mNotifyOnDisconnectOrError)
            {
                // While the console is visible no balloon is shown and the flag stays set, so the
                // next close while hidden still notifies.
                if (!this.Visible || this.WindowState == FormWindowState.Minimized)
                {
                    mNotifyOnDisconnectOrError = false;
                    notifyIcon1.BalloonTipIcon = ToolTipIcon.Info;
                    notifyIcon1.BalloonTipText = message;
                    notifyIcon1.ShowBalloonTip(3000);
                }
            }

            Console.WriteLine(message);

            EnableReconnectButtonState();

            //try to reconnect if still trying
            if (mShouldAutoReconnect)
            {
                // Starting the one-shot timer leads to MReconnectTimer_Elapsed in 20 seconds;
                // together with the catch in startConnection, this forms the retry loop.
                mReconnectTimer.Start();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Disconnected state: only Reconnect is usable. It is called from connection and timer
        /// threads, so it posts to the UI thread when the button's handle belongs to another
        /// thread.
        /// </summary>
        private void EnableReconnectButtonState()
        {
            if (ButtonReconnect.InvokeRequired)
            {
                this.BeginInvoke(new Action(() =>
                {
                    ButtonReconnect.Enabled = true;
                    ButtonDisconnect.Enabled = false;
                }));
            }
            else
            {
                ButtonReconnect.Enabled = true;
                ButtonDisconnect.Enabled = false;
            }
        }

        /// <summary>
        /// Connected state: only Disconnect is usable; it marshals to the UI thread the same way.
        /// </summary>
        private void EnableDisconnectButtonState()
        {
            if (ButtonReconnect.InvokeRequired)
            {
                this.BeginInvoke(new Action(() =>
                {
                    ButtonReconnect.Enabled = false;
                    ButtonDisconnect.Enabled = true;
                }));
            }
            else
            {
                ButtonReconnect.Enabled = false;
                ButtonDisconnect.Enabled = true;
            }
        }

        /// <summary>
        /// Transitional state while a connection is starting or reconnecting: both buttons are off,
        /// so neither can be pressed mid-change.
        /// </summary>
        private void SetButtonsDisabled()
        {
            if (ButtonReconnect.InvokeRequired)
            {
                this.BeginInvoke(new Action(() =>
                {
                    ButtonReconnect.Enabled = false;
                    ButtonDisconnect.Enabled = false;
                }));
            }
            else
            {
                ButtonReconnect.Enabled = false;
                ButtonDisconnect.Enabled = false;
            }
        }

        /// <summary>
        /// Registry poll on a pool thread. It skips a tick while a start or a library reconnect is
        /// in progress, then reloads the address and acts only if the new value differs. The
        /// comparison is ordinal, so a change in letter case counts, and so does null versus an
        /// empty string.
        /// </summary>
        private void MCheckURLTimer_Elapsed(object? sender, ElapsedEventArgs e)
        {
            if (mHubConnection != null)
            {
                if (mHubConnection.State == HubConnectionState.Connecting || mHubConnection.State == HubConnectionState.Reconnecting)
                {
                    return;
                }
            }

            string oldHubURL = HubURLFromRegistry;

            //recheck registry
            HubURLFromRegistry = RegistryUtilities.GetJTHubURLValueFromRegistry();

            if (!String.Equals(oldHubURL, HubURLFromRegistry))
            {
                mReconnectTimer.Stop();
                Console.WriteLine();
                Console.WriteLine(DateTime.Now.ToString() + " - Detected change to JTHub address in the registry.");

                if (mHubConnection != null && mHubConnection.State == HubConnectionState.Connected)
                {
                    Console.WriteLine();
                    Console.WriteLine(DateTime.Now.ToString() + " - Stopping connection to the old JTHub address."); 
                    // Both flags are cleared, and the Closed handler is run here once the stop has
                    // ended instead of by the library later, so it neither shows a balloon nor
                    // schedules a retry after the flags are set again below.
                    mNotifyOnDisconnectOrError = false;
                    mShouldAutoReconnect = false;
                    mHubConnection.Closed -= MHubConnection_Closed;
                    // Waits for the stop to finish, so the old connection is down before a new one
                    // is built below.
                    mHubConnection.StopAsync().Wait();
                    MHubConnection_Closed(null);
                }

                // A blank address leaves no connection. The poll keeps running because AutoReset
                // is on, so a later valid registry value is picked up on a following tick.
                if (string.IsNullOrWhiteSpace(HubURLFromRegistry))
                {
                    Console.WriteLine();
                    Console.WriteLine(DateTime.Now.ToString() + " - New registry value for JTHub address is missing or blank!  Monitoring for registry changes...");
                    mHubConnection?.DisposeAsync();
                    mHubConnection = null;
                    return;
                }
 

                Console.WriteLine();
                Console.WriteLine(DateTime.Now.ToString() + " - Connecting to new JTHub address.");
                // The flags are restored before InitializeHub, so a failed first attempt at the
                // new address is retried and reported.
                mShouldAutoReconnect = true;
                mNotifyOnDisconnectOrError = true;
                InitializeHub(HubURLFromRegistry);
            }
        }

        private void JTTrayForm_Load(object sender, EventArgs e)
        {
            // Mono raises Load again whenever the window's handle is recreated, as ShowConsole's
            // ShowInTaskbar change does; the start-up below must run once.
            if (mLoaded)
            {
                return;
            }
            mLoaded = true;

            // The buttons stay off until the first connection attempt reports success or failure.
            SetButtonsDisabled();

            // All three values are read before either branch, because InitializeHub puts the key
            // and the name into the query string.
            UniqueTrayKeyFromRegistry = RegistryUtilities.GetUniqueTrayKeyValueFromRegistry();
            ComputerNameFromRegistry = RegistryUtilities.GetComputerNameValueFromRegistry();
            HubURLFromRegistry = RegistryUtilities.GetJTHubURLValueFromRegistry();

            // With no stored address the URL dialog is shown; cancelling it leaves the app
            // disconnected with Reconnect enabled.
            if (string.IsNullOrWhiteSpace(HubURLFromRegistry))
            {
                HandleChangeURL();               
            }
            else
            {
                InitializeHub(HubURLFromRegistry);
            }
        }

        /// <summary>
        /// Starts the current connection on a pool thread and blocks that thread on StartAsync, so
        /// failures surface as an AggregateException, which the catch unwraps for the short
        /// message. The library's automatic reconnect does not cover a failed first start, so the
        /// catch schedules mReconnectTimer when retries are on.
        /// </summary>
        private void startConnection()
        {
            mReconnectTimer.Stop();
            SetButtonsDisabled();
            Task.Run(() =>
            {
                try
                {
                    Console.WriteLine();
                    Console.WriteLine(DateTime.Now.ToString() + " - Starting connection to hub...");
                    mHubConnection.StartAsync().Wait();

                    Console.WriteLine(DateTime.Now.ToString() + " - Connected to hub!");
                    // Restarting the poll makes its interval count from the successful connect.
                    mCheckURLTimer.Stop();
                    mCheckURLTimer.Start();

                    mNotifyOnDisconnectOrError = true;
                    EnableDisconnectButtonState();
                }
                catch (Exception ex)
                {
                    Console.WriteLine();
                    Console.WriteLine(DateTime.Now.ToString() + " - ERROR connecting to hub - Please ensure JTHub is running and you have latest version of JTTray");

                    if (ex is AggregateException && ex.InnerException != null)
                    {
                        Console.WriteLine("Error Message - " + ex.InnerException.Message);
                    }
                    else
                    {
                        Console.WriteLine("Error Message - " + ex.Message);
                    }

                    Console.WriteLine("Error Full Details - " + ex.GetBaseException().ToString());
                    Console.WriteLine();

                    if (mShouldAutoReconnect)
                    {
                        if (mHubConnection == null)
                        {
                            mShouldAutoReconnect = false;
                            Console.WriteLine(DateTime.Now.ToString() + " - Hub failed to initialize");
                            Console.WriteLine(DateTime.Now.ToString() + " - Stopping automatic reconnection attempts.");

                            EnableReconnectButtonState();
                        }

                        else
                        {
                            if (!mReconnectTimer.Enabled)
                            {
                                mReconnectTimer.Start();
                            }
                            Console.WriteLine();
                            // The wait is taken from the timer interval, so 20000 ms prints as '20
                            // seconds'.
                            Console.WriteLine("Attempting reconnect in " + (mReconnectTimer.Interval / 1000.0).ToString() + " seconds to '" + HubURLFromRegistry + "'");
                        }
                    }


                }
            });
        }

        /// <summary>
        /// Clearing mShouldAutoReconnect before the stop makes the Closed handler log the
        /// manual-reconnect message and skip scheduling a retry. The stop is not awaited and
        /// happens only from Connected; in other states only the flag and the timer change.
        /// </summary>
        private void stopConnection()
        {
            mReconnectTimer.Stop();
            mShouldAutoReconnect = false;

            if ( mHubConnection != null && mHubConnection.State == HubConnectionState.Connected)
            {
                mHubConnection.StopAsync();
            }
        }

        private void viewConsoleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowConsole();
        }

        /// <summary>
        /// Order matters: the taskbar entry is restored, the hidden form is shown, and then it is
        /// un-minimized from the designer's Minimized start state.
        /// </summary>
        private void ShowConsole()
        {
            this.ShowInTaskbar = true;
            this.Show();
            this.WindowState = FormWindowState.Normal;
        }


        private void exitToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            CloseAndExit();
        }

        /// <summary>
        /// Hiding the tray icon is the signal OnFormClosing checks to let the close proceed;
        /// calling Close without it would only hide the window again.
        /// </summary>
        private void CloseAndExit()
        {
            mShouldAutoReconnect = false;
            notifyIcon1.Visible = false;
            this.Close();
        }

        /// <summary>
        /// Minimizing hides the window, so it comes back only through the tray menu or a balloon
        /// click.
        /// </summary>
        private void JTTrayForm_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                this.Hide();
            }
        }

        /// <summary>
        /// The form closes only on the exit path, once the tray icon has been hidden. Any other
        /// close request, such as the title bar button, is cancelled and the form hidden, so the
        /// app keeps running in the tray. On exit, retries are turned off and a connected hub
        /// connection is stopped without awaiting.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!notifyIcon1.Visible)
            {
                mShouldAutoReconnect = false;
                if (mHubConnection != null && mHubConnection.State == HubConnectionState.Connected)
                {
                    mHubConnection.StopAsync();
                }
                base.OnFormClosing(e);
            }
            else
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        private void ClearConsoleButton_Click(object sender, EventArgs e)
        {
            this.richTextBox1.Text = string.Empty;
        }

        private void ButtonExitConsole_Click(object sender, EventArgs e)
        {
            CloseAndExit();
        }

        /// <summary>
        /// Runs on the UI thread. DoEvents lets the disabled button and the log line paint before
        /// the two-second Sleep, which blocks the UI, delays the attempt.
        /// </summary>
        private void ButtonReconnect_Click(object sender, EventArgs e)
        {
            mReconnectTimer.Stop();
            mShouldAutoReconnect = true;

            ButtonReconnect.Enabled = false;

            Console.WriteLine();
            Console.WriteLine(DateTime.Now.ToString() + " - Manually Reconnecting...");
            Application.DoEvents();

            Thread.Sleep(2000);

            // No connection was built for the stored address, so it is tried again from scratch.
            if (mHubConnection == null)
            {
                // try again ... they may have fixed the problem ...
                InitializeHub(HubURLFromRegistry);
            }
            else
            {
                startConnection();
            }

        }

        private void ButtonDisconnect_Click(object sender, EventArgs e)
        {
            stopConnection();
        }

        /// <summary>
        /// Pauses the registry poll while the modal URL dialog is open, so a tick cannot rebuild
        /// the connection underneath it. OK applies the entered address through InitializeHub,
        /// which restarts the poll. Cancel restarts the poll directly and leaves Reconnect enabled.
        /// </summary>
        private void HandleChangeURL()
        {
            mCheckURLTimer.Stop();
            ShowConsole();
            JTHubURLPrompt dlg = new JTHubURLPrompt(HubURLFromRegistry);
            var result = dlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                HubURLFromRegistry = dlg.HubURL;
                InitializeHub(HubURLFromRegistry);
            }
            else
            {
                EnableReconnectButtonState();

                Console.WriteLine(Environment.NewLine + DateTime.Now.ToString() + " - You will need to manually reconnect.");
                
                //they chose not to change the URL and cancelled out
                mCheckURLTimer.Start();
            }
        }

        /// <summary>
        /// Same pattern for the tray key and the friendly name. On OK both are replaced and the
        /// connection is rebuilt with the stored hub address, so the new values reach the query
        /// string.
        /// </summary>
        private void HandleChangeIdentifyingInfo()
        {
            mCheckURLTimer.Stop();
            ShowConsole();
            JTTrayInstanceInfoPrompt dlg = new JTTrayInstanceInfoPrompt(UniqueTrayKeyFromRegistry, ComputerNameFromRegistry);
            var result = dlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                UniqueTrayKeyFromRegistry = dlg.UniqueKey;
                ComputerNameFromRegistry = dlg.FriendlyName;

                // reconnect 
                InitializeHub(HubURLFromRegistry);
            }
            else
            {
                //they choose not to change key and cancelled out
                mCheckURLTimer.Start();
            }
        }

        /// <summary>
        /// The address can be changed only from Disconnected or when no connection exists;
        /// otherwise the user is told to disconnect first.
        /// </summary>
        private void ButtonURL_Click(object sender, EventArgs e)
        {
            if (mHubConnection != null && mHubConnection.State != HubConnectionState.Disconnected)
            {
                MessageBox.Show("Please disconnect first before changing URL");
                return;
            }

            mReconnectTimer.Stop();
            HandleChangeURL();
        }

        /// <summary>
        /// Each toggle writes the startup entry immediately, including the change made in the
        /// constructor.
        /// </summary>
        private void checkBoxRunAtLogin_CheckedChanged(object sender, EventArgs e)
        {
            RegistryUtilities.SetWindowsRunValueInRegistry(checkBoxRunAtLogin.Checked);
        }

        /// <summary>
        /// In any connection state other than Disconnected, the key is copied to the clipboard and
        /// both values are shown read-only. Otherwise a registry lock can block editing. The
        /// identity dialog opens only when the key is unlocked, with the retry timer stopped first.
        /// </summary>
        private void buttonKey_Click(object sender, EventArgs e)
        {
            if (mHubConnection != null && mHubConnection.State != HubConnectionState.Disconnected)
            {
                //show dialog box
                string message = "Unique Tray Key value copied to clipboard." + Environment.NewLine + Environment.NewLine + "Please disconnect first in order to change values." +
                                 Environment.NewLine + Environment.NewLine + "Unique Tray Key:  '" + UniqueTrayKeyFromRegistry + "'" +
                                 Environment.NewLine + "Friendly Name: '" + ComputerNameFromRegistry + "'";

                Clipboard.SetData(DataFormats.Text, UniqueTrayKeyFromRegistry);
                MessageBox.Show(message);

                return;
            }


            if (RegistryUtilities.GetTrayKeyLockedFromRegistry())
            {
                MessageBox.Show("The Tray Key value is locked." + Environment.NewLine + Environment.NewLine + "Please contact your system administrator for assistance.");
                return;
            }

            mReconnectTimer.Stop();
            HandleChangeIdentifyingInfo();
        }

        /// <summary>
        /// Nothing happens on toggle. The RawPrint handler reads checkBoxTesting.Checked as each
        /// job arrives, so a change takes effect with the next job.
        /// </summary>
        private void checkBoxTesting_CheckedChanged(object sender, EventArgs e)
        {

        }
    }
}
