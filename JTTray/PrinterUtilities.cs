/*
 * Builds the list of installed printers that the tray sends to the hub, each tagged with the tray
 * key and computer name it was given. When defaults are asked for, one background task reads them
 * printer by printer into an array indexed like the list, and the caller waits a bounded time
 * before copying whatever slots are filled. Because the reads run one after another, a slow
 * printer also delays every printer after it. The task is not cancelled when the wait ends, and
 * anything it writes after that is not seen in the returned list.
 */
using JTHubAndTrayInterfaces;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Threading.Tasks;

namespace JTTray
{
    public static class PrinterUtilities
    {
        /// <summary>
        /// One Printer for each installed printer. When asked, the defaults are read in the
        /// background and waited for at most maxWaitSecondsForFetchPrinterProperties in all; a
        /// printer whose defaults did not come in time keeps DefaultSettings null.
        /// </summary>
        public static List<Printer> GetPrinters(bool fetchAdditionalPrinterProperties, int maxWaitSecondsForFetchPrinterProperties, string? computerName, string? uniqueTrayKey)
        {
            List<Printer> printers = new List<Printer>();
            // The order of InstalledPrinters fixes each printer's index, which the fetched array
            // below shares.
            foreach (string printerName in PrinterSettings.InstalledPrinters)
            {
                printers.Add(new Printer { UniqueTrayKey = uniqueTrayKey, ComputerName = computerName, PrinterName = printerName });
            }

            if (!fetchAdditionalPrinterProperties)
            {
                return printers;
            }

            // Filled by the background reader, one printer after another; only what is there when
            // the wait ends is sent.
            DefaultPrinterSettings?[] fetched = new DefaultPrinterSettings?[printers.Count];
            Task fetch = Task.Run(() =>
            {
                for (int i = 0; i < printers.Count; i++)
                {
                    // A failing printer is logged and its slot stays null, and the loop goes on to
                    // the next printer.
                    try
                    {
                        fetched[i] = ReadDefaultSettings(printers[i].PrinterName);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(DateTime.Now.ToString() + " - Error reading defaults of printer '" + printers[i].PrinterName + "': " + ex.GetBaseException().Message);
                    }
                }
            });
            // A negative limit is clamped to zero, so -5 waits 0 seconds and keeps only what was
            // already read. Wait returns false on timeout without throwing, and that result is not
            // used.
            fetch.Wait(TimeSpan.FromSeconds(Math.Max(0, maxWaitSecondsForFetchPrinterProperties)));

            for (int i = 0; i < printers.Count; i++)
            {
                // A null slot can mean either not read in time or failed, and both get this
                // message. A failure also logs its own error line above.
                printers[i].DefaultSettings = fetched[i];
                if (printers[i].DefaultSettings == null)
                {
                    Console.WriteLine(DateTime.Now.ToString() + " - Default settings not fetched in time for printer '" + printers[i].PrinterName + "'");
                }
            }
            return printers;
        }

        /// <summary>
        /// PrinterName must be set before DefaultPageSettings is read, so the page settings
        /// describe this printer and not the default one.
        /// </summary>
        private static DefaultPrinterSettings ReadDefaultSettings(string printerName)
        {
            PrinterSettings settings = new PrinterSettings();
            settings.PrinterName = printerName;
            PageSettings page = settings.DefaultPageSettings;

            // Kinds are sent both as their int value and as their enum name. Paper sizes and
            // margins are in hundredths of an inch, so 100 is one inch.
            return new DefaultPrinterSettings
            {
                IsDefaultPrinter = settings.IsDefaultPrinter,
                DefaultResolutionX = page.PrinterResolution.X,
                DefaultResolutionY = page.PrinterResolution.Y,
                DefaultResolutionKindEnumValue = (int)page.PrinterResolution.Kind,
                DefaultResolutionKindEnumDescription = page.PrinterResolution.Kind.ToString(),
                DefaultPaperSizeHeight = page.PaperSize.Height,
                DefaultPaperSizeWidth = page.PaperSize.Width,
                DefaultPaperSizeKindEnumValue = (int)page.PaperSize.Kind,
                DefaultPaperSizeKindEnumDescription = page.PaperSize.Kind.ToString(),
                DefaultMarginLeft = page.Margins.Left,
                DefaultMarginRight = page.Margins.Right,
                DefaultMarginTop = page.Margins.Top,
                DefaultMarginBottom = page.Margins.Bottom
            };
        }
    }
}
