using BRARETIA.FiasProtocol;
using Mongoose.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Threading;

namespace BRARETIA.Dorveren
{
    /// <summary>
    /// Runs the link with the property management system: it reconnects until a link is up, then
    /// sends heartbeats and reads data until cancellation is requested.
    /// </summary>
    public class InterfaceProcessor : InterfaceProcessorBase
    {
        [Required]
        [DefaultValue(5055)]
        public int PortNumber { get; set; }

        public InterfaceProcessor()
        {
            base.PortNumber = this.PortNumber;
        }

        protected override IEnumerable<Prompt> Execute_Subclass()
        {
            // Initialize the base class properties
            base.PortNumber = this.PortNumber;
            
            base.GetGrmsFileInfo();
            base.GetServerEndPoint();
            base.GetConnectionInfo();

            while (!base.IsCancellationRequested)
            {
                while (!Fias.ConnectionAlive)
                {
                    // The retry interval is in seconds, so a value of 5 sleeps 5000 ms between
                    // attempts. Cancellation is checked before the sleep.
                    Fias.ConnectionAlive = base.CreateConnection();
                    if (base.IsCancellationRequested)
                    {
                        return TerminateLink();
                    }
                    Thread.Sleep(base.PmsConnectionRetryInterval * 1000);
                }
                
                // Do this loop while the connection is alive
                if (!Fias.DatabaseSwapFlag)
                {
                    base.SendHeartbeat();
                }

                base.ReadData();
            }
            return TerminateLink();
        }
        
        /// <summary>
        /// The link-end message goes out only if the connection is still alive. The last connection
        /// info is updated in either case.
        /// </summary>
        private IEnumerable<Prompt> TerminateLink()
        {
            // If ConnectionAlive is true, send LE message now, before setting ConnectionAlive=false.
            if (Fias.ConnectionAlive)
            {
                base.SendRequestedData(Fias.LeString(DateTime.Now));
            }
            base.UpdateLastConnectionInfo();
            return new List<Prompt>();
        }
    }
}
