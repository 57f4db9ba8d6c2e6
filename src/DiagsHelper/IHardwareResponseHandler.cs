using Torritix.DordeTor.Client.DomainModel;
using System;

namespace Torritix.DordeTor.Client.DiagsHelper
{
    /// <summary>
    /// Passes diagnostic progress and failures from the service to listening clients. Progress goes
    /// out as an event raised through SendProgressMessage, while errors carry the failed command
    /// and its request details, so a listener can match a failure to what was asked.
    /// </summary>
    public interface IHardwareResponseHandler
    {
        /// <summary>
        /// OnProgressStatusMessageReceive will be used from DordeTorService every on message is recieved for 
        /// progress of diagnostic like run,abort,enumeration or version
        /// </summary>
        event EventHandler<MessageResponse> OnProgressStatusMessageReceive;

        /// <summary>
        /// Using this method progress message should be assigned on OnProgressStatusMessageReceive
        /// </summary>
        /// <param name="progressMessage"></param>
        void SendProgressMessage(MessageResponse progressMessage);

        /// <summary>
        /// Using this method error message will be passed to listening client to process
        /// </summary>
        /// <param name="request">Base Command before failure</param>
        /// <param name="errorInfo">Error Details</param>
        /// <param name="requestDetails">Request Details</param>
        void SendErrorMessageToInternalClient(BaseCommand request, ErrorDetails errorInfo, System.Collections.Generic.List<RequestDetails> requestDetails);

    }
}
