using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace JTTray.Tests
{
    /// <summary>
    /// The rules that the hub's printer commands rest on, through the two printer classes. The
    /// CUPS test printer and the spooler stand-in (stubs/winspool) stand for the real ones.
    /// </summary>
    public class Printers
    {
        /// <summary>
        /// Must match the queue name that AddTestPrinter creates and the name in the expected
        /// console message.
        /// </summary>
        public const string TestPrinter = "ZebraTest";

        public static void Lpadmin(string arguments)
        {
            Process lpadmin = Process.Start(new ProcessStartInfo("lpadmin", arguments) { UseShellExecute = false });
            lpadmin.WaitForExit();
            Assert.Equal(0, lpadmin.ExitCode);
        }

        public static void AddTestPrinter() => Lpadmin("-p " + TestPrinter + " -E -v socket://127.0.0.1:9100 -m drv:///sample.drv/zebra.ppd");

        /// <summary>
        /// A new empty folder that the spooler stand-in writes the printed documents to.
        /// </summary>
        public static string SpoolFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "spool-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("WINSPOOL_STUB_DIR", folder);
            return folder;
        }

        [Fact]
        public void GetPrinters_DefaultsThatMissTheWaitStayNullAndAreReported()
        {
            StringWriter console = new StringWriter();
            Console.SetOut(console);
            // Console output is captured first. With these arguments every printer must come back
            // without DefaultSettings, and the test printer's miss must be logged.
            var printers = PrinterUtilities.GetPrinters(true, 0, "PC 1", "key");
            Assert.NotEmpty(printers);
            Assert.All(printers, p => Assert.Null(p.DefaultSettings));
            Assert.Contains("Default settings not fetched in time for printer '" + TestPrinter + "'", console.ToString());
        }

        [Fact]
        public void SendString_PrintsEachCopy_TestModeKeepsTheFile_SpoolerFailureThrows()
        {
            string spool = SpoolFolder();
            string job = Guid.NewGuid().ToString();
            RawPrinterHelper.SendStringToPrinterViaUTF8File(TestPrinter, "^XA^FDÅ^XZ", true, 3, job);
            // The three copies of the 10-character text are joined with no separator into one .prn
            // file named by the job id, and the temp .txt file is removed.
            Assert.Equal("^XA^FDÅ^XZ^XA^FDÅ^XZ^XA^FDÅ^XZ", File.ReadAllText(Path.Combine(spool, job + ".prn")));
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), job + ".txt")));

            job = Guid.NewGuid().ToString();
            RawPrinterHelper.SendStringToPrinterViaUTF8File(TestPrinter, "^XA^FDÅ^XZ", false, 3, job);
            // The call with false keeps the temp .txt file and adds no job, so the spool folder
            // still holds only the first one.
            Assert.Equal(new byte[] { 0x5E, 0x58, 0x41, 0x5E, 0x46, 0x44, 0xC3, 0x85, 0x5E, 0x58, 0x5A }, File.ReadAllBytes(Path.Combine(Path.GetTempPath(), job + ".txt")));
            Assert.Single(Directory.GetFiles(spool));

            Directory.Delete(spool, true);
            // Once the spool folder is deleted, the call must throw Win32Exception.
            Assert.Throws<Win32Exception>(() => RawPrinterHelper.SendStringToPrinterViaUTF8File(TestPrinter, "^XA^XZ", true, 1, Guid.NewGuid().ToString()));
        }
    }
}
