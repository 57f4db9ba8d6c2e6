using System;

namespace Torritix.DordeTor.Client.IDiagXmlSchemaDefinition.Generated
{
    /// <summary>
    /// The test of a run.
    /// </summary>
    [Serializable()]
    public class TestType
    {
        public string GUID { get; set; }
    }
}
