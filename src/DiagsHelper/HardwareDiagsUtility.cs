/*
 * Provides shared static helpers for hardware diagnostics. Command mappings pair the HardwareDiags
 * message ID with a command name, and a builder turns a mapping into a response envelope sent from
 * the core service to the client. A fallback supplies a scan's flow status when none is stored.
 * The mappings, cached enumeration data and toolkit arguments are settable static state shared by
 * all callers; the last two start as null until assigned.
 */
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.DomainModel.HardwareDiags;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torritix.DordeTor.Client.DiagsHelper
{
    /// <summary>
    /// Current hardware diags related actions
    /// </summary>
    public static class HardwareDiagsUtility
    {
        public enum ETitleCode
        {
            ValidatingResult
        }

        public enum EHwDiagScanResults
        {
            Passed,
            Warning,
            Failed,
            Cancelled,
            Error,
            Unknown,
            TemporaryAdminAccessPasscodeValidationFailed
        }

        public enum EHwDiagProceedStatus
        {
            Success,
            Failure,
            Skip,
        }

        /// <summary>
        /// Both mappings share the HardwareDiags message ID and differ only in the command;
        /// FormBaseModelReponseToUI copies both strings into the response header.
        /// </summary>
        public static CommandMapping RunDefaultStatus { get; set; } = new CommandMapping()
        {
            MessageID = "HardwareDiags",
            Command = "RunDefaultStatus"
        };

        public static CommandMapping RunComponentStatus { get; set; } = new CommandMapping()
        {
            MessageID = "HardwareDiags",
            Command = "RunComponentStatus"
        };

        /// <summary>
        /// Form response for base model request
        /// </summary>
        public static BaseModel FormBaseModelReponseToUI(CommandMapping commandMapping)
        {
            // A new envelope is built on each call, with Status true, no acknowledgement requested
            // and empty Progress and Message dictionaries for callers to fill.
            BaseModel response = new BaseModel
            {
                MetaData = new MetaData()
                {
                    AckRequired = false,
                    MessageType = EMessageType.Response,
                    Target = EClientSource.Client,
                    Source = EClientSource.CoreService,
                    Version = "1.0.0",
                },
                MessageHeader = new MessageHeader
                {
                    MessageID = commandMapping.MessageID,
                    Command = commandMapping.Command,
                    Status = true,
                    Progress = new Dictionary<string, object>(),
                    Message = new Dictionary<string, object>()
                }
            };
            return response;
        }
        /// <summary>
        /// Get AlertFlowStatus from diagnostic scan results, if null
        /// return default AlertFlowStatus
        /// </summary>
        /// <param name="diagnosticScanInformation"></param>
        /// <returns></returns>
        public static AlertFlowStatus GetFlowStatusFromOptimizationResult(DiagnosticScanInformation diagnosticScanInformation)
        {
            // Falls back when either the scan information or its stored status is null, so this
            // method never returns null.
            if (diagnosticScanInformation != null && diagnosticScanInformation.AlertFlowStatus != null)
                return diagnosticScanInformation.AlertFlowStatus;

            // The fallback is a fresh object on each call, pointing at the Scan page with the
            // title marked as returning to normal.
            return new AlertFlowStatus
            {
                TitleCode = 2,
                IsTitleBringsToNormal = true,
                Page = EPage.Scan
            };
        }

        /// <summary>
        /// Cached enumeration data
        /// </summary>
        public static EnumerationData CachedEnumerationData { get; set; } = null;

        /// <summary>
        /// Data from ttk
        /// </summary>
        public static TechnicianToolkitArgs TechnicianToolkitArgs { get; set; } = null;
    }
}
