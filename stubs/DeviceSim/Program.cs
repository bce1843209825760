// Device stand-in for the RS-485 I/O modules (DCON and Modbus RTU) that the
// program talks to on COM0 (the controller backplane), COM1, COM2, ...
//
// Usage, from the run folder (where the program will open COMn):
//   mono DeviceSim.exe [-v] <datafile>
// Creates COMn -> pty links with socat for every port in the data file, prints
// "ready", and serves requests until SIGTERM/SIGINT or until its stdin closes;
// then it kills socat and removes the links. -v logs requests and replies to stderr.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Mono.Unix;
using Mono.Unix.Native;

namespace DeviceSim
{
    internal static class Program
    {
        private static readonly ManualResetEvent Done = new ManualResetEvent(false);

        private static int Main(string[] args)
        {
            // Pulse inputs and the host watchdog count from here.
            SimClock.Start();
            string path = null;
            foreach (string a in args)
            {
                if (a == "-v" || a == "--verbose") PortServer.Verbose = true;
                else path = a;
            }
            if (path == null)
            {
                Console.Error.WriteLine("usage: mono DeviceSim.exe [-v] <datafile>");
                return 2;
            }

            DataFile data;
            try
            {
                data = DataFile.Load(path);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("DeviceSim: {0}: {1}", path, e.Message);
                return 2;
            }

            // Catch the signals before anything is started, so no child is left behind.
            var signals = new[] { new UnixSignal(Signum.SIGTERM), new UnixSignal(Signum.SIGINT) };

            var servers = data.Modules.GroupBy(m => m.Port).OrderBy(g => g.Key)
                .Select(g => new PortServer(g.Key, g)).ToList();
            var started = new List<PortServer>();
            try
            {
                foreach (var s in servers)
                {
                    started.Add(s);
                    s.Start();
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("DeviceSim: " + e.Message);
                StopAll(started);
                return 1;
            }

            Console.WriteLine("ready");
            Console.Out.Flush();

            new Thread(() => { UnixSignal.WaitAny(signals); Done.Set(); }) { IsBackground = true }.Start();
            new Thread(WatchStdin) { IsBackground = true }.Start();

            Done.WaitOne();
            StopAll(started);
            return 0;
        }

        /// <summary>Ends the program when standard input reaches end of file.</summary>
        private static void WatchStdin()
        {
            try
            {
                var stdin = Console.OpenStandardInput();
                var buf = new byte[256];
                while (stdin.Read(buf, 0, buf.Length) > 0) { }
            }
            catch (IOException) { }
            Done.Set();
        }

        private static void StopAll(List<PortServer> servers)
        {
            foreach (var s in servers)
            {
                try { s.Stop(); }
                catch (Exception e) { Console.Error.WriteLine("DeviceSim: COM{0}: {1}", s.Port, e.Message); }
            }
        }
    }
}
