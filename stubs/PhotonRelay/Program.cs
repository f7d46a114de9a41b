// Stand-in for the Photon server process: runs the loopback relay (RelayServer) until stopped.
// Address: the first argument (port, or host:port), else VELDANIA_PHOTON (host:port), else
// 127.0.0.1:5055 -- the same setting the Photon client stand-in connects to.
using System;
using System.Threading;
using PhotonStandIn;

namespace PhotonRelay
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string host;
            int port;
            Wire.RelayAddress(out host, out port);
            if (args.Length > 0)
            {
                string arg = args[0];
                int colon = arg.LastIndexOf(':');
                if (colon > 0) host = arg.Substring(0, colon);
                if (!int.TryParse(colon >= 0 ? arg.Substring(colon + 1) : arg, out port))
                {
                    Console.Error.WriteLine("usage: PhotonRelay [port | host:port]");
                    return 2;
                }
            }
            RelayServer relay = new RelayServer();
            relay.Log = Console.WriteLine;
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => relay.Stop();
            try
            {
                relay.Start(host, port);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("PhotonRelay: cannot listen on " + host + ":" + port + ": " + e.Message);
                return 1;
            }
            stop.WaitOne();
            relay.Stop();
            return 0;
        }
    }
}
