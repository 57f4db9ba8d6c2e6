using System;
using System.Xml.Serialization;
using System.CodeDom.Compiler;

namespace Torritix.DordeTor.Client.IDiagXmlSchemaDefinition.Generated
{
    [Serializable()]
    [XmlType(IncludeInSchema = false)]
    [GeneratedCode("xsd", "4.0.30319.17929")]
    public enum ItemChoiceType
    {
        Finished,
        Start,
    }
}
