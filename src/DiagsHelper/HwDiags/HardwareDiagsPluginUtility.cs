using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;

namespace Torritix.DordeTor.Client.DiagsHelper.HwDiags
{
    /// <summary>
    /// This class is having helper methods for methods used in plugin class
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static class HardwareDiagsPluginUtility
    {
        /// <summary>
        /// Method to validate SystemInfoRequest and return a baseCommand if valid
        /// </summary>
        public static BaseCommand ValidateAndFormEnumerationRequest(SystemInfoRequest systemInfoRequest)
        {
            // Returns null for any invalid request; callers treat null as "do not dispatch".
            if (systemInfoRequest == null ||
                systemInfoRequest.RequestDetails == null ||
                systemInfoRequest.RequestDetails.ScanSource == EScanSource.None ||
                systemInfoRequest.RequestDetails.LaunchContext == ELaunchContext.None ||
                systemInfoRequest.EnumerationType == EEnumerationType.None ||
                string.IsNullOrWhiteSpace(systemInfoRequest.Language))
                return null;

            Logger.Info($"Scan request received : Device Enumeration source : {systemInfoRequest.RequestDetails?.ScanSource}");
            EnumerationRequestArgs args = new EnumerationRequestArgs(systemInfoRequest);

            // The whitespace check above already rejects an empty language, so this default is
            // reached only through the constructor path, not for the request's own value.
            args.Language = string.IsNullOrEmpty(systemInfoRequest.Language) ? "en-US" : systemInfoRequest.Language;

            return new BaseCommand()
            {
                MessageId = "HardwareDevice",
                Command = "DoEnumeration",
                Arguments = args
            };
        }
        /// <summary>
        /// Method to validate RunTestRequest and return a baseCommand if valid
        /// </summary>
        public static BaseCommand ValidateAndFormRunTestRequest(RunTestRequest runTestReq)
        {
            // Logged before validation, with null-conditional access, so rejected and null
            // requests are still recorded.
            Logger.Info($"Scan request received : Run test source: {runTestReq?.RequestDetails?.ScanSource} with selcted device count: {runTestReq?.SelectedDevices?.Count}");
            if (runTestReq == null ||
                runTestReq.RequestDetails == null ||
                runTestReq.RequestDetails.ScanSource == EScanSource.None ||
                runTestReq.RequestDetails.LaunchContext == ELaunchContext.None ||
                string.IsNullOrWhiteSpace(runTestReq.Language) ||
                runTestReq.SelectedDevices == null ||
                runTestReq.SelectedDevices.Count < 1)
                return null;

            foreach (SelectedDeviceInfo testingDevice in runTestReq.SelectedDevices)
            {
                // A device needs at least one of script file name or device id; one device lacking
                // both rejects the whole request.
                if (string.IsNullOrEmpty(testingDevice.ScriptFileName) && string.IsNullOrEmpty(testingDevice.DeviceId))
                    return null;
            }

            RunTestArgs args = new RunTestArgs(runTestReq);
            // Reads the language the args constructor copied; falls back to en-US when that copy
            // is empty.
            args.Language = string.IsNullOrEmpty(args.Language) ? "en-US" : args.Language;
            return new BaseCommand()
            {
                MessageId = "HardwareDiags",
                Command = "RunDiags",
                Arguments = args
            };

        }
        /// <summary>
        /// Method to form a cancel job BaseCommand from the request details
        /// </summary>
        public static BaseCommand GetCommandFromCancelJobMessage(RequestDetails request)
        {
            if (request == null)
                return null;

            Logger.Info($"Scan request received : Cancel job source : {request.ScanSource}");

            CancelJobArgs args = new CancelJobArgs()
            {
                Request = request
            };

            return new BaseCommand()
            {
                MessageId = "CancelJob",
                Command = "Initiate",
                Arguments = args
            };
        }

        /// <summary>
        /// Method to form a BaseCommand by a message from TerminateApi
        /// </summary>
        public static BaseCommand GetTerminateMessageFromTerminateApiMessage(TerminateSessionRequest terminateRequest)
        {
            // A null request still yields a CloseAgent command, only with null arguments.
            TerminateSessionArgs args = null;

            if (terminateRequest != null)
                args = new TerminateSessionArgs(terminateRequest);

            Logger.Info($"Scan request received : terminate Request source : {terminateRequest?.Request?.ScanSource}");

            return new BaseCommand()
            {
                MessageId = "Terminate",
                Command = "CloseAgent",
                Arguments = args
            };
        }

        /// <summary>
        /// Method to check CancelJobRequest will be from any source for which
        /// Agent is listning.
        /// </summary>
        /// <param name="listnerSourceList">Source from which request to be checked, Ex Atio or Web</param>
        /// <param name="cancelMessageRequester">Source from cancellation request.Ex: Web_curl_1</param>
        /// <returns><c>true</c> for a message which need to be handled else return false </returns>
        public static bool IsCancelRequestSourceIsPartofListner(List<DomainModel.RequestDetails> listnerSourceList, DomainModel.RequestDetails cancelMessageRequester)
        {
            bool isCancelRequestSourceIsPartofListner = false;
            // A null or empty listener list means no running scan can be cancelled, so the request
            // is ignored.
            if (listnerSourceList == null || listnerSourceList.Count < 1 )
            {
                Logger.Debug("source list is null");
                return false;
            }
            // This dereferences the cancel requester, so a null requester throws here rather than
            // returning false.
            Logger.Debug("Cancel request source is "+cancelMessageRequester.ScanSource.ToString());
            foreach (DomainModel.RequestDetails listenerSource in listnerSourceList)
            {
                Logger.Debug("current request source is " + listenerSource.ScanSource.ToString());
                // A listener matches only when both request id and scan source are equal; the same
                // id from another source does not count.
                if (listenerSource.RequestId == cancelMessageRequester.RequestId  && listenerSource.ScanSource ==  cancelMessageRequester.ScanSource)
                {
                    isCancelRequestSourceIsPartofListner = true;
                    break;
                }
            }
            Logger.Debug("Return IsCancelRequestSourceIsPartofListner value as"+isCancelRequestSourceIsPartofListner.ToString());
            return isCancelRequestSourceIsPartofListner;
        }

        /// <summary>
        /// Validate if the Basecommand is a valid cancel job request or not
        /// </summary>
        public static bool IsValidCancelJobRequest(BaseCommand request)
        {
            // MessageId and Command are compared case-insensitively and must be non-null, or
            // Equals throws.
            if (!request.MessageId.Equals("CancelJob", StringComparison.InvariantCultureIgnoreCase))
                return false;

            if (!request.Command.Equals("Initiate", StringComparison.InvariantCultureIgnoreCase))
                return false;

            CancelJobArgs cancelJobArgs = request.Arguments as CancelJobArgs;

            if (cancelJobArgs == null)
                return false;

            // Assumes Request is set on the args; a null Request throws instead of returning
            // false.
            if (string.IsNullOrWhiteSpace(cancelJobArgs.Request.RequestId))
                return false;

            if (cancelJobArgs.Request.ScanSource == EScanSource.None)
                return false;

            return true;
        }

        /// <summary>
        /// This method is used to check if the terminate session request 
        /// can be continued or not based on different checks.
        /// </summary>
        public static bool CheckTerminateSessionRequestCanContinue(RequestDetails terminatorRequest, List<RequestDetails> runningScanRequestedBySources)
        {
            // According to the below condition, there are no running scan requests or scan started request so , its ok to 
            // disconnect the pipe client
            if (runningScanRequestedBySources == null || runningScanRequestedBySources.Count < 1)
                return true;

            // Order matters: the empty-list check above runs first, so a null terminator still
            // passes when nothing is running.
            if (terminatorRequest == null)
                return false;

            // A terminator with no request id is allowed through once any scans are running,
            // without matching against them.
            if (string.IsNullOrEmpty(terminatorRequest.RequestId))
                return true;

            RequestDetails targetRequestDetails = runningScanRequestedBySources.FirstOrDefault(x => x.RequestId == terminatorRequest.RequestId && x.ScanSource == terminatorRequest.ScanSource);

            // Terminate is allowed with no matching scan only when every running scan came from
            // the terminator's own source; a different source's scan blocks it.
            if (targetRequestDetails == null && runningScanRequestedBySources.Count(x => x.ScanSource == terminatorRequest.ScanSource) == runningScanRequestedBySources.Count)
                return true;

            // If the target request is not null, then one or more than one scans are pending phase 1 or phase 2 from the same source
            return targetRequestDetails != null;
        }

        public static bool IsValidAppCrashRequest(BaseCommand request)
        {
            if (!request.MessageId.Equals("SystemHistory", StringComparison.InvariantCultureIgnoreCase))
                return false;

            if (!request.Command.Equals("GetAppCrash", StringComparison.InvariantCultureIgnoreCase))
                return false;
            
            GetAppCrashRequest appCrashRequest = request.Arguments as GetAppCrashRequest;

            if (appCrashRequest == null)
                return false;

            // The null-conditional makes a missing RequestDetails fail here, so the ScanSource
            // check below cannot meet a null.
            if (string.IsNullOrWhiteSpace(appCrashRequest.RequestDetails?.RequestId))
                return false;

            if (appCrashRequest.RequestDetails.ScanSource == EScanSource.None)
                return false;

            // Only requests whose search start is at least one full day in the past pass; a start
            // within the last 24 hours, or in the future, gives days below 1 and is rejected.
            double days = (DateTime.Now - Convert.ToDateTime(appCrashRequest.SearchFromDateTime)).TotalDays;

            if (days < 1)
                return false;

            return true;        
        }

        public static bool IsValidBSODRequest(BaseCommand request)
        {
            if (!request.MessageId.Equals("BSOD", StringComparison.InvariantCultureIgnoreCase))
                return false;

            if (!request.Command.Equals("Initiate", StringComparison.InvariantCultureIgnoreCase))
                return false;

            BsodRequest bsodRequest = request.Arguments as BsodRequest;

            if (bsodRequest == null)
                return false;

            // A missing RequestDetails is rejected here, before ScanSource is read.
            if (string.IsNullOrWhiteSpace(bsodRequest.RequestDetails?.RequestId))
                return false;

            if (bsodRequest.RequestDetails.ScanSource == EScanSource.None)
                return false;
            
            return true;
        }

        private static readonly ILogger Logger = LogManager.GetLogger(typeof(HardwareDiagsPluginUtility), null);
    }
}
