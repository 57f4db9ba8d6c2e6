using System;
using System.Xml.Serialization;

namespace Torritix.DordeTor.Client.IDiagXmlSchemaDefinition.Generated
{
    /// <summary>
    /// A named device property, with its values and nested properties.
    /// </summary>
    [Serializable()]
    public class PropertyType
    {
        [XmlAttribute()]
        public string name { get; set; }

        [XmlElement("Value")]
        public string[] Value { get; set; }

        [XmlElement("Property")]
        public PropertyType[] Property { get; set; }
    }
}
