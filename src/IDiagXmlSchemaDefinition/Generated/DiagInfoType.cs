using System;
using System.Xml.Serialization;

namespace Torritix.DordeTor.Client.IDiagXmlSchemaDefinition.Generated
{
    /// <summary>
    /// One diagnostics session of the log.
    /// </summary>
    [Serializable()]
    public class DiagInfoType
    {
        [XmlElement("TestRun")]
        public TestRunType[] TestRun { get; set; }
    }
}
