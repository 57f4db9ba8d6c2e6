using System;

namespace Torritix.DordeTor.Client.IDiagXmlSchemaDefinition.Generated
{
    /// <summary>
    /// When a run started or finished.
    /// </summary>
    [Serializable()]
    public class ActionType
    {
        public DateTime? Time { get; set; }
    }
}
