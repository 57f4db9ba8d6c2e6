/*
 * Holds one TestRun element, whose mixed child elements land in a single array tagged by element
 * name.
 */
using System;
using System.Xml.Serialization;

namespace Torritix.DordeTor.Client.IDiagXmlSchemaDefinition.Generated
{
    /// <summary>
    /// One test run; ItemsElementName names each entry of Items at the same position.
    /// </summary>
    [Serializable()]
    public class TestRunType
    {
        /// <summary>
        /// Start and Finished both map to ActionType, so only the matching ItemsElementName entry
        /// tells them apart.
        /// </summary>
        [XmlElement("CustomerErrorCode", typeof(string))]
        [XmlElement("Device", typeof(DeviceType))]
        [XmlElement("Finished", typeof(ActionType))]
        [XmlElement("Start", typeof(ActionType))]
        [XmlElement("Test", typeof(TestType))]
        [XmlElement("TestResult", typeof(TestResultType))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items { get; set; }

        /// <summary>
        /// Kept out of the XML itself but filled by the serializer in step with Items, at the same
        /// length and index.
        /// </summary>
        [XmlElement("ItemsElementName")]
        [XmlIgnore()]
        public ItemsChoiceType1[] ItemsElementName { get; set; }
    }
}
