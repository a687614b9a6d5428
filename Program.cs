// The host's part: the server manager once, then the PMS link until Ctrl+C.
using BRARETIA.Dorveren;
using BRARETIA.FiasProtocol;
using System;
using System.Threading;

var cancellation = new CancellationTokenSource();
Console.CancelKeyPress += (sender, e) => { e.Cancel = true; cancellation.Cancel(); };
foreach (var prompt in new ServerManagerProcessor { GuestVipStatus = "Guest VIP Status", DataAdapter = new DataAdapter() }.Execute())
{
    Console.WriteLine(prompt.Text);
}
new InterfaceProcessor { PortNumber = 5055, CancellationToken = cancellation.Token }.Execute();
