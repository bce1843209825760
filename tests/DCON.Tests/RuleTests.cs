/*
 * Checks, without the main window, the helpers that searches and screens rest on: Modbus CRC and
 * LRC, firmware text as a number, the offline command list kept per title, command text per
 * protocol, and the port list read from the working folder. The tests use static helpers and a
 * bare CIO. They belong to the "Line" collection, so they run one at a time with the folder that
 * fixture creates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LANNOTRA;
using Xunit;

namespace DCON.Tests
{
    /// <summary>
    /// Rules that the jobs rest on.
    /// </summary>
    [Collection("Line")]
    public class RuleTests
    {
        [Fact]
        public void ModbusChecksums()
        {
            // The length 6 limits the CRC to the first six bytes, leaving out the trailing 0xFF.
            Assert.Equal(new byte[] { 0xC5, 0xCD }, Modbus.CalculateCrc(new byte[] { 1, 3, 0, 0, 0, 10, 0xFF }, 6));
            // Worked example: 1 + 3 + 0 + 0 + 0 + 10 = 14 = 0x0E, and 0x100 - 0x0E = 0xF2.
            Assert.Equal(0xF2, Modbus.CalculateLrc(new byte[] { 1, 3, 0, 0, 0, 10 }));
        }

        [Fact]
        public void FirmwareTextAsNumber()
        {
            // The hex digits are read as one number with the dot skipped, so "B1.09" gives 0xB109;
            // null gives 0.
            Assert.Equal(new[] { 0xB109, 0xA107, 0x0150, 0 },
                new[] { Utility.ToFirmware("B1.09"), Utility.ToFirmware("A107"), Utility.ToFirmware("0150"), Utility.ToFirmware(null) });
        }

        [Fact]
        public void OfflineCommandsAreReplacedByTitle()
        {
            CIO io = new CIO();
            int index = -1;
            // List 5 is cleared first, so the indexes below start from an empty list.
            OffLineIO.AutoConfigCmd[5].Clear();
            OffLineIO.AutoConfigTitle[5].Clear();
            // An index of -1 adds a new entry; the returned text ends with the address as "02"
            // followed by the data.
            Assert.Equal("%0201400600", OffLineIO.SetCmd(io, 2, 5, ref index, "25", "MODULE_CONFIG", "01400600"));
            int other = -1;
            OffLineIO.SetCmd(io, 2, 5, ref other, "7E", "WDT", "31");
            index = -1;
            // A second MODULE_CONFIG with the index reset to -1 replaces the entry of that title
            // instead of adding one.
            OffLineIO.SetCmd(io, 2, 5, ref index, "25", "MODULE_CONFIG", "01400640");
            int found = -1;
            Assert.Equal("01400640", OffLineIO.GetCmd(5, "MODULE_CONFIG", ref found).Substring(2, 8));
            // MODULE_CONFIG stays at index 0, WDT is at 1, and the list holds two entries, not
            // three.
            Assert.Equal(new[] { 0, 1, 2 }, new[] { found, other, OffLineIO.AutoConfigCmd[5].Count });
            // An unknown title sets found to -1.
            OffLineIO.GetCmd(5, "NONE", ref found);
            Assert.Equal(-1, found);
        }

        [Fact]
        public void CatalogueCommandTextPerProtocol()
        {
            CIO io = new CIO();
            io.module.ID = "7060";
            io.netAddress = 3;
            List<string> texts = new List<string>();
            foreach (short protocol in new[] { COMM_PROTOCOL.Traditional_DCON, COMM_PROTOCOL.Modbus_RTU, COMM_PROTOCOL.Modbus_ASCII })
            {
                io.useProtocol = protocol;
                CmdDebug cmd = new CmdDebug("Read Module Name");
                CmdParser.GetCmdByName(io, ref cmd);
                texts.Add(cmd.cmd);
            }
            // The same command name gives "$03M" under DCON, spaced hex bytes under Modbus RTU,
            // and a ":"-led text under Modbus ASCII, each with address 03.
            Assert.Equal(new[] { "$03M", "03 46 00", ":034600" }, texts);
            io.module.ID = "9999";
            // No support list exists for ID 9999, so loading reports false.
            Assert.False(CmdParser.LoadSupportCmdName(io, new List<string>()));
        }

        [Fact]
        public void PortListIsTheCOMnEntriesOfTheWorkingFolder()
        {
            string dir = Path.Combine(Line.RunDir, "ports");
            Directory.CreateDirectory(dir);
            // Only exact COMn names should count; COM1.dev and COMX are there to be left out.
            foreach (string f in new[] { "COM10", "COM2", "COM1", "COM1.dev", "COMX" })
                File.WriteAllText(Path.Combine(dir, f), "");
            string was = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;
            try
            {
                // The ports come in numeric order: text order would have put COM10 before COM2.
                Assert.Equal(new[] { "COM1", "COM2", "COM10" }, IOAPI.GetPortList());
            }
            finally
            {
                // The folder set by the Line fixture is restored, because later tests open their
                // ports there.
                Environment.CurrentDirectory = was;
            }
        }
    }
}
