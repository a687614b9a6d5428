/*
 * Drives both processors end to end. A loopback listener on a free port plays the PMS peer for the
 * link, and a DataAdapter receives the server manager's settings.
 */
using BRARETIA.Dorveren;
using BRARETIA.FiasProtocol;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// One class, as its tests share Dorveren.ini and the static Fias state.
public class ProcessorTests
{
    [Fact]
    public async Task LinkSendsHeartbeatFilesGuestRecordsAndEndsWithLinkEnd()
    {
        var pms = new TcpListener(IPAddress.Loopback, 0);
        pms.Start();
        File.Delete("grms.txt");
        File.WriteAllText("Dorveren.ini", "PmsAddress=127.0.0.1\nPmsConnectionRetryInterval=1\nGrmsFile=grms.txt\n");
        var cancellation = new CancellationTokenSource();
        int port = ((IPEndPoint)pms.LocalEndpoint).Port;
        var link = Task.Run(() => new InterfaceProcessor { PortNumber = port, CancellationToken = cancellation.Token }.Execute());
        using var peer = pms.AcceptTcpClient().GetStream();
        peer.Write("\x02GI|RN101|\x03"u8);
        // Waits up to ten seconds for the guest record to reach the file before cancelling, so the
        // link has read it first.
        SpinWait.SpinUntil(() => File.Exists("grms.txt"), 10000);
        cancellation.Cancel();
        await link;

        // ReadToEnd returns once the link closes its socket. The pattern asserts that a heartbeat
        // record comes before a link-end record.
        Assert.Matches("\x02LA\\|.*\x02LE\\|", new StreamReader(peer).ReadToEnd());
        Assert.Equal("GI|RN101|", File.ReadAllLines("grms.txt")[^1]);
        Assert.Contains("LastConnection=", File.ReadAllText("Dorveren.ini"));
    }

    [Fact]
    public void ServerManagerSetsUpTheServerOnlyWithADataAdapter()
    {
        // Without a DataAdapter, exactly one prompt comes back.
        Assert.Single(new ServerManagerProcessor().Execute());

        var adapter = new DataAdapter();
        Assert.Empty(new ServerManagerProcessor { GuestVipStatus = "VIP", DataAdapter = adapter }.Execute());
        Assert.True(adapter.Server.IsRunning);
        Assert.True(Fias.IsDorverenExtension);
        Assert.Equal("VIP", adapter.Server.Parameters["GuestVipStatus"]);
    }
}
