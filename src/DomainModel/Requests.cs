using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// Marks the arguments of an agent command.
    /// </summary>
    public interface IArguments
    {
    }

    /// <summary>
    /// A command sent to an agent.
    /// </summary>
    public class BaseCommand
    {
        public string MessageId { get; set; }

        public string Command { get; set; }

        public IArguments Arguments { get; set; }
    }

    /// <summary>
    /// Who asked for a scan.
    /// </summary>
    public class RequestDetails
    {
        public string RequestId { get; set; }

        public EScanSource ScanSource { get; set; }

        public ELaunchContext LaunchContext { get; set; }
    }

    /// <summary>
    /// The UI's request for a device enumeration.
    /// </summary>
    public class SystemInfoRequest
    {
        public RequestDetails RequestDetails { get; set; }

        public EEnumerationType EnumerationType { get; set; }

        public string Language { get; set; }
    }

    /// <summary>
    /// Kind of enumeration asked for.
    /// </summary>
    public enum EEnumerationType
    {
        None,
        Full
    }

    /// <summary>
    /// Arguments of the enumeration command.
    /// </summary>
    public class EnumerationRequestArgs : IArguments
    {
        public EnumerationRequestArgs(SystemInfoRequest request)
        {
            RequestDetails = request.RequestDetails;
            EnumerationType = request.EnumerationType;
            Language = request.Language;
        }

        public RequestDetails RequestDetails { get; set; }

        public EEnumerationType EnumerationType { get; set; }

        public string Language { get; set; }
    }

    /// <summary>
    /// The UI's request to test the selected devices.
    /// </summary>
    public class RunTestRequest
    {
        public RequestDetails RequestDetails { get; set; }

        public string Language { get; set; }

        public List<SelectedDeviceInfo> SelectedDevices { get; set; }
    }

    /// <summary>
    /// A device selected for testing, by script file or device id.
    /// </summary>
    public class SelectedDeviceInfo
    {
        public string ScriptFileName { get; set; }

        public string DeviceId { get; set; }
    }

    /// <summary>
    /// Arguments of the run-test command.
    /// </summary>
    public class RunTestArgs : IArguments
    {
        public RunTestArgs(RunTestRequest request)
        {
            RequestDetails = request.RequestDetails;
            SelectedDevices = request.SelectedDevices;
            Language = request.Language;
        }

        public RequestDetails RequestDetails { get; set; }

        public List<SelectedDeviceInfo> SelectedDevices { get; set; }

        public string Language { get; set; }
    }

    /// <summary>
    /// Arguments of the cancel-job command.
    /// </summary>
    public class CancelJobArgs : IArguments
    {
        public RequestDetails Request { get; set; }
    }

    /// <summary>
    /// The UI's request to end its session.
    /// </summary>
    public class TerminateSessionRequest
    {
        public RequestDetails Request { get; set; }
    }

    /// <summary>
    /// Arguments of the terminate command.
    /// </summary>
    public class TerminateSessionArgs : IArguments
    {
        public TerminateSessionArgs(TerminateSessionRequest request)
        {
            Request = request.Request;
        }

        public RequestDetails Request { get; set; }
    }

    /// <summary>
    /// A request for the application crash history since a date.
    /// </summary>
    public class GetAppCrashRequest : IArguments
    {
        public RequestDetails RequestDetails { get; set; }

        public string SearchFromDateTime { get; set; }
    }

    /// <summary>
    /// A request for a blue-screen scan.
    /// </summary>
    public class BsodRequest : IArguments
    {
        public RequestDetails RequestDetails { get; set; }
    }

    /// <summary>
    /// The service's agent types.
    /// </summary>
    public enum EServiceType
    {
    }
}
