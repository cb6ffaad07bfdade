using JTHubAndTrayInterfaces;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JTTray.Tests
{
    /// <summary>
    /// Runs the real program (Program.Main) on its own STA thread, as a user starts it, and reaches
    /// its form, dialogs and private controls for the test.
    /// </summary>
    sealed class Tray : IDisposable
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        readonly Thread mProgram;
        public JTTrayForm Form { get; }

        /// <summary>
        /// Starts from a clean JTTray key holding only the given address, key and name.
        /// </summary>
        public Tray(string? hubURL, string trayKey = "tray", string friendlyName = "PC 1")
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\ElraVik\JTTray", false);
            if (hubURL != null) RegistryUtilities.SetJTHubURLValueInRegistry(hubURL);
            RegistryUtilities.SetUniqueTrayKeyValueInRegistry(trayKey);
            RegistryUtilities.SetComputerNameValueInRegistry(friendlyName);

            JTTrayForm[] earlier = Application.OpenForms.OfType<JTTrayForm>().ToArray();
            mProgram = new Thread(() => typeof(JTTrayForm).Assembly.EntryPoint.Invoke(null, null));
            mProgram.SetApartmentState(ApartmentState.STA);
            mProgram.IsBackground = true;
            mProgram.Start();
            Form = WaitFor(() => Application.OpenForms.OfType<JTTrayForm>().FirstOrDefault(f => f.IsHandleCreated && !earlier.Contains(f)))!;
        }

        public bool Ended => mProgram.Join(10000);

        /// <summary>
        /// Runs on the UI thread; a UI thread that does not answer fails the test instead of
        /// hanging it.
        /// </summary>
        public T Ui<T>(Func<T> func)
        {
            IAsyncResult call = Form.BeginInvoke(func);
            if (!call.AsyncWaitHandle.WaitOne(20000)) throw new TimeoutException("the UI thread did not answer");
            return (T)Form.EndInvoke(call);
        }

        public void Ui(Action action) => Ui(() => { action(); return true; });

        public T Get<T>(string name) => (T)typeof(JTTrayForm).GetField(name, Any).GetValue(Form);

        public string Log => Ui(() => Get<RichTextBox>("richTextBox1").Text);

        /// <summary>
        /// Clicks on the UI thread without waiting, as a click may open a modal dialog.
        /// </summary>
        public void Click(string name) => Form.BeginInvoke(new Action(() =>
        {
            object control = Get<object>(name);
            if (control is ToolStripItem item) item.PerformClick(); else ((Button)control).PerformClick();
        }));

        /// <summary>
        /// Waits until a connect has settled and enabled one of the two buttons: under Mono, the
        /// window handle that showing the console recreates drops what was posted to the old one.
        /// </summary>
        public void ShowConsole([CallerLineNumber] int line = 0)
        {
            WaitFor(() => Ui(() => Get<Button>("ButtonDisconnect").Enabled || Get<Button>("ButtonReconnect").Enabled), line: line);
            Click("viewConsoleToolStripMenuItem");
            WaitFor(() => Ui(() => Form.Visible), line: line);
        }

        public void WaitForLog(string text, int seconds = 20, [CallerLineNumber] int line = 0) =>
            WaitFor(() => Log.Contains(text), seconds, () => "line " + line + ": log lacks '" + text + "':\n" + Log);

        /// <summary>
        /// Waits for a modal dialog (a prompt, or MessageBox's own form) and answers what it shows.
        /// </summary>
        public Form Dialog(string typeName) =>
            WaitFor(() => Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible)))!;

        public string[] OpenDialogs => Ui(() => Application.OpenForms.Cast<Form>().Where(f => f != Form && f.Visible && f.GetType().Name != "BalloonWindow").Select(f => f.GetType().Name).ToArray());

        public static string MessageText(Form messageBox) => (string)messageBox.GetType().GetField("msgbox_text", Any).GetValue(messageBox);

        public static void SetText(Form dialog, string textBoxName, string text) =>
            dialog.Invoke(new Action(() => ((TextBox)dialog.GetType().GetField(textBoxName, Any).GetValue(dialog)).Text = text));

        /// <summary>
        /// Clicks the dialog's button, or closes a message box, and waits until the dialog is gone,
        /// as the form takes no clicks while a modal dialog is open.
        /// </summary>
        public void Answer(Form dialog, string? buttonName = null)
        {
            dialog.BeginInvoke(new Action(() =>
            {
                if (buttonName == null) dialog.Close(); else ((Button)dialog.GetType().GetField(buttonName, Any).GetValue(dialog)).PerformClick();
            }));
            WaitFor(() => Ui(() => !dialog.Visible && !dialog.Modal));
        }

        public bool ReconnectEnabled => Ui(() => Get<Button>("ButtonReconnect").Enabled);

        /// <summary>
        /// Clicks Disconnect and waits until the hub has let the tray go and Connect is enabled.
        /// </summary>
        public void Disconnect(Hub hub)
        {
            Click("ButtonDisconnect");
            hub.WaitForNoTray();
            WaitFor(() => ReconnectEnabled);
        }

        public static T WaitFor<T>(Func<T> value, int seconds = 20, Func<string>? failure = null, [CallerLineNumber] int line = 0, [CallerFilePath] string file = "")
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    T result = value();
                    if (result is bool ok ? ok : result != null) return result;
                }
                catch (InvalidOperationException)
                {
                    // The window is between handles while ShowConsole recreates it.
                }
                if (watch.Elapsed.TotalSeconds > seconds) throw new TimeoutException(failure?.Invoke() ?? "timed out at " + Path.GetFileName(file) + ":" + line);
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Ends the program if the test has not, and stops the timers and connection that the
        /// program's exit leaves to the process's end.
        /// </summary>
        public void Dispose()
        {
            if (mProgram.IsAlive)
            {
                foreach (Form dialog in Ui(() => Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToArray())) Answer(dialog);
                Ui(() => typeof(JTTrayForm).GetMethod("CloseAndExit", Any).Invoke(Form, null));
                // A program left running would pump the X events that the next one waits for.
                Assert.True(mProgram.Join(10000), "the program did not end");
            }
            Get<System.Timers.Timer>("mCheckURLTimer").Dispose();
            Get<System.Timers.Timer>("mReconnectTimer").Dispose();
            Get<Microsoft.AspNetCore.SignalR.Client.HubConnection?>("mHubConnection")?.DisposeAsync().AsTask().Wait(10000);
        }
    }

    /// <summary>
    /// The JTHub stand-in (stubs/JTHub), run as its own process on a port of this machine.
    /// </summary>
    sealed class Hub : IDisposable
    {
        static readonly HttpClient Http = new HttpClient();
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        readonly string mArguments;
        Process? mProcess;
        public string Address { get; }
        public string Url => Address + "/JTHub";

        public Hub(int port, string? messageVersion = null)
        {
            DirectoryInfo output = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            string dll = Path.Combine(output.FullName, "../../../../../stubs/JTHub/bin", output.Parent.Name, "net10.0/JTHub.dll");
            Address = "http://127.0.0.1:" + port;
            mArguments = "\"" + Path.GetFullPath(dll) + "\" --urls " + Address + (messageVersion == null ? "" : " --MessageVersion " + messageVersion);
            Start();
        }

        public void Start()
        {
            mProcess = Process.Start(new ProcessStartInfo("dotnet", mArguments) { UseShellExecute = false });
            Tray.WaitFor(() => { try { return Http.GetAsync(Address + "/trays").Result.IsSuccessStatusCode; } catch (AggregateException) { return false; } });
        }

        public void Stop()
        {
            mProcess!.Kill();
            mProcess.WaitForExit();
        }

        public CurrentTrayConnection[] Trays() => Get<CurrentTrayConnection[]>("/trays");

        public CurrentTrayConnection WaitForTray(string trayKey, int seconds = 20) => Tray.WaitFor(() => Trays().FirstOrDefault(t => t.UniqueTrayId == trayKey), seconds)!;

        public void WaitForNoTray() => Tray.WaitFor(() => Trays().Length == 0);

        public Printer[] Printers(string trayKey) => Get<Printer[]>("/trays/" + trayKey + "/printers");

        public void Post(string pathAndQuery, string body = "") =>
            Assert.True(Http.PostAsync(Address + pathAndQuery, new StringContent(body)).Result.IsSuccessStatusCode, pathAndQuery);

        T Get<T>(string path) => JsonSerializer.Deserialize<T>(Http.GetStringAsync(Address + path).Result, Json)!;

        public void Dispose() => Stop();
    }
}
