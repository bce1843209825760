// Part of the device stand-in for the RS-485 I/O modules: P/Invoke wrappers around Linux libc
// (open/read/write, termios, poll) used to drive the socat pseudo-terminals.
using System;
using System.Runtime.InteropServices;

namespace DeviceSim
{
    internal static class Native
    {
        public const int O_RDWR = 0x2;
        public const int O_NOCTTY = 0x100;
        public const int O_NONBLOCK = 0x800;
        public const short POLLIN = 0x1;
        public const int TCSANOW = 0;

        // Linux x86_64 struct termios is 60 bytes: c_iflag@0, c_oflag@4, c_cflag@8,
        // c_lflag@12, c_line@16, c_cc[32]@17, c_ispeed@52, c_ospeed@56.
        // A plain byte buffer is used so nothing depends on struct marshalling.
        public const int TermiosSize = 64;
        public const int CflagOffset = 8;

        // c_cflag bits (octal values from <bits/termios-c_cflag.h>).
        public const uint CBAUD = 0x100F;        // 0010017
        public const uint CSTOPB = 0x40;         // 0000100
        public const uint PARENB = 0x100;        // 0000400
        public const uint PARODD = 0x200;        // 0001000
        public const uint CMSPAR = 0x40000000;   // 010000000000

        [StructLayout(LayoutKind.Sequential)]
        public struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)]
        public static extern int open(string path, int flags);

        [DllImport("libc", SetLastError = true)]
        public static extern int close(int fd);

        [DllImport("libc", SetLastError = true)]
        public static extern IntPtr read(int fd, byte[] buf, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        public static extern IntPtr write(int fd, byte[] buf, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        public static extern int tcgetattr(int fd, byte[] termios);

        [DllImport("libc", SetLastError = true)]
        public static extern int tcsetattr(int fd, int action, byte[] termios);

        [DllImport("libc")]
        public static extern void cfmakeraw(byte[] termios);

        [DllImport("libc", SetLastError = true)]
        public static extern int poll([In, Out] PollFd[] fds, UIntPtr nfds, int timeoutMs);

        public static int Read(int fd, byte[] buf)
        {
            return (int)read(fd, buf, (IntPtr)buf.Length);
        }

        /// <summary>Writes the whole buffer in one write call (one reply = one write).</summary>
        public static void Write(int fd, byte[] data)
        {
            write(fd, data, (IntPtr)data.Length);
        }

        /// <summary>Waits up to timeoutMs for input on fd; true when there is some.</summary>
        public static bool WaitReadable(int fd, int timeoutMs)
        {
            var fds = new[] { new PollFd { fd = fd, events = POLLIN } };
            return poll(fds, (UIntPtr)1, timeoutMs) > 0;
        }

        /// <summary>Puts a terminal into raw mode (cfmakeraw).</summary>
        public static void MakeRaw(int fd)
        {
            var t = new byte[TermiosSize];
            if (tcgetattr(fd, t) != 0)
                return;
            cfmakeraw(t);
            tcsetattr(fd, TCSANOW, t);
        }

        /// <summary>Returns c_cflag of the terminal, or null when tcgetattr fails.</summary>
        public static uint? GetCflag(int fd)
        {
            var t = new byte[TermiosSize];
            if (tcgetattr(fd, t) != 0)
                return null;
            return BitConverter.ToUInt32(t, CflagOffset);
        }
    }
}
