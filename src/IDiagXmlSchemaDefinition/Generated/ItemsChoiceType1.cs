using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace Torritix.DordeTor.Client.IDiagXmlSchemaDefinition.Generated
{
    [Serializable()]
    [XmlType(IncludeInSchema = false)]
    [GeneratedCode("xsd", "4.0.30319.17929")]
    public enum ItemsChoiceType1
    {
        Aborted,
        Aborting,
        CustomerErrorCode,
        Device,
        ElapsedTime,
        EstimatedTimeLeft,
        Finished,
        GUID,
        MaxTime,
        MessageBox,
        Parameter,
        PercentComplete,
        ProgressMessage,
        Start,
        Test,
        TestResult,
        TestRunEvent,
        Tip,
    }
}
