// Plain stand-ins for the host program's library (Mongoose.Common) and for the FIAS server, which
// keeps only the state that the server manager sets.
using System.Collections.Generic;
using System.Threading;

namespace Mongoose.Common
{
    public record Prompt(string Text);

    public abstract class Processor
    {
        public CancellationToken CancellationToken { get; set; }

        protected bool IsCancellationRequested => CancellationToken.IsCancellationRequested;

        protected void CheckCancellationToken() => CancellationToken.ThrowIfCancellationRequested();

        public IEnumerable<Prompt> Execute() => Execute_Subclass();

        protected abstract IEnumerable<Prompt> Execute_Subclass();
    }
}

namespace BRARETIA.FiasProtocol
{
    public class DataAdapter
    {
        public FiasServer Server { get; } = new FiasServer();

        public void StartServer() => Server.IsRunning = true;
    }

    public class FiasServer
    {
        public bool IsRunning { get; set; }

        public Dictionary<string, string> Parameters { get; } = new Dictionary<string, string>();
    }
}
