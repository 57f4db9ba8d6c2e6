using System;
using System.Xml.Serialization;
using System.CodeDom.Compiler;

namespace Torritix.DordeTor.Client.IDiagXmlSchemaDefinition.Generated
{
    [Serializable()]
    [XmlType(IncludeInSchema = false)]
    [GeneratedCode("xsd", "4.0.30319.17929")]
    public enum ItemsChoiceType
    {
        Aborted,
        Aborting,
        Description,
        ElapsedTime,
        EngineShutDown,
        Finished,
        MaxTimeExceeded,
        MaxTimePerPass,
        MaxTimePerTest,
        MinTimePerTest,
        MissingItemForTestRun,
        MultiPassTestRun,
        NumOfSucceededTestRuns,
        Pass,
        PercentComplete,
        ProductVersion,
        ProgressMessage,
        Result,
        ScriptFile,
        ScriptVersion,
        Start,
    }
}
