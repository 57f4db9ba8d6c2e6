namespace Torritix.DordeTor.Client.DomainModel.HardwareDiags
{
    /// <summary>
    /// The last enumeration, cached for the running tests.
    /// </summary>
    public class EnumerationData
    {
        public SystemInformation systemInformation { get; set; }
    }

    /// <summary>
    /// The message id and command of a UI response.
    /// </summary>
    public class CommandMapping
    {
        public string MessageID { get; set; }

        public string Command { get; set; }
    }
}
