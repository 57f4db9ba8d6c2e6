/*
 * Plain data holder for BSOD scan state: whether one applies, its status, a default device entry
 * and a script string.
 */
using Torritix.DordeTor.Client.DomainModel;

namespace Torritix.DordeTor.Client.DiagsHelper.HwDiags
{
    public class BsodScanInfoStatus
    {
        public bool IsBsodScan { get; set; }
        public BsodScanStatus BsodScanStatus { get; set; }
        public SelectedDeviceInfo DefaultDeviceScript { get; set; }
        public string BsodTroubleShootScripts { get; set; }
    }
}
