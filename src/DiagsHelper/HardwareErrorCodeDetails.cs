using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DiagsHelper
{
    /// <summary>
    /// Holds test error codes keyed by string for one device; the dictionary starts null until
    /// assigned.
    /// </summary>
    public class HardwareErrorCodeDetails
    {
        /// <summary>
        /// Device ID
        /// </summary>
        public string DevideID { get; set; }

        /// <summary>
        /// Error codes List
        /// </summary>
        public Dictionary<string, string> TestErrorCodes { get; set; }       
    }
}
