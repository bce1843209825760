/*
 * Tests the analog input screen by opening it from the main window with option strings and reading
 * its controls. Open disposes any earlier main window and calls Ui.OpenModule, which waits for a
 * form whose type is LANNOTRA.frmAI_VC and runs the steps the test returns for that form. Steps
 * append observations to seen, often also querying the module directly through the protocol
 * classes with the shared cmd. Each test then asserts on seen. Empty steps give a change more
 * passes before the next check. The Collection attribute keeps these tests from running in
 * parallel with others in the same collection.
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
    /// The analog input screen (UI_AI_VC.dll) opened from the main window's list, on the
    /// stand-in's analog modules. Settings a test changes in a module are set back at its end.
    /// </summary>
    [Collection("Line")]
    public class AnalogTests : IDisposable
    {
        /// <summary>
        /// Kept so that Dispose and the next Open can dispose it.
        /// </summary>
        private frmMain main;
        /// <summary>
        /// Observations in step order; the assertions compare the whole list, so order matters.
        /// </summary>
        private readonly List<string> seen = new List<string>();
        /// <summary>
        /// Passed by ref to protocol calls that read the module directly, separately from the
        /// screen.
        /// </summary>
        private CmdDebug cmd = new CmdDebug("");

        public void Dispose()
        {
            if (main != null)
                main.Dispose();
        }

        private void Open(string[] options, int row, Func<Form, Action[]> steps)
        {
            if (main != null)
                main.Dispose();
            main = Ui.OpenModule(options, row, f => f.GetType().FullName == "LANNOTRA.frmAI_VC", steps);
        }

        private static string[] Com1(int address, params string[] extra)
        {
            // Start and end address are the same, so the search covers one address. Extras follow
            // the defaults: Com1(2, "NeedChecksum=1") yields nine strings ending in
            // "NeedChecksum=1".
            List<string> options = new List<string> { "Port=1", "StartAddress=" + address, "EndAddress=" + address, "Timeout=50", "BaudRate=6", "N82=0", "E81=0", "O81=0" };
            options.AddRange(extra);
            return options.ToArray();
        }

        private static void Tab(Form f, string text)
        {
            Ui.Tab(Ui.Get<TabControl>(f, "tabAI"), text);
        }

        private static string Tabs(Form f)
        {
            List<string> tabs = new List<string>();
            foreach (TabPage p in Ui.Get<TabControl>(f, "tabAI").TabPages)
                tabs.Add(p.Text);
            return string.Join(",", tabs);
        }

        /// <summary>
        /// One character per control, "1" when its BackColor is red; eight lamps with only the
        /// third red give "00100000".
        /// </summary>
        private static string Red(Control[] lamps)
        {
            string bits = string.Empty;
            foreach (Control c in lamps)
                bits += c.BackColor == System.Drawing.Color.Red ? "1" : "0";
            return bits;
        }

        private static Label[] Values(Form f)
        {
            return Ui.Get<Label[]>(Ui.Get<Control>(f, "ai"), "lbAI");
        }

        [Fact]
        public void FoundAnalogModulesShowTheirInputs()
        {
            // Two separate screens are opened in turn, for addresses 2 and 6; the second Open
            // disposes the first main window.
            Open(Com1(2, "NeedChecksum=1"), 0, f => new Action[] { delegate
            {
                seen.Add(f.Text + " " + Tabs(f));
                seen.Add(Values(f)[0].Text + " " + Values(f)[1].Text);
            } });
            Open(Com1(6), 0, f => new Action[] { delegate
            {
                Label[] ai = Values(f);
                seen.Add(Ui.Get<CIO>(f, "gIO").module.aiCh + " " + Ui.Get<Label>(f, "lbSingleEnd").Text);
                seen.Add(ai[0].Text + " " + ai[2].Text + " " + ai[3].Text);
            } });
            Assert.Equal(new[] {
                "7017 Firmware[B204] Configuration,AI,About", "+001.234 -005.500",
                "10 Differential", "+001.500 9999.90 [ExceedRange] -9999.90 [UnderRange]" }, seen);
        }

        [Fact]
        public void ChannelRangeAndEnableAreWrittenAndReadBack()
        {
            Open(Com1(7), 0, f =>
            {
                Control ai = Ui.Get<Control>(f, "ai");
                CIO io = Ui.Get<CIO>(f, "gIO");
                CheckBox[] enable = Ui.Get<CheckBox[]>(ai, "chSelected");
                ComboBox[] range = Ui.Get<ComboBox[]>(ai, "cboChType");
                // Reads the enable mask and channel 6's type code from the module, then records
                // the range box text and channel 5's value label.
                Action read = delegate
                {
                    uint mask = 0;
                    byte code = 0;
                    Protocol.GetChannelStatus(io, ref cmd, ref mask);
                    Protocol.GetChTypeCode(io, ref cmd, 6, ref code);
                    seen.Add(mask.ToString("X2") + " " + code.ToString("X2") + " " + range[6].Text + " [" + Values(f)[5].Text + "]");
                };
                return new Action[] {
                    delegate
                    {
                        // Disables channel 5 and selects range 09 on channel 6; the second step
                        // reads both back before restoring them.
                        enable[5].CheckState = CheckState.Unchecked;
                        range[6].SelectedIndex = range[6].Items.IndexOf("[09] " + Var.gsRangeCode[9]);
                    },
                    delegate
                    {
                        read();
                        enable[5].CheckState = CheckState.Checked;
                        range[6].SelectedIndex = range[6].Items.IndexOf("[08] " + Var.gsRangeCode[8]);
                    },
                    read };
            });
            // With channel 5 disabled, the mask is 0xFF with bit 5 cleared, 0xDF, and its value
            // label is blank.
            Assert.Equal(new[] { "DF 09 [09] -5 V ~ +5 V []", "FF 08 [08] -10 V ~ +10 V [+000.000]" }, seen);
        }

        [Fact]
        public void ConfigurationSetsTheDataFormatAndFilter()
        {
            // Kept outside the lambda so the finally block can restore the module even when a step
            // fails.
            CIO io = null;
            try
            {
                Open(Com1(6), 0, f =>
                {
                    io = Ui.Get<CIO>(f, "gIO");
                    return new Action[] {
                        delegate
                        {
                            Ui.Get<ComboBox>(f, "cboDataFormat").SelectedIndex = 2;
                            Ui.Get<ComboBox>(f, "cboInputFilter").SelectedIndex = 1;
                            Ui.Get<Button>(f, "btnSetting").PerformClick();
                        },
                        delegate
                        {
                            byte tt = 0, cc = 0, ff = 0;
                            Protocol.GetModuleConfig(io, ref cmd, ref tt, ref cc, ref ff);
                            seen.Add(cc.ToString("X2") + ff.ToString("X2") + " " + Values(f)[0].Text);
                        } };
                });
            }
            finally
            {
                // Runs after the screen is gone, so port 1 is opened here before the earlier
                // configuration is written back to address 6.
                IOAPI.uart_Open(1, 9600, 8, 0, 1);
                EventCenter.doConfigEvent += delegate { };
                Protocol.SetModuleConfig(io, ref cmd, 6, 0x08, 0x06, 0x00);
            }
            // 1.5 V of +-10 V: 1.5 / 10 x 32767 = 0x1333.
            Assert.Equal(new[] { "0682 1333 [+001.500]" }, seen);
        }

        [Fact]
        public void AlarmPastItsLimitShowsAndDrivesItsOutput()
        {
            Open(Com1(7), 0, f =>
            {
                Control alarm = Ui.Get<Control>(f, "aiAlarm");
                ComboBox[] mode = Ui.Get<ComboBox[]>(alarm, "cboMode");
                Button[] set = Ui.Get<Button[]>(alarm, "btnSet");
                Button[] outputs = Ui.Get<Button[]>(Ui.Get<Control>(f, "doAlarm"), "btnCh");
                return new Action[] {
                    delegate
                    {
                        Tab(f, "AI/DO Alarm");
                        // Channel 2 reads 6.75 V against a high limit of 5 V.
                        mode[2].SelectedIndex = 1;
                        set[2].PerformClick();
                    },
                    delegate { },
                    delegate
                    {
                        seen.Add(Red(Ui.Get<Label[]>(alarm, "lbHighCh")) + " " + Red(Ui.Get<Label[]>(alarm, "lbLowCh")));
                        seen.Add(Red(outputs) + " " + outputs[2].Enabled);
                        mode[2].SelectedIndex = 0;
                        set[2].PerformClick();
                    },
                    delegate { },
                    delegate
                    {
                        seen.Add(Red(outputs) + " " + outputs[2].Enabled);
                        // An empty limit is refused, and the refusal outlasts the polls.
                        Ui.Get<TextBox[]>(alarm, "txtHigh")[2].Text = "";
                        set[2].PerformClick();
                    },
                    delegate { seen.Add(Ui.Get<Label>(alarm, "lbAlarm").Text); } };
            });
            // "00100000" is channel 2's high lamp alone; "0010 False" is output 2 held by the
            // alarm; "0000 True" shows it released.
            Assert.Equal(new[] { "00100000 00000000", "0010 False", "0000 True", "AI Alarm: Invalid limit" }, seen);
        }

        [Fact]
        public void SingleEndedSwitchChangesTheChannelsAndTheSlotCommand()
        {
            // Port=0 with row 3 opens the fourth entry. OffLineIO.GetCmd reports the command
            // recorded for slot 3 under SINGLE_ENDED.
            Open(new[] { "Port=0", "Timeout=40" }, 3, f =>
            {
                CIO io = Ui.Get<CIO>(f, "gIO");
                CheckBox single = Ui.Get<CheckBox>(f, "ckSingleEnded");
                Action read = delegate
                {
                    int index = -1;
                    seen.Add(io.module.aiCh + " " + Ui.Get<Label>(f, "lbSingleEnd").Text + " " + OffLineIO.GetCmd(3, "SINGLE_ENDED", ref index));
                };
                return new Action[] {
                    delegate
                    {
                        read();
                        single.CheckState = CheckState.Checked;
                    },
                    read };
            });
            // Checking single-ended doubles the channel count from 10 to 20 and changes the stored
            // command's last character from 0 to 1.
            Assert.Equal(new[] { "10 Differential 7EZ0", "20 Single-Ended 7EZ1" }, seen);
        }

        [Fact]
        public void OfflineScreenOfARemote87017DLoadsWhole()
        {
            // Builds the main window directly instead of calling Open. Any exception raised is
            // recorded as "title: source", so one would show up in the single-entry assertion.
            Ui.Reset();
            main = new frmMain();
            main.Show();
            EventCenter.ExceptionEvent += (source, title) => seen.Add(title + ": " + source);
            Ui.When<frm87Pn>(d =>
            {
                ComboBox slot = Ui.Get<ComboBox[]>(d, "cboSlot")[0];
                slot.SelectedIndex = slot.Items.IndexOf("87017D");
                // Registered before btnConfig is clicked so that the AI screen is caught as soon
                // as it opens.
                Ui.When(f => f.GetType().FullName == "LANNOTRA.frmAI_VC", f =>
                {
                    // The screen's parts down to the remote unit's comment control, all in LANNOTRA.dll.
                    ListBox about = Ui.Get<ListBox>(f, "lstAbout");
                    // Records the number of About entries and the last one; the expected value is
                    // seven entries ending in LANNOTRA.dll.
                    seen.Add(about.Items.Count + " " + about.Items[about.Items.Count - 1]);
                    f.Close();
                });
                Ui.Get<Button[]>(d, "btnConfig")[0].PerformClick();
                d.Close();
            });
            // Clicking the ru_offline button opens the dialog that the Ui.When handler above acts
            // on.
            Ui.Click(Ui.Get<ToolBar>(main, "searchBar"), "ru_offline");
            Assert.Equal(new[] { "7 LANNOTRA.dll Version :1.0.0.0" }, seen);
        }

        [Fact]
        public void AnalogOutputIsWrittenAndReadBackWithItsPowerOnValue()
        {
            List<string> shown = new List<string>();
            // Collects the text of every message box shown while the screen runs; the test expects
            // none.
            Timer watch = Ui.OnMessageBox(shown);
            Open(Com1(13, "DCON=0", "ModbusRTU=1"), 0, f =>
            {
                Control ao = Ui.Get<Control>(f, "ao");
                TextBox[] output = Ui.Get<TextBox[]>(ao, "txtOutput");
                Button[] write = Ui.Get<Button[]>(ao, "btnAO");
                Label[] value = Ui.Get<Label[]>(ao, "lbAOVal");
                return new Action[] {
                    delegate
                    {
                        Tab(f, "AO");
                        output[0].Text = "2000";
                        write[0].PerformClick();
                    },
                    delegate { },
                    delegate { },
                    delegate
                    {
                        seen.Add(value[0].Text);
                        Ui.Get<Button>(ao, "btnSetPowerOn").PerformClick();
                        output[0].Text = "1000";
                        write[0].PerformClick();
                    },
                    delegate { },
                    delegate { },
                    delegate
                    {
                        seen.Add(value[0].Text);
                        Ui.Get<RadioButton>(ao, "rdoPO").Checked = true;
                    },
                    delegate { },
                    delegate { },
                    delegate
                    {
                        seen.Add(value[0].Text);
                        // In engineering units, the fourth and fifth recorded values are the
                        // output label and the readback label of channel 0.
                        Ui.Get<CheckBox>(ao, "ckAsEngineer").Checked = true;
                    },
                    delegate { },
                    delegate { },
                    delegate { seen.Add(value[0].Text); seen.Add(Ui.Get<Label[]>(ao, "lbAOReadBack")[0].Text); } };
            });
            // Disposed before the assertions so it stops collecting once the screen is done.
            watch.Dispose();
            // A write is a Modbus SET command, answered without a report.
            Assert.Empty(shown);
            Assert.Equal(new[] { "2000", "1000", "2000" }, seen.GetRange(0, 3));
            // In engineering units the output shows what its readback shows.
            Assert.Equal(seen[4], seen[3]);
        }

        [Fact]
        public void LedShowsTheHostDataOrTheInput()
        {
            Open(Com1(8), 0, f =>
            {
                Control led = Ui.Get<Control>(f, "led");
                CIO io = Ui.Get<CIO>(f, "gIO");
                Action read = delegate
                {
                    // Starts at -1 so a query that gets no answer stays distinguishable from both
                    // modes.
                    short mode = -1;
                    AIProtocol.GetLEDConfig(io, ref cmd, ref mode);
                    seen.Add(mode.ToString());
                };
                return new Action[] {
                    delegate
                    {
                        Tab(f, "AI");
                        Ui.Get<RadioButton>(led, "rdoHost").Checked = true;
                        Ui.Get<TextBox>(led, "txtData").Text = "12.34";
                        Ui.Get<Button>(led, "btnSend").PerformClick();
                    },
                    delegate
                    {
                        read();
                        Ui.Get<RadioButton>(led, "rdoModule").Checked = true;
                    },
                    read };
            });
            // Host mode reads back as 1 and module-input mode as 0.
            Assert.Equal(new[] { "1", "0" }, seen);
        }

        [Fact]
        public void CountersAndTheEventLogOfAnAnalogModule()
        {
            // The log name is built from today's date; deleting it first means its line count
            // reflects only this run.
            string log = Document.logPath + "7002_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
            if (File.Exists(log))
                File.Delete(log);
            Open(Com1(7, "Debug=1"), 0, f =>
            {
                Control counters = Ui.Get<Control>(f, "diCnt");
                Label[] counts = Ui.Get<Label[]>(counters, "lbDICnt");
                ListBox events = Ui.Get<ListBox>(f, "lstEvent");
                return new Action[] {
                    delegate
                    {
                        Tab(f, "Event Log");
                        Ui.Get<CheckBox>(f, "ckLogOption").Checked = true;
                    },
                    delegate
                    {
                        // DI0 pulses, DI1 does not.
                        seen.Add((Convert.ToInt32(counts[0].Text) > 0) + " " + counts[1].Text);
                        Tab(f, "DI");
                        ((Button)counters.Controls["Clr0"]).PerformClick();
                        // Starts at 99 so a read that fails cannot pass. Up to 1 is accepted
                        // because DI0 may pulse again between the clear and the read.
                        uint count = 99;
                        DIOProtocol.ReadDICnt(Ui.Get<CIO>(f, "gIO"), ref cmd, 0, ref count);
                        seen.Add((count <= 1).ToString());
                    },
                    delegate
                    {
                        Tab(f, "Event Log");
                        Ui.Get<CheckBox>(f, "ckLogOption").Checked = false;
                        Ui.Get<Button>(f, "btnSaveEvent").PerformClick();
                        // Records saved line count against list items; the later asserts require
                        // them equal and not both zero.
                        seen.Add((File.Exists(log) ? File.ReadAllLines(log).Length : -1) + " " + events.Items.Count);
                        Ui.Get<Button>(f, "btnClear").PerformClick();
                        // After Clear the list must be empty.
                        seen.Add(events.Items.Count.ToString());
                    } };
            });
            Assert.Equal("True 0", seen[0]);
            Assert.Equal("True", seen[1]);
            Assert.NotEqual("0 0", seen[2]);
            Assert.Equal(seen[2].Split(' ')[0], seen[2].Split(' ')[1]);
            Assert.Equal("0", seen[3]);
        }
    }
}
