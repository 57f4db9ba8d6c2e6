using System;
using System.Xml.Serialization;

namespace Torritix.DordeTor.Client.IDiagXmlSchemaDefinition.Generated
{
    /// <summary>
    /// An element holding text.
    /// </summary>
    [Serializable()]
    public class TextType
    {
        [XmlText()]
        public string Value { get; set; }
    }
}
