/*
 * Base for a processor that configures the FIAS server through its DataAdapter. A null adapter
 * counts as not connected, and the two parameter setters would throw if called while it is null.
 */
using BRARETIA.FiasProtocol;
using Mongoose.Common;
using System;

namespace BRARETIA.Dorveren
{
    public abstract class ServerManagerProcessorBase : Processor
    {
        public string GuestVipStatus { get; set; }

        public DataAdapter DataAdapter { get; set; }

        protected bool IsConnected => DataAdapter != null;

        protected Prompt CreateCannotConnectPrompt() => new Prompt("Cannot connect to the FIAS server.");

        protected void EnsureServerParameters() => DataAdapter.Server.Parameters["GuestVipStatus"] = GuestVipStatus;

        protected void BookingMessageProcessed() =>
            DataAdapter.Server.Parameters["BookingMessageProcessed"] = DateTime.Now.ToString("s");
    }
}
