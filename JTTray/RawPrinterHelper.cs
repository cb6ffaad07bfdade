using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace JTTray
{
    /// <summary>
    /// Sends raw printer commands (such as ZPL) to a printer as a RAW document through the Windows
    /// spooler, so the printer receives exactly the command's bytes.
    /// </summary>
    public static class RawPrinterHelper
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class DOCINFOA
        {
            [MarshalAs(UnmanagedType.LPStr)] public string? pDocName;
            [MarshalAs(UnmanagedType.LPStr)] public string? pOutputFile;
            [MarshalAs(UnmanagedType.LPStr)] public string? pDataType;
        }

        [DllImport("winspool.drv", EntryPoint = "OpenPrinterA", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern bool OpenPrinter(string printerName, out IntPtr hPrinter, IntPtr pDefault);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", EntryPoint = "StartDocPrinterA", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern int StartDocPrinter(IntPtr hPrinter, int level, [In] DOCINFOA di);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool StartPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool WritePrinter(IntPtr hPrinter, byte[] pBytes, int dwCount, out int dwWritten);

        /// <summary>
        /// Writes the command to a UTF-8 file (no byte-order mark) named after the job id. When
        /// sendToPrinter is true, the file's bytes go to the printer numberToPrint times, one page
        /// each, and the file is removed; when false (the Test box is checked), nothing is sent and
        /// the file is kept.
        /// </summary>
        public static void SendStringToPrinterViaUTF8File(string printerName, string rawCommand, bool sendToPrinter, int numberToPrint, string printJobId)
        {
            string fileName = Path.Combine(Path.GetTempPath(), printJobId + ".txt");
            File.WriteAllText(fileName, rawCommand, new UTF8Encoding(false));

            if (!sendToPrinter)
            {
                Console.WriteLine(DateTime.Now.ToString() + " -   Test mode, print job saved to '" + fileName + "' : jobid-" + printJobId);
                return;
            }

            try
            {
                SendBytesToPrinter(printerName, File.ReadAllBytes(fileName), numberToPrint, printJobId);
            }
            finally
            {
                File.Delete(fileName);
            }
        }

        private static void SendBytesToPrinter(string printerName, byte[] bytes, int numberToPrint, string docName)
        {
            IntPtr hPrinter;
            if (!OpenPrinter(printerName, out hPrinter, IntPtr.Zero))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), "OpenPrinter failed for '" + printerName + "'");
            }

            try
            {
                if (StartDocPrinter(hPrinter, 1, new DOCINFOA { pDocName = docName, pDataType = "RAW" }) == 0)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "StartDocPrinter failed for '" + printerName + "'");
                }

                try
                {
                    for (int copy = 0; copy < numberToPrint; copy++)
                    {
                        int written;
                        if (!StartPagePrinter(hPrinter) || !WritePrinter(hPrinter, bytes, bytes.Length, out written) || written != bytes.Length || !EndPagePrinter(hPrinter))
                        {
                            throw new Win32Exception(Marshal.GetLastWin32Error(), "Writing to printer '" + printerName + "' failed");
                        }
                    }
                }
                finally
                {
                    EndDocPrinter(hPrinter);
                }
            }
            finally
            {
                ClosePrinter(hPrinter);
            }
        }
    }
}
