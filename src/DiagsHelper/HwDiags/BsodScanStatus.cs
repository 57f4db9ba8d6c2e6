namespace Torritix.DordeTor.Client.DiagsHelper.HwDiags
{
    /// <summary>
    /// BsodScanner enum to maintain BSOD scan status
    /// </summary>
    public enum BsodScanStatus
    {
        /// <summary>
        /// Default value, meaning no BSOD scan has started.
        /// </summary>
        None,
        Initializing,
        Running,
        Completed
    }
}
