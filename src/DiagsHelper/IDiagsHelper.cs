using System;
using System.Collections.Generic;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DiagsHelper.HwDiags;

namespace Torritix.DordeTor.Client.DiagsHelper
{
    /// <summary>
    /// Interface for Diags Helper
    /// </summary>
    public interface IDiagsHelper
    {
        /// <summary>
        /// Method to get final enumeration result
        /// </summary>
        /// <param name="systemInfo">SystemInfo</param>
        /// <returns>All the device and details about it</returns>
        List<EnumerationDiagCategory> GetFinalEnumerationResult(SystemInformation systemInfo);

        /// <summary>
        /// This method processes the errors from the DiagsProgressResponseMessage.
        /// </summary>
        public Tuple<HardwareDiagsUtility.EHwDiagProceedStatus, ErrorDetails> ProcessErrorFromResponse(MessageResponse progressResponse, bool isCompleted,DiagnosticScanInformation diagnosticScanInformation);

        /// <summary>
        /// Gets information about the currently running device test
        /// </summary>
        /// <param name="runningDiagsInformation">holds Diagnostic running information</param>
        TestRunning GetCurrentRunningDeviceTestInfo(DiagsRunningInformation runningDiagsInformation);

        /// <summary>
        /// Gets DiagResult key results
        /// </summary>
        /// <param name="resultKey">holds string from diag results key</param>
        HardwareDiagsUtility.EHwDiagScanResults GetHWDiagResultKeyCategory(string resultKey);

        /// <summary>
        /// Checks if there is a hardware failure
        /// </summary>
        /// <param name="runDiagsResult">Diagnostic results info</param>
        /// <param name="centralDataStore">Central Data Store</param>
        /// <param name="alertManagement">Alert Management api for status indicator</param>
        /// <param name="notificationManager">Notification Manager api for Toast message</param>
        void CheckforHardwareFailure(DiagsRunningInformation runDiagsResult, ICentralDataStore centralDataStore, 
            IAlertManagement alertManagement, INotificationManager notificationManager, DiagnosticScanInformation diagnosticScanInformation);

        /// <summary>
        /// Gets Hardware diags failure error codes
        /// </summary>
        List<HardwareErrorCodeDetails> GetFailureErrorCodes(DiagsRunningInformation diagRunningInfo);

        /// <summary>
        /// Saves hardware test results based on diagnostic mode 
        /// </summary>
        void SaveHardwareTestResult(DiagsRunningInformation diagProgressMessage, ICentralDataStore centralDataStore,
            DiagnosticScanInformation diagnosticScanInformation);
    }
}
