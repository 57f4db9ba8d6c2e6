/*
 * Unit tests pin down two HardwareDiagsUtility helpers: the response model built for a command,
 * and the alert flow status read from a scan result or defaulted on null.
 */
using Torritix.DordeTor.Client.DomainModel;
using Xunit;

namespace Torritix.DordeTor.Client.DiagsHelper.Tests
{
    public class HardwareDiagsUtilityTests
    {
        [Fact]
        public void FormBaseModelReponseToUIAnswersTheMappedCommand()
        {
            BaseModel model = HardwareDiagsUtility.FormBaseModelReponseToUI(HardwareDiagsUtility.RunComponentStatus);

            // Comparing tuples checks several fields in one assertion, and a failure shows every
            // expected and actual value.
            Assert.Equal(("HardwareDiags", "RunComponentStatus", true), (model.MessageHeader.MessageID, model.MessageHeader.Command, model.MessageHeader.Status));
            Assert.Equal((EMessageType.Response, EClientSource.CoreService, EClientSource.Client, false),
                (model.MetaData.MessageType, model.MetaData.Source, model.MetaData.Target, model.MetaData.AckRequired));
            Assert.Empty(model.MessageHeader.Progress);
            Assert.Empty(model.MessageHeader.Message);
        }

        [Fact]
        public void GetFlowStatusFromOptimizationResultGivesTheScanStatusOrTheDefault()
        {
            AlertFlowStatus status = new AlertFlowStatus { TitleCode = 1 };

            // Assert.Same checks reference identity, so the helper must return the scan's own
            // status object.
            Assert.Same(status, HardwareDiagsUtility.GetFlowStatusFromOptimizationResult(new DiagnosticScanInformation { AlertFlowStatus = status }));
            // A null scan result must not throw. The expected fallback has title code 2, is marked
            // back to normal and shows the Scan page.
            AlertFlowStatus fallback = HardwareDiagsUtility.GetFlowStatusFromOptimizationResult(null);
            Assert.Equal((2, true, EPage.Scan), (fallback.TitleCode, fallback.IsTitleBringsToNormal, fallback.Page));
        }
    }
}
