// Replacement for the company's SQL Server (not the real one): command line.
//   SqlServerStandIn PORT [DATA_FOLDER] [--load FILE.sql]...
// DATA_FOLDER defaults to ./data. The app's "cloud name" is then 127.0.0.1,PORT.
using System;
using System.Collections.Generic;
using System.Threading;

namespace SqlServerStandIn
{
    /// <summary>
    /// Parses the port, optional data folder and --load scripts, loads each script, starts the
    /// TdsServer, then blocks until Ctrl+C or process exit and stops it.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = -1;
            string data = null;
            var loads = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--load" && i + 1 < args.Length) loads.Add(args[++i]);
                else if (port < 0 && int.TryParse(args[i], out int p)) port = p;
                else if (data == null && !args[i].StartsWith("--")) data = args[i];
                else { Usage(); return 2; }
            }
            if (port < 0) { Usage(); return 2; }
            data ??= "data";

            var server = new TdsServer(data) { Log = Console.Error.WriteLine };
            foreach (var f in loads)
            {
                server.Load(f);
                Console.WriteLine("loaded " + f);
            }
            int actual = server.Start(port);
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + actual + " (data: " + server.DataFolder + ")");

            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
            done.Wait();
            server.Stop();
            return 0;
        }

        static void Usage() =>
            Console.Error.WriteLine("usage: SqlServerStandIn PORT [DATA_FOLDER] [--load FILE.sql]   (PORT 0: any free port)");
    }
}
