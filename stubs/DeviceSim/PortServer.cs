// Part of the device stand-in for the RS-485 I/O modules: one serial line (COMn).
// A socat pair of ptys links COMn (the program's side) to COMn.dev (our side);
// a thread reads requests from COMn.dev and lets the modules on that line answer.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Mono.Unix;

namespace DeviceSim
{
    internal class PortServer
    {
        /// <summary>Silence that ends a Modbus RTU frame.</summary>
        private const int SilenceMs = 5;
        /// <summary>File where the platform stand-in (ChangeSlot) writes the selected slot.</summary>
        public const string SlotFile = "COM0.slot";

        public static bool Verbose;

        public readonly int Port;
        public readonly List<Module> Modules;
        private Process socat;
        private int devFd = -1;   // COMn.dev: our I/O
        private int progFd = -1;  // COMn: only to read the program's termios and keep the pty alive
        private Thread thread;
        private volatile bool stopping;

        public PortServer(int port, IEnumerable<Module> modules)
        {
            Port = port;
            Modules = modules.ToList();
        }

        private string Link { get { return "COM" + Port; } }
        private string DevLink { get { return Link + ".dev"; } }

        /// <summary>Starts socat, waits for both links, opens them and starts the serving thread.</summary>
        public void Start()
        {
            RemoveLinks(true);
            var psi = new ProcessStartInfo("socat",
                string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", Link, DevLink))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = Directory.GetCurrentDirectory(),
            };
            socat = Process.Start(psi);

            var until = DateTime.UtcNow.AddSeconds(10);
            while (!(File.Exists(Link) && File.Exists(DevLink)))
            {
                if (socat.HasExited)
                    throw new IOException("socat for " + Link + " exited with code " + socat.ExitCode);
                if (DateTime.UtcNow > until)
                    throw new IOException("socat did not create " + Link + " and " + DevLink + " in time");
                Thread.Sleep(20);
            }

            devFd = Native.open(DevLink, Native.O_RDWR | Native.O_NOCTTY);
            if (devFd < 0) throw new IOException("cannot open " + DevLink);
            Native.MakeRaw(devFd);
            progFd = Native.open(Link, Native.O_RDWR | Native.O_NOCTTY | Native.O_NONBLOCK);
            if (progFd < 0) throw new IOException("cannot open " + Link);

            thread = new Thread(Serve) { IsBackground = true, Name = Link };
            thread.Start();
        }

