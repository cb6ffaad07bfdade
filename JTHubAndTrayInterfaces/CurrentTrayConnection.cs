/*
 * Describes one connected tray as a data contract: its identifying key, Windows user, machine,
 * client IP address and how many printers it reports.
 */
using System;
using System.Runtime.Serialization;

namespace JTHubAndTrayInterfaces
{
    [Serializable]
    [DataContract()]
    public class CurrentTrayConnection
    {
        [DataMember]
        public string UniqueTrayId { get; set; }

        [DataMember]
        public string WindowsUserName { get; set; }

        [DataMember]
        public string MachineName { get; set; }

        [DataMember]
        public string ClientIPAddress { get; set; }

        [DataMember]
        public int PrinterCount { get; set; }


    }
}
