using Torritix.DordeTor.Client.DomainModel;

namespace Torritix.DordeTor.Client.DiagsHelper
{
    /// <summary>
    /// TTK scan runargs
    /// </summary>
    public class TechnicianToolkitArgs : IArguments
    {
        /// <summary>
        /// Tool Script
        /// </summary>
        public string Script { get; set; }

        /// <summary>
        /// TTK request id
        /// </summary>
        public string RequestId { get; set; }
    }
}
