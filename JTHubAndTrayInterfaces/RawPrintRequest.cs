/*
 * Packages a target printer, a copy count and raw command text into one serializable print
 * request.
 */
using System;
using System.Runtime.Serialization;

namespace JTHubAndTrayInterfaces
{
    [Serializable]
    [DataContract()]
    public class RawPrintRequest
    {
        /// <summary>
        /// Leaves TargetPrinter and RawCommand null and NumberToPrint zero until they are set.
        /// </summary>
        public RawPrintRequest() { }

        /// <summary>
        /// Stores each argument as given, with no check for a null printer or a zero or negative
        /// count.
        /// </summary>
        public RawPrintRequest(Printer printer, int numberToPrint, string rawPrintCommand)
        {
            TargetPrinter = printer;
            NumberToPrint = numberToPrint;
            RawCommand = rawPrintCommand;

        }


        [DataMember()]
        public Printer TargetPrinter { get; set; }

        [DataMember()]
        public int NumberToPrint { get; set; }

        [DataMember()]
        public string RawCommand { get; set; }

    }
}
