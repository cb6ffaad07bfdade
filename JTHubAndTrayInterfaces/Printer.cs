using System;
using System.Runtime.Serialization;

namespace JTHubAndTrayInterfaces
{
    // A Printer instance itself is a DTO that only contains serializable info
    [DataContract()]
    [Serializable]
    public class Printer
    {
        //Which tray/remote computer is serving this printer?
        [DataMember]
        public string UniqueTrayKey { get; set; }

        /// <summary>
        /// Machine hosting the printer; kept beside UniqueTrayKey, which identifies the serving
        /// tray.
        /// </summary>
        [DataMember]
        public string ComputerName { get; set; }

        [DataMember]
        public string PrinterName { get; set; }

        /// <summary>
        /// Defaults captured from the serving machine; may be null if not sent.
        /// </summary>
        [DataMember]
        public DefaultPrinterSettings DefaultSettings { get; set; }

    }
}