        /// <summary>Kills socat, closes our ends and removes the links.</summary>
        public void Stop()
        {
            stopping = true;
            try
            {
                if (socat != null && !socat.HasExited)
                {
                    socat.Kill();
                    socat.WaitForExit(2000);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("{0}: stopping socat: {1}", Link, e.Message);
            }
            if (devFd >= 0) { Native.close(devFd); devFd = -1; }
            if (progFd >= 0) { Native.close(progFd); progFd = -1; }
            RemoveLinks(false);
        }

        /// <summary>Removes the COMn and COMn.dev links (stale ones at start). Anything
        /// else of that name is an error at start and left alone at stop.</summary>
        private void RemoveLinks(bool atStart)
        {
            foreach (string path in new[] { Link, DevLink })
            {
                var info = new UnixSymbolicLinkInfo(path);
                if (!info.Exists) continue;
                if (info.IsSymbolicLink)
                    info.Delete();
                else if (atStart)
                    throw new IOException(path + " exists and is not a symbolic link");
            }
        }

        private void Serve()
        {
            var buf = new byte[512];
            var frame = new List<byte>();
            bool waitingForCr = false;
            while (!stopping)
            {
                // Once some bytes are in, a silence ends the frame (Modbus RTU), unless
                // they are the start of a DCON request, which ends with CR instead.
                if (frame.Count > 0 && !waitingForCr && !Native.WaitReadable(devFd, SilenceMs))
                {
                    waitingForCr = OnSilence(frame);
                    continue;
                }
                int n = Native.Read(devFd, buf);
                if (n <= 0)
                {
                    if (stopping || socat.HasExited) return;
                    Thread.Sleep(10);
                    continue;
                }
                for (int i = 0; i < n; i++) frame.Add(buf[i]);
                waitingForCr = false;
                TakeDconRequests(frame);
                if (frame.Count > 4096) frame.Clear();
            }
        }

        /// <summary>Handles every complete DCON request (text + CR) at the start of the buffer.</summary>
        private void TakeDconRequests(List<byte> frame)
        {
            while (true)
            {
                int cr = frame.IndexOf(0x0D);
                if (cr < 0 || !Dcon.LooksLikeRequest(frame, cr)) return;
                string request = Encoding.ASCII.GetString(frame.GetRange(0, cr).ToArray());
                frame.RemoveRange(0, cr + 1);
                try { HandleDcon(request); }
                catch (Exception e) { Console.Error.WriteLine("{0}: error on '{1}': {2}", Link, request, e); }
            }
        }

        /// <summary>Frame ended by silence: a Modbus RTU request when its CRC is right.
        /// Returns true when the bytes are kept as an unfinished DCON request.</summary>
        private bool OnSilence(List<byte> frame)
        {
            byte[] f = frame.ToArray();
            if (ModbusRtu.CrcOk(f))
            {
                frame.Clear();
                try { HandleRtu(f); }
                catch (Exception e) { Console.Error.WriteLine("{0}: error on RTU frame {1}: {2}", Link, Hex(f), e); }
                return false;
            }
            if (frame.Count < 256 && frame.IndexOf(0x0D) < 0 && Dcon.LooksLikeRequest(frame, frame.Count))
                return true;
            if (Verbose) Console.Error.WriteLine("{0} dropped {1}", Link, Hex(f));
            frame.Clear();
            return false;
        }

        private void HandleDcon(string request)
        {
            int addr = Dcon.AddressOf(request);
            LineSettings? line = CurrentLine();
            if (Verbose) Console.Error.WriteLine("{0} [{1}] <- {2}", Link, line.HasValue ? line.ToString() : "?", request);
            // ~** (host OK, broadcast, no reply) restarts the host watchdog of every module on the line.
            if (Dcon.IsHostOk(request))
            {
                foreach (var m in Modules) m.HostOk();
                return;
            }
            CheckWatchdogs();
            if (addr < 0) return;
            int slot = Port == 0 ? SelectedSlot() : -1;
            foreach (var m in Modules)
            {
                if (m.Proto != Protocol.Dcon || !Answers(m, addr, line, slot)) continue;
                string reply = Dcon.Handle(m, request);
                if (reply == null) continue;
                WaitDelay(m);
                if (Verbose) Console.Error.WriteLine("{0} -> {1}", Link, reply.TrimEnd('\r'));
                Native.Write(devFd, Dcon.Bytes(reply));
            }
        }

        private void HandleRtu(byte[] frame)
        {
            LineSettings? line = CurrentLine();
            if (Verbose) Console.Error.WriteLine("{0} [{1}] <- RTU {2}", Link, line.HasValue ? line.ToString() : "?", Hex(frame));
            CheckWatchdogs();
            int addr = frame[0];
            if (addr == 0) return; // broadcast: no reply
            byte[] pdu = new byte[frame.Length - 2];
            Array.Copy(frame, pdu, pdu.Length);
            int slot = Port == 0 ? SelectedSlot() : -1;
            foreach (var m in Modules)
            {
                if (m.Proto != Protocol.Rtu || !Answers(m, addr, line, slot)) continue;
                byte[] reply = ModbusRtu.Handle(m, pdu);
                if (reply == null) continue;
                reply = ModbusRtu.WithCrc(reply);
                WaitDelay(m);
                if (Verbose) Console.Error.WriteLine("{0} -> RTU {1}", Link, Hex(reply));
                Native.Write(devFd, reply);
            }
        }

        /// <summary>The host watchdog of each module is checked against the clock at each request.</summary>
        private void CheckWatchdogs()
        {
            foreach (var m in Modules) m.CheckWatchdog();
        }

        /// <summary>A module with a response delay waits that long before its reply.</summary>
        private static void WaitDelay(Module m)
        {
            int delay = m.Delay;
            if (delay > 0) Thread.Sleep(delay);
        }

        /// <summary>
        /// Whether module m answers a request to addr. Parallel-bus modules (code=) never do.
        /// On the backplane (port 0) the line settings do not matter; a slot module answers
        /// only while its slot is selected, at address 00 (or its own address); a port-0
        /// module without slot (the XV board) answers at its address.
        /// Elsewhere the address and the line's baud and framing must match the module.
        /// </summary>
        private bool Answers(Module m, int addr, LineSettings? line, int slot)
        {
            if (m.Code.HasValue) return false;
            if (Port == 0)
            {
                if (m.Slot.HasValue)
                    return m.Slot.Value == slot && (addr == 0 || addr == m.Address);
                return addr == m.Address;
            }
            return addr == m.Address && line.HasValue && line.Value.Matches(m.Config);
        }

        /// <summary>Line settings of the program's side, read at each request.</summary>
        private LineSettings? CurrentLine()
        {
            uint? cflag = Native.GetCflag(progFd);
            if (!cflag.HasValue) return null;
            return LineSettings.FromCflag(cflag.Value);
        }

        /// <summary>Slot last selected with ChangeSlot (file COM0.slot), -1 when none.</summary>
        private static int SelectedSlot()
        {
            try
            {
                int slot;
                if (File.Exists(SlotFile) && int.TryParse(File.ReadAllText(SlotFile).Trim(), out slot))
                    return slot;
            }
            catch (IOException) { }
            return -1;
        }

        private static string Hex(byte[] data)
        {
            return BitConverter.ToString(data).Replace('-', ' ');
        }
    }
}
