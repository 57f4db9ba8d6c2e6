using Torritix.DordeTor.Client.DomainModel;

namespace Torritix.DordeTor.Client.DiagsHelper
{
    public class DiagnosticScanInformation
    {
        /// <summary>
        /// Diagnostic type whether it is basic or advanced
        /// </summary>
        public EDiagnosticFlowType DiagnosticFlowType { get; set; }

        /// <summary>
        /// Final Flow status of scan
        /// </summary>
        public AlertFlowStatus AlertFlowStatus { get; set; }
        
        /// <summary>
        /// The launch context defaults to manual unless a caller sets it.
        /// </summary>
        public ELaunchContext LaunchContext { get; set; } = ELaunchContext.Manual;

        public EScanSource ScanSource { get; set; }
    }
}
