using System;
using System.Xml.Serialization;

namespace Torritix.DordeTor.Client.IDiagXmlSchemaDefinition.Generated
{
    /// <summary>
    /// Root of the diagnostic engine's XML log: its runs, and the system information.
    /// </summary>
    [Serializable()]
    [XmlRoot("DiagLog")]
    public class DiagLog
    {
        [XmlElement("DiagInfo")]
        public DiagInfoType[] DiagInfo { get; set; }

        [XmlArrayItem("Device", IsNullable = false)]
        public DeviceType[] SysInfo { get; set; }
    }
}
