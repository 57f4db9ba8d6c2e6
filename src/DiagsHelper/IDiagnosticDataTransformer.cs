using Torritix.DordeTor.Client.DomainModel;
using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DiagsHelper
{
    /// <summary>
    /// This interface declares all common methods that are used to read and process the diagnostic data which can be later used to understand the system state 
    /// </summary>
    public interface IDiagnosticDataTransformer
    {
        /// <summary>
        /// Used to get alerts based on diagnostics data and information collected as part of device enumeration
        /// </summary>
        /// <param name="diagsFile">Specifies diagnostics file</param>
        /// <param name="sysInfoFile">Specifies report file having device enumeration data</param>
        /// <returns>List of alerts</returns>
        IEnumerable<AlertDetails> GetAlerts(string diagsFile, string sysInfoFile);

        /// <summary>
        /// Used to get value indicating whether diagnostics has been aborted
        /// </summary>
        /// <param name="diagsFile">Specifies diagnostics file</param>
        /// <returns>A boolean indicating whether diagnostics has been abored while running</returns>
        bool IsDiagsAborted(string diagsFile);
    }
}
