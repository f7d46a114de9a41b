// Stand-in for the game's REST server (the program: RestServer [port] [data file])
using System;
using System.IO;
using System.Threading;

namespace RestServer
{
    public static class Program
    {
        // Port: the argument, else the port of VELDANIA_API_URL (the game's base URL), else 5080.
        // Data file: the argument, else VELDANIA_REST_DATA, else veldania-rest.json here.
        public static void Main(string[] args)
        {
            int port = 5080;
            string url = Environment.GetEnvironmentVariable("VELDANIA_API_URL");
            if (args.Length > 0)
            {
                port = int.Parse(args[0]);
            }
            else if (!string.IsNullOrEmpty(url))
            {
                port = new Uri(url).Port;
            }
            string dataPath = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("VELDANIA_REST_DATA");
            if (string.IsNullOrEmpty(dataPath))
            {
                dataPath = "veldania-rest.json";
            }
            dataPath = Path.GetFullPath(dataPath);

            TopPlayerServer server = new TopPlayerServer(dataPath);
            server.Start(port);
            Console.WriteLine("REST server on http://127.0.0.1:{0}/, players in {1}; Ctrl+C stops it", port, dataPath);

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.WaitOne();
            server.Stop();
        }
    }
}
