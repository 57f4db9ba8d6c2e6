/*
 * Maps the result-key strings reported by the hardware diagnostics onto the EHwDiagScanResults
 * categories. These categories are used when saving results and when deciding whether to run the
 * alert flow.
 */
using System;
using System.Collections.Generic;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.Utilities;
using Torritix.DordeTor.Client.Utilities.Helper;
namespace Torritix.DordeTor.Client.DiagsHelper;

#region HardwareDiagsEnum

public partial class DiagsHelper
{
    /// <summary>
    /// Each list holds exact upper-case keys, and no key appears in two lists, so the order of the
    /// checks below does not change the outcome.
    /// </summary>
    private static readonly List<string> PassedList = new List<string>() { "PASS", "COMPLETED" };
    private static readonly List<string> WarningList = new List<string>() { "WARNING", "SKIPPED" };
    private static readonly List<string> FailedList = new List<string>() { "FAIL" };
    private static readonly List<string> CancelledList = new List<string>() { "USER ABORTED" };
    private static readonly List<string> ErrorList = new List<string>() { "LICENSEAUTHENTICATIONFAILED", "UNKNOWN ERROR",
        "TEST NOT STARTED", "INTERNAL ERROR", "DEVICE BUSY",
        "INSUFFICIENT PRIVILEGE", "NOT SUPPORTED",
        "CANNOT RUN", "BAD PARAMS", "NO MEDIA", "NO DEVICE",
        "EXEC FAILED", "MODULE FAILED TO START",
        "MAX TIME EXCEEDED", "EXITED ABNORMALLY",
        "INCORRECT MEDIA",
        "NO CABLE", "NO CONNECTION", "DEVICE NOT TESTABLE",
        "DEVICE DISABLED", "MISCONFIGURED",
        "DEVICE TESTING BLOCKED", "NODIALTONE", "NO SIGNAL",
        "LOW SIGNAL STRENGTH", "INDETERMINATE", "TESTINGHALTED", "DEVICE ABORTED", "TIMED OUT" };


    /// <summary>
    /// Map the result key string from diag to Enum
    /// </summary>
    /// <param name="resultKey"></param>
    /// <returns></returns>
    public HardwareDiagsUtility.EHwDiagScanResults GetHWDiagResultKeyCategory(string resultKey)
    {
        // Matching is exact and case-sensitive, so "pass" or " PASS" falls to Unknown, as does a
        // null or empty key. Example: "USER ABORTED" returns Cancelled and "TIMED OUT" returns
        // Error.
        if (PassedList.Contains(resultKey))
        {
            return HardwareDiagsUtility.EHwDiagScanResults.Passed;
        }
        if (WarningList.Contains(resultKey))
        {
            return HardwareDiagsUtility.EHwDiagScanResults.Warning;
        }
        if (FailedList.Contains(resultKey))
        {
            return HardwareDiagsUtility.EHwDiagScanResults.Failed;
        }
        if (CancelledList.Contains(resultKey))
        {
            return HardwareDiagsUtility.EHwDiagScanResults.Cancelled;
        }
        if (ErrorList.Contains(resultKey))
        {
            return HardwareDiagsUtility.EHwDiagScanResults.Error;
        }
        return HardwareDiagsUtility.EHwDiagScanResults.Unknown;
    }
}

#endregion HardwareDiagsEnum
