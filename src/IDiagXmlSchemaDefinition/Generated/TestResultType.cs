using System;

namespace Torritix.DordeTor.Client.IDiagXmlSchemaDefinition.Generated
{
    /// <summary>
    /// Result of a test run.
    /// </summary>
    [Serializable()]
    public class TestResultType
    {
        public string EnglishResult { get; set; }
    }
}
