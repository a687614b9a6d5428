using BRARETIA.FiasProtocol;
using Mongoose.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO.Ports;
using System.Timers;

namespace BRARETIA.Dorveren
{
    public class ServerManagerProcessor : ServerManagerProcessorBase
    {
        [Required]
        [DefaultValue("Guest VIP Status")]
        public string GuestVipStatus { get; set; }
        
        /// <summary>
        /// Initializes a new instance of the ServerManagerProcessor class
        /// </summary>
        public ServerManagerProcessor()
        {
            base.GuestVipStatus = this.GuestVipStatus;
        }

        /// <summary>
        /// Manage the state of the FIAS server according to the options that have been specified
        /// </summary>
        protected override IEnumerable<Prompt> Execute_Subclass()
        {
            // Copied again here because the constructor runs before property values are assigned.
            base.GuestVipStatus = this.GuestVipStatus;

            if (!base.IsConnected)
            {
                // When the connection fails, the run returns only the cannot-connect prompt and
                // skips all server setup.
                return new List<Prompt> { base.CreateCannotConnectPrompt() };
            }

            if (!base.DataAdapter.Server.IsRunning)
            {
                base.DataAdapter.StartServer();
            }

            base.EnsureServerParameters();
            base.CheckCancellationToken();

            // The extension is enabled only after the server is running and its parameters are
            // set.
            Fias.IsDorverenExtension = true;
            
            base.BookingMessageProcessed();
            return new List<Prompt>();
        }
    }
}
