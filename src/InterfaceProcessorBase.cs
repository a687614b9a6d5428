/*
 * Gives a PMS link processor its TCP plumbing, driven by settings read from Dorveren.ini when the
 * object is built. The Get methods fill in the endpoint, the retry interval and the record file
 * that connecting, reading and sending rely on, so they must run first. Each read splits the
 * received data into framed records. Swap and link-end records go to the static Fias flags, and
 * all other records are appended to that file. Closing rewrites the settings with a fresh
 * LastConnection.
 */
using BRARETIA.FiasProtocol;
using Mongoose.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace BRARETIA.Dorveren
{
    public abstract class InterfaceProcessorBase : Processor
    {
        /// <summary>
        /// Each line is split at its first '=' only, so values may contain '='. A line without '=',
        /// or a repeated key, makes construction throw.
        /// </summary>
        private readonly Dictionary<string, string> settings =
            File.ReadAllLines("Dorveren.ini").Select(line => line.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
        private FileInfo grmsFile;
        private IPEndPoint serverEndPoint;
        private Socket socket;

        public int PortNumber { get; set; }

        protected int PmsConnectionRetryInterval { get; private set; }

        protected void GetGrmsFileInfo() => grmsFile = new FileInfo(settings["GrmsFile"]);

        protected void GetServerEndPoint() => serverEndPoint = new IPEndPoint(IPAddress.Parse(settings["PmsAddress"]), PortNumber);

        protected void GetConnectionInfo() => PmsConnectionRetryInterval = int.Parse(settings["PmsConnectionRetryInterval"]);

        protected bool CreateConnection()
        {
            socket?.Close();
            socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            // Blocks until the connect attempt finishes and reports failure as false instead of
            // throwing.
            return socket.ConnectAsync(serverEndPoint).ContinueWith(t => t.IsCompletedSuccessfully).Result;
        }

        protected void SendRequestedData(string record) => socket.Send(Encoding.ASCII.GetBytes(record));

        protected void SendHeartbeat() => SendRequestedData(Fias.LaString(DateTime.Now));

        protected void ReadData()
        {
            // The retry interval is in seconds but Poll takes microseconds, so a setting of 1
            // waits up to 1,000,000 µs. When no data arrives, the method returns without changing
            // any state.
            if (!socket.Poll(PmsConnectionRetryInterval * 1000000, SelectMode.SelectRead))
            {
                return;
            }
            var buffer = new byte[4096];
            int count = socket.Receive(buffer, 0, buffer.Length, SocketFlags.None, out _);
            Fias.ConnectionAlive = count > 0;
            foreach (var record in Encoding.ASCII.GetString(buffer, 0, count).Split(new[] { '\x02', '\x03' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (record.StartsWith("DS") || record.StartsWith("DE"))
                {
                    Fias.DatabaseSwapFlag = record[1] == 'S';
                }
                else if (record.StartsWith("LE"))
                {
                    Fias.ConnectionAlive = false;
                }
                else
                {
                    File.AppendAllText(grmsFile.FullName, record + Environment.NewLine);
                }
            }
        }

        protected void UpdateLastConnectionInfo()
        {
            socket?.Close();
            Fias.ConnectionAlive = false;
            settings["LastConnection"] = DateTime.Now.ToString("s");
            File.WriteAllLines("Dorveren.ini", settings.Select(p => p.Key + "=" + p.Value));
        }
    }
}
