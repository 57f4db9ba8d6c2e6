/*
 * An XML-serialisable node of the engine's device tree, with an index attribute, text elements,
 * repeated Capability and Property elements, and nested Device children.
 */
using System;
using System.Xml.Serialization;

namespace Torritix.DordeTor.Client.IDiagXmlSchemaDefinition.Generated
{
    /// <summary>
    /// A device, with its properties and child devices.
    /// </summary>
    [Serializable()]
    public class DeviceType
    {
        [XmlAttribute()]
        public int index { get; set; }

        public TextType Description { get; set; }

        /// <summary>
        /// C# does not allow a member to share its enclosing type's name, so the property is named
        /// DeviceType1. XmlElement maps it back to the DeviceType element.
        /// </summary>
        [XmlElement("DeviceType")]
        public TextType DeviceType1 { get; set; }

        [XmlElement("Capability")]
        public TextType[] Capability { get; set; }

        [XmlElement("Property")]
        public PropertyType[] Property { get; set; }

        [XmlElement("Device")]
        public DeviceType[] Device { get; set; }
    }
}
