/*
 * Carries a printer's default resolution, paper size and margins as plain serializable values.
 * Each enum-backed setting is stored twice, as its integer value and as a description string.
 */
using System;
using System.Runtime.Serialization;

namespace JTHubAndTrayInterfaces
{
    [Serializable]
    [DataContract]
    public class DefaultPrinterSettings
    {
        [DataMember]
        public bool IsDefaultPrinter { get; set; }

        [DataMember]
        public int DefaultResolutionX { get; set; }
        [DataMember]
        public int DefaultResolutionY { get; set; }
        /// <summary>
        /// Holds the resolution kind's enum value as a plain int. The description string below
        /// travels beside it.
        /// </summary>
        [DataMember]
        public int DefaultResolutionKindEnumValue { get; set; }
        [DataMember]
        public string DefaultResolutionKindEnumDescription { get; set; }

        /// <summary>
        /// Paper dimensions and margins pass through as set, with no units, ranges or conversion
        /// checked here.
        /// </summary>
        [DataMember]
        public int DefaultPaperSizeHeight { get; set; }
        [DataMember]
        public int DefaultPaperSizeWidth { get; set; }
        [DataMember]
        public int DefaultPaperSizeKindEnumValue { get; set; }
        [DataMember]
        public string DefaultPaperSizeKindEnumDescription { get; set; }

        [DataMember]
        public int DefaultMarginLeft { get; set; }
        [DataMember]
        public int DefaultMarginRight { get; set; }
        [DataMember]
        public int DefaultMarginTop { get; set; }
        [DataMember]
        public int DefaultMarginBottom { get; set; }
    }
}
