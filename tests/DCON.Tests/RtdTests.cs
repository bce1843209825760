/*
 * Opens the RTD screen of one found module through the main window and runs on it the steps a test
 * builds, taken in order from the returned array. An empty delegate leaves a step without action
 * between a write and the read that checks it. Steps work through the screen's controls and check
 * the module directly with protocol calls on the screen's CIO, all sharing one CmdDebug. What they
 * record goes into seen, which is compared only after the screen's work has finished. Log files
 * are named after the module and today's date.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DCON_Utility;
using LANNOTRA;
using Xunit;

namespace DCON.Tests
{
    /// <summary>
    /// The RTD screen (UI_RTD.dll) on the stand-in's 7015 (COM1 address 3, 38400), 7013PD
    /// (address 10) and 7013 (address 21, Modbus RTU). Settings a test changes in a module are set
    /// back at its end.
    /// </summary>
    [Collection("Line")]
    public class RtdTests : IDisposable
    {
        private frmMain main;
        private readonly List<string> seen = new List<string>();
        /// <summary>
        /// One CmdDebug reused by every protocol read of a test; each call takes it by ref.
        /// </summary>
        private CmdDebug cmd = new CmdDebug("");

        public void Dispose()
        {
            if (main != null)
                main.Dispose();
        }

        /// <summary>
        /// The search is limited to one address on COM1 with one baud code, and N82, E81 and O81
        /// are switched off, so row 0 is that module. The screen is then picked by its full type
        /// name LANNOTRA.UI_RTD. extra adds one more option such as Debug=1.
        /// </summary>
        private void Open(int address, string baud, string extra, Func<Form, Action[]> steps)
        {
            main = Ui.OpenModule(new[] { "Port=1", "StartAddress=" + address, "EndAddress=" + address, "Timeout=50", "BaudRate=" + baud, "N82=0", "E81=0", "O81=0", extra },
                0, f => f.GetType().FullName == "LANNOTRA.UI_RTD", steps);
        }

        private static void Tab(Form f, string text)
        {
            Ui.Tab(Ui.Get<TabControl>(f, "tabAIRTD"), text);
        }

        /// <summary>
        /// The value labels are the lbAI array inside the "ai" control, one per channel.
        /// </summary>
        private static Label[] Values(Form f)
        {
            return Ui.Get<Label[]>(Ui.Get<Control>(f, "ai"), "lbAI");
        }

        [Fact]
        public void FoundRtdModuleShowsTemperaturesAndTakesAChannelType()
        {
            Open(3, "8", "", f =>
            {
                CIO io = Ui.Get<CIO>(f, "gIO");
                ComboBox[] range = Ui.Get<ComboBox[]>(Ui.Get<Control>(f, "ai"), "cboChType");
                // The combo item is found by its text. For 0x22 that is "[22] " followed by
                // Var.gsRangeCode[0x22]; X2 gives two uppercase hex digits, so 0x0B would give
                // "[0B]".
                Action<byte> select = tt => range[1].SelectedIndex = range[1].Items.IndexOf("[" + tt.ToString("X2") + "] " + Var.gsRangeCode[tt]);
                return new Action[] {
                    delegate
                    {
                        // Records the title with name and firmware, then channels 0 and 3.
                        seen.Add(f.Text + " " + Values(f)[0].Text + " " + Values(f)[3].Text);
                        Tab(f, "AI");
                        select(0x22);
                    },
                    delegate
                    {
                        byte code = 0;
                        // The type code is read from the module, not from the combo box, so "22"
                        // shows that the selection was written.
                        Protocol.GetChTypeCode(io, ref cmd, 1, ref code);
                        seen.Add(code.ToString("X2") + " " + Values(f)[1].Text);
                        // Type 0x20 is selected again to set the channel back.
                        select(0x20);
                    },
                    delegate { } };
            });
            // Channel 1 reads -12.25 C, under the 0 ~ 200 C range.
            Assert.Equal(new[] { "7015 Firmware[A107] +025.500 9999.90 [ExceedRange]", "22 -9999.90 [UnderRange]" }, seen);
        }

        [Fact]
        public void TemperatureOffsetIsSetAndMovesTheTemperature()
        {
            Open(3, "8", "", f =>
            {
                Control temper = Ui.Get<Control>(f, "temper");
                return new Action[] {
                    delegate
                    {
                        Tab(f, "AI");
                        // The button at index 0 raises the offset of channel 0 by one step.
                        Ui.Get<Button[]>(temper, "btnUp")[0].PerformClick();
                    },
                    delegate { },
                    delegate
                    {
                        // Worked example: offset +01.00 moves 25.500 to 26.500; the Down click
                        // then brings both back to +00.00 and 25.500.
                        seen.Add(Ui.Get<TextBox[]>(temper, "txtOffset")[0].Text + " " + Values(f)[0].Text);
                        Ui.Get<Button[]>(temper, "btnDown")[0].PerformClick();
                    },
                    delegate { },
                    delegate { seen.Add(Ui.Get<TextBox[]>(temper, "txtOffset")[0].Text + " " + Values(f)[0].Text); } };
            });
            Assert.Equal(new[] { "+01.00 +026.500", "+00.00 +025.500" }, seen);
        }

        [Fact]
        public void SampleRateOfA7013IsSetAndReadBack()
        {
            Open(10, "6", "", f =>
            {
                CIO io = Ui.Get<CIO>(f, "gIO");
                ComboBox sample = Ui.Get<ComboBox>(f, "cboSample");
                Action read = delegate
                {
                    // Starts at 9, a value neither setting reads back, so a read that leaves rate
                    // untouched shows up as 9.
                    byte rate = 9;
                    AIProtocol.GetSampleConfig_AI(io, ref cmd, ref rate);
                    seen.Add(sample.Text + " " + rate);
                };
                return new Action[] {
                    delegate
                    {
                        // Index 1 shows "1Hz" and reads back as 1; index 0 shows "10Hz" and reads
                        // back as 0.
                        sample.SelectedIndex = 1;
                        Ui.Get<Button>(f, "btnSetting").PerformClick();
                    },
                    delegate
                    {
                        read();
                        sample.SelectedIndex = 0;
                        // Index 0 is written again, and the last step confirms it.
                        Ui.Get<Button>(f, "btnSetting").PerformClick();
                    },
                    read };
            });
            Assert.Equal(new[] { "1Hz 1", "10Hz 0" }, seen);
        }

        [Fact]
        public void AlarmOutputCounterAndLedOfA7013PD()
        {
            Open(10, "6", "", f =>
            {
                CIO io = Ui.Get<CIO>(f, "gIO");
                Control alarm = Ui.Get<Control>(f, "aiAlarm");
                Control led = Ui.Get<Control>(f, "led");
                ComboBox mode = Ui.Get<ComboBox[]>(alarm, "cboMode")[0];
                Button set = Ui.Get<Button[]>(alarm, "btnSet")[0];
                Button output = Ui.Get<Button[]>(Ui.Get<Control>(f, "doAlarm"), "btnCh")[0];
                return new Action[] {
                    delegate
                    {
                        Tab(f, "AI");
                        // 85.25 C against a high limit of 80 C.
                        mode.SelectedIndex = 1;
                        // Mode index 1 turns on the high alarm of channel 0.
                        set.PerformClick();
                        // Choosing rdoHost is read back from the module as LED mode 1.
                        Ui.Get<RadioButton>(led, "rdoHost").Checked = true;
                    },
                    delegate { },
                    delegate
                    {
                        // Starts at -1 so a read that leaves it untouched is visible.
                        short ledMode = -1;
                        AIProtocol.GetLEDConfig(io, ref cmd, ref ledMode);
                        Label[] counts = Ui.Get<Label[]>(Ui.Get<Control>(f, "diCnt"), "lbDICnt");
                        // Records whether the high-alarm label and the first output button turned
                        // red, whether the counter of channel 0 is above 0, and the LED mode.
                        seen.Add((Ui.Get<Label[]>(alarm, "lbHighCh")[0].BackColor == System.Drawing.Color.Red) + " "
                            + (output.BackColor == System.Drawing.Color.Red) + " " + (Convert.ToInt32(counts[0].Text) > 0) + " " + ledMode);
                        // Alarm and LED are set back; after one more step the output button is no
                        // longer red.
                        mode.SelectedIndex = 0;
                        set.PerformClick();
                        Ui.Get<RadioButton>(led, "rdoModule").Checked = true;
                    },
                    delegate { },
                    delegate { seen.Add((output.BackColor == System.Drawing.Color.Red).ToString()); } };
            });
            Assert.Equal(new[] { "True True True 1", "False" }, seen);
        }

        [Fact]
        public void A7013UnderModbusShowsItsFormatAndAsksForATypeCodeItDoesNotList()
        {
            List<string> shown = new List<string>();
            Ui.OnMessageBox(shown);
            // Only Modbus RTU is probed, at address 21 with baud code 6, so row 0 is the 7013
            // answering under that protocol.
            main = Ui.OpenModule(new[] { "Port=1", "StartAddress=21", "EndAddress=21", "Timeout=50", "BaudRate=6", "DCON=0", "ModbusRTU=1", "N82=0", "E81=0", "O81=0" },
                0, f => f.GetType().FullName == "LANNOTRA.UI_RTD", f => new Action[] { delegate
                {
                    seen.Add(Ui.Get<ComboBox>(f, "cboDataFormat").Text);
                    Ui.OnMessageBox(shown);
                    // Clicking Setting with no type code selected brings up the second message.
                    Ui.Get<Button>(f, "btnSetting").PerformClick();
                } });
            Assert.Equal(new[] { "2's Complement HEX" }, seen);
            // Type code 2B (Cu100) is not in the 7013's list: nothing is selected and nothing written.
            Assert.Equal(new[] { "Error: 7013has not type 2Bh", "Error: Please select a type code" }, shown);
        }

        [Fact]
        public void ConfigurationAndEventLogOfTheRtdScreen()
        {
            // The screen names its log after the module and today's date; deleting the file first
            // means the later line count covers only this run.
            string log = Document.logPath + "7013PD_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
            if (File.Exists(log))
                File.Delete(log);
            CIO io = null;
            try
            {
                // Debug=1 is passed as the extra option.
                Open(10, "6", "Debug=1", f =>
                {
                    io = Ui.Get<CIO>(f, "gIO");
                    ListBox events = Ui.Get<ListBox>(f, "lstEvent");
                    return new Action[] {
                        delegate
                        {
                            Ui.Get<CheckBox>(f, "ckLogOption").Checked = true;
                            // Index 1 of the data format and of the input filter are written in
                            // one Setting click.
                            Ui.Get<ComboBox>(f, "cboDataFormat").SelectedIndex = 1;
                            Ui.Get<ComboBox>(f, "cboInputFilter").SelectedIndex = 1;
                            Ui.Get<Button>(f, "btnSetting").PerformClick();
                        },
                        delegate
                        {
                            byte tt = 0, cc = 0, ff = 0;
                            // Read straight from the module after the write.
                            Protocol.GetModuleConfig(io, ref cmd, ref tt, ref cc, ref ff);
                            seen.Add(tt.ToString("X2") + cc.ToString("X2") + ff.ToString("X2"));
                            Tab(f, "Event Log");
                            Ui.Get<CheckBox>(f, "ckLogOption").Checked = false;
                        },
                        delegate
                        {
                            Ui.Get<Button>(f, "btnSaveEvent").PerformClick();
                            // When the file is missing the count becomes -1 and can never match.
                            // An empty list is rejected as well, so matching zero with zero does
                            // not pass.
                            seen.Add(((File.Exists(log) ? File.ReadAllLines(log).Length : -1) == events.Items.Count && events.Items.Count > 0).ToString());
                            Ui.Get<Button>(f, "btnClear").PerformClick();
                            // After Clear the event list holds no items.
                            seen.Add(events.Items.Count.ToString());
                        } };
                });
            }
            finally
            {
                // The finally runs after the screen's steps, even when they fail. COM1 is opened
                // again at 9600, the rate of baud code 6 used by Open, before writing to the
                // module directly.
                IOAPI.uart_Open(1, 9600, 8, 0, 1);
                EventCenter.doConfigEvent += delegate { };
                // Writes 0x20, 0x06, 0x00 to address 10 through the io taken in the first step.
                // The assertion comes after this block, so the write happens before any mismatch
                // is reported.
                Protocol.SetModuleConfig(io, ref cmd, 10, 0x20, 0x06, 0x00);
            }
            // FF: bit 7 the 50 Hz filter, bits 0-1 the percent format.
            Assert.Equal(new[] { "200681", "True", "0" }, seen);
        }
    }
}
