/*
 * Checks the static HardwareDiagsPluginUtility. It validates incoming requests and commands and
 * turns valid ones into BaseCommands, each with a message id, a command name and typed arguments.
 * It also weighs cancel and terminate requests against the requests already listening or running.
 * Request builds a valid RequestDetails that each refusal case spoils in one field, and Requests
 * builds lists from "id:source" text. Invalid input is expected to give null or false rather than
 * throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.DordeTor.Client.DiagsHelper.HwDiags;
using Torritix.DordeTor.Client.DomainModel;
using Xunit;

namespace Torritix.DordeTor.Client.DiagsHelper.Tests
{
    public class HardwareDiagsPluginUtilityTests
    {
        /// <summary>
        /// Defaults to id r1, ClickOnce and Manual. Requests("r1:ClickOnce,r2:None") gives two such
        /// requests, "" gives none, and ":None" gives one with an empty id.
        /// </summary>
        private static RequestDetails Request(string requestId = "r1", EScanSource scanSource = EScanSource.ClickOnce, ELaunchContext launchContext = ELaunchContext.Manual) =>
            new RequestDetails { RequestId = requestId, ScanSource = scanSource, LaunchContext = launchContext };

        /// <summary>
        /// Requests from "id:source" entries separated by commas.
        /// </summary>
        private static List<RequestDetails> Requests(string requests) => requests.Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Select(request => request.Split(':')).Select(request => Request(request[0], Enum.Parse<EScanSource>(request[1]))).ToList();

        [Fact]
        public void ValidateAndFormEnumerationRequestFormsTheEnumerationCommand()
        {
            RequestDetails details = Request();

            BaseCommand command = HardwareDiagsPluginUtility.ValidateAndFormEnumerationRequest(
                new SystemInfoRequest { RequestDetails = details, EnumerationType = EEnumerationType.Full, Language = "de-DE" });

            // The request details, enumeration type and language pass into the arguments as given.
            EnumerationRequestArgs args = Assert.IsType<EnumerationRequestArgs>(command.Arguments);
            Assert.Equal(("HardwareDevice", "DoEnumeration"), (command.MessageId, command.Command));
            Assert.Equal((details, EEnumerationType.Full, "de-DE"), (args.RequestDetails, args.EnumerationType, args.Language));
        }

        /// <summary>
        /// Each case spoils one field: scan source None, launch context None, enumeration type
        /// None, or a language of only whitespace.
        /// </summary>
        [Theory]
        [InlineData(EScanSource.None, ELaunchContext.Manual, EEnumerationType.Full, "en-US")]
        [InlineData(EScanSource.ClickOnce, ELaunchContext.None, EEnumerationType.Full, "en-US")]
        [InlineData(EScanSource.ClickOnce, ELaunchContext.Manual, EEnumerationType.None, "en-US")]
        [InlineData(EScanSource.ClickOnce, ELaunchContext.Manual, EEnumerationType.Full, " ")]
        public void ValidateAndFormEnumerationRequestRefusesAnInvalidRequest(EScanSource scanSource, ELaunchContext launchContext, EEnumerationType enumerationType, string language)
        {
            Assert.Null(HardwareDiagsPluginUtility.ValidateAndFormEnumerationRequest(
                new SystemInfoRequest { RequestDetails = Request("r1", scanSource, launchContext), EnumerationType = enumerationType, Language = language }));
        }

        [Fact]
        public void ValidatorsRefuseAMissingRequest()
        {
            // A null request, or one without RequestDetails, gives null instead of a command; a
            // null cancel request does too.
            Assert.Null(HardwareDiagsPluginUtility.ValidateAndFormEnumerationRequest(null));
            Assert.Null(HardwareDiagsPluginUtility.ValidateAndFormEnumerationRequest(new SystemInfoRequest { EnumerationType = EEnumerationType.Full, Language = "en-US" }));
            Assert.Null(HardwareDiagsPluginUtility.ValidateAndFormRunTestRequest(null));
            Assert.Null(HardwareDiagsPluginUtility.ValidateAndFormRunTestRequest(new RunTestRequest { Language = "en-US", SelectedDevices = new List<SelectedDeviceInfo> { new SelectedDeviceInfo { DeviceId = "d" } } }));
            Assert.Null(HardwareDiagsPluginUtility.GetCommandFromCancelJobMessage(null));
        }

        [Fact]
        public void ValidateAndFormRunTestRequestFormsTheRunCommand()
        {
            RequestDetails details = Request();
            // One device has only a script file name and the other only a device id, and both are
            // accepted.
            List<SelectedDeviceInfo> devices = new List<SelectedDeviceInfo> { new SelectedDeviceInfo { ScriptFileName = "hdd.xml" }, new SelectedDeviceInfo { DeviceId = "MEM3" } };

            BaseCommand command = HardwareDiagsPluginUtility.ValidateAndFormRunTestRequest(new RunTestRequest { RequestDetails = details, Language = "fr-FR", SelectedDevices = devices });

            RunTestArgs args = Assert.IsType<RunTestArgs>(command.Arguments);
            // The run command carries the request details, devices and language as given.
            Assert.Equal(("HardwareDiags", "RunDiags"), (command.MessageId, command.Command));
            Assert.Equal((details, devices, "fr-FR"), (args.RequestDetails, args.SelectedDevices, args.Language));
        }

        /// <summary>
        /// Besides a spoiled source, context or language, the cases refuse an empty device list and
        /// a device with an empty script file name and no id.
        /// </summary>
        [Theory]
        [InlineData(EScanSource.None, ELaunchContext.Manual, "en-US", "hdd.xml")]
        [InlineData(EScanSource.ClickOnce, ELaunchContext.None, "en-US", "hdd.xml")]
        [InlineData(EScanSource.ClickOnce, ELaunchContext.Manual, "", "hdd.xml")]
        [InlineData(EScanSource.ClickOnce, ELaunchContext.Manual, "en-US", null)]
        [InlineData(EScanSource.ClickOnce, ELaunchContext.Manual, "en-US", "")]
        public void ValidateAndFormRunTestRequestRefusesAnInvalidRequest(EScanSource scanSource, ELaunchContext launchContext, string language, string scriptFileName)
        {
            List<SelectedDeviceInfo> devices = new List<SelectedDeviceInfo> { new SelectedDeviceInfo { DeviceId = "MEM3" } };
            // A null script name clears the list to test an empty selection; any other value adds
            // a second device with that name.
            if (scriptFileName == null)
            {
                devices.Clear();
            }
            else
            {
                devices.Add(new SelectedDeviceInfo { ScriptFileName = scriptFileName });
            }

            Assert.Null(HardwareDiagsPluginUtility.ValidateAndFormRunTestRequest(
                new RunTestRequest { RequestDetails = Request("r1", scanSource, launchContext), Language = language, SelectedDevices = devices }));
        }

        [Fact]
        public void CancelJobCommandIsValidAndMatchesItsListener()
        {
            // A command formed by the utility passes its own cancel validator.
            BaseCommand command = HardwareDiagsPluginUtility.GetCommandFromCancelJobMessage(Request("r2"));

            Assert.Equal(("CancelJob", "Initiate"), (command.MessageId, command.Command));
            Assert.True(HardwareDiagsPluginUtility.IsValidCancelJobRequest(command));
            // A listener matches when it has both the cancel request's id and its scan source.
            Assert.True(HardwareDiagsPluginUtility.IsCancelRequestSourceIsPartofListner(Requests("r1:ClickOnce,r2:ClickOnce"), Request("r2")));
        }

        /// <summary>
        /// Cases: no listeners, the same id from another source, and another id.
        /// </summary>
        [Theory]
        [InlineData("", "r1:ClickOnce")]
        [InlineData("r1:None", "r1:ClickOnce")]
        [InlineData("r1:ClickOnce", "r2:ClickOnce")]
        public void IsCancelRequestSourceIsPartofListnerNeedsTheSameIdAndSource(string listeners, string cancel)
        {
            Assert.False(HardwareDiagsPluginUtility.IsCancelRequestSourceIsPartofListner(Requests(listeners), Requests(cancel)[0]));
        }

        /// <summary>
        /// Message id and command match regardless of case; a blank request id or a None source is
        /// refused.
        /// </summary>
        [Theory]
        [InlineData("cancelJOB", "INITIATE", "r1", EScanSource.ClickOnce, true)]
        [InlineData("Terminate", "Initiate", "r1", EScanSource.ClickOnce, false)]
        [InlineData("CancelJob", "CloseAgent", "r1", EScanSource.ClickOnce, false)]
        [InlineData("CancelJob", "Initiate", " ", EScanSource.ClickOnce, false)]
        [InlineData("CancelJob", "Initiate", "r1", EScanSource.None, false)]
        public void IsValidCancelJobRequestChecksTheCommandAndItsRequest(string messageId, string commandName, string requestId, EScanSource scanSource, bool valid)
        {
            BaseCommand command = new BaseCommand { MessageId = messageId, Command = commandName, Arguments = new CancelJobArgs { Request = Request(requestId, scanSource) } };

            Assert.Equal(valid, HardwareDiagsPluginUtility.IsValidCancelJobRequest(command));
        }

        [Fact]
        public void GetTerminateMessageFromTerminateApiMessageFormsTheCloseCommand()
        {
            RequestDetails details = Request();

            // Forms a Terminate/CloseAgent command with the request in TerminateSessionArgs; a
            // null message still gives a command, only with null arguments.
            BaseCommand command = HardwareDiagsPluginUtility.GetTerminateMessageFromTerminateApiMessage(new TerminateSessionRequest { Request = details });

            Assert.Equal(("Terminate", "CloseAgent", details), (command.MessageId, command.Command, Assert.IsType<TerminateSessionArgs>(command.Arguments).Request));
            Assert.Null(HardwareDiagsPluginUtility.GetTerminateMessageFromTerminateApiMessage(null).Arguments);
        }

        /// <summary>
        /// Nothing running with no terminator may continue, but a running scan with no terminator
        /// may not. A terminator with source None may continue. The ClickOnce terminator r2 may
        /// when r2 is running. r9 may when every running request is ClickOnce, but not when one has
        /// source None.
        /// </summary>
        [Theory]
        [InlineData("", null, true)]
        [InlineData("r1:ClickOnce", null, false)]
        [InlineData("r1:ClickOnce", ":None", true)]
        [InlineData("r1:None,r2:ClickOnce", "r2:ClickOnce", true)]
        [InlineData("r1:ClickOnce", "r9:ClickOnce", true)]
        [InlineData("r1:ClickOnce,r2:None", "r9:ClickOnce", false)]
        public void CheckTerminateSessionRequestCanContinueOnlyOverItsOwnScans(string running, string terminator, bool canContinue)
        {
            // A null terminator is passed as null rather than as a request.
            Assert.Equal(canContinue, HardwareDiagsPluginUtility.CheckTerminateSessionRequestCanContinue(terminator == null ? null : Requests(terminator)[0], Requests(running)));
        }

        /// <summary>
        /// Message id and command match regardless of case, and the arguments must be a
        /// GetAppCrashRequest. A search start two days back passes, while half a day back is
        /// refused. A wrong id, a wrong command, a blank request id or a None source is also
        /// refused.
        /// </summary>
        [Theory]
        [InlineData("systemhistory", "GETAPPCRASH", "r1", EScanSource.ClickOnce, 2, true)]
        [InlineData("SystemHistory", "GetAppCrash", "r1", EScanSource.ClickOnce, 0.5, false)]
        [InlineData("BSOD", "GetAppCrash", "r1", EScanSource.ClickOnce, 2, false)]
        [InlineData("SystemHistory", "Initiate", "r1", EScanSource.ClickOnce, 2, false)]
        [InlineData("SystemHistory", "GetAppCrash", " ", EScanSource.ClickOnce, 2, false)]
        [InlineData("SystemHistory", "GetAppCrash", "r1", EScanSource.None, 2, false)]
        public void IsValidAppCrashRequestWantsAStartADayOld(string messageId, string commandName, string requestId, EScanSource scanSource, double daysAgo, bool valid)
        {
            // The start is written in the round-trip "o" format, relative to the current clock.
            GetAppCrashRequest request = new GetAppCrashRequest { RequestDetails = Request(requestId, scanSource), SearchFromDateTime = DateTime.Now.AddDays(-daysAgo).ToString("o") };

            Assert.Equal(valid, HardwareDiagsPluginUtility.IsValidAppCrashRequest(new BaseCommand { MessageId = messageId, Command = commandName, Arguments = request }));
        }

        /// <summary>
        /// BSOD matching ignores case too; a null request id is refused like a blank one.
        /// </summary>
        [Theory]
        [InlineData("bsod", "INITIATE", "r1", EScanSource.ClickOnce, true)]
        [InlineData("SystemHistory", "Initiate", "r1", EScanSource.ClickOnce, false)]
        [InlineData("BSOD", "GetAppCrash", "r1", EScanSource.ClickOnce, false)]
        [InlineData("BSOD", "Initiate", null, EScanSource.ClickOnce, false)]
        [InlineData("BSOD", "Initiate", "r1", EScanSource.None, false)]
        public void IsValidBSODRequestChecksTheCommandAndItsRequest(string messageId, string commandName, string requestId, EScanSource scanSource, bool valid)
        {
            BsodRequest request = new BsodRequest { RequestDetails = Request(requestId, scanSource) };

            Assert.Equal(valid, HardwareDiagsPluginUtility.IsValidBSODRequest(new BaseCommand { MessageId = messageId, Command = commandName, Arguments = request }));
        }

        [Fact]
        public void ValidatorsRefuseArgumentsOfAnotherRequest()
        {
            // Arguments of another request type make each validator refuse, even with the right
            // message id and command.
            IArguments cancel = new CancelJobArgs { Request = Request() };

            Assert.False(HardwareDiagsPluginUtility.IsValidAppCrashRequest(new BaseCommand { MessageId = "SystemHistory", Command = "GetAppCrash", Arguments = cancel }));
            Assert.False(HardwareDiagsPluginUtility.IsValidBSODRequest(new BaseCommand { MessageId = "BSOD", Command = "Initiate", Arguments = cancel }));
            Assert.False(HardwareDiagsPluginUtility.IsValidCancelJobRequest(new BaseCommand { MessageId = "CancelJob", Command = "Initiate", Arguments = new BsodRequest() }));
        }
    }
}
