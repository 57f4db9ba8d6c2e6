using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// A message sent to the UI.
    /// </summary>
    public class BaseModel
    {
        public MetaData MetaData { get; set; }

        public MessageHeader MessageHeader { get; set; }
    }

    /// <summary>
    /// Routing data of a UI message.
    /// </summary>
    public class MetaData
    {
        public bool AckRequired { get; set; }

        public EMessageType MessageType { get; set; }

        public EClientSource Target { get; set; }

        public EClientSource Source { get; set; }

        public string Version { get; set; }
    }

    /// <summary>
    /// Header and body of a UI message.
    /// </summary>
    public class MessageHeader
    {
        public string MessageID { get; set; }

        public string Command { get; set; }

        public bool Status { get; set; }

        public Dictionary<string, object> Progress { get; set; }

        public Dictionary<string, object> Message { get; set; }
    }

    /// <summary>
    /// Kind of UI message.
    /// </summary>
    public enum EMessageType
    {
        Response
    }

    /// <summary>
    /// Ends of a UI message.
    /// </summary>
    public enum EClientSource
    {
        Client,
        CoreService
    }
}
