/*
 * Checks the lighting controller screen against four modules at COM1 addresses 17 to 20, opened
 * one at a time through Open, which also takes an optional extra setting. Tabs joins the page
 * titles so a module's set of pages is one entry, and Tab shows a page by its title. Values set
 * through the screen are read back with DIOProtocol and Protocol calls on the screen's gIO object
 * and the shared cmd. Each test restores what it changed before its last step ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DCON_Utility;
using LANNOTRA;
using Xunit;

namespace DCON.Tests
{
    /// <summary>
    /// The lighting controller screen (UI_LC.dll) on the stand-in's LC101, PIR130, LC104 and LC221
    /// (COM1 addresses 17 to 20). Settings a test changes in a module are set back at its end.
    /// </summary>
    [Collection("Line")]
    public class LcTests : IDisposable
    {
        private frmMain main;
        private readonly List<string> seen = new List<string>();
        private CmdDebug cmd = new CmdDebug("");

        /// <summary>
        /// xUnit calls this after each test, closing the last window.
        /// </summary>
        public void Dispose()
        {
            if (main != null)
                main.Dispose();
        }

        /// <summary>
        /// address is both start and end address, so only that module is opened. extra goes last in
        /// the settings and is empty unless a test passes one.
        /// </summary>
        private void Open(int address, Func<Form, Action[]> steps, string extra = "")
        {
            if (main != null)
                main.Dispose();
            main = Ui.OpenModule(new[] { "Port=1", "StartAddress=" + address, "EndAddress=" + address, "Timeout=50", "BaudRate=6", "N82=0", "E81=0", "O81=0", extra },
                0, f => f.GetType().FullName == "LANNOTRA.frm_LC", steps);
        }

        private static void Tab(Form f, string text)
        {
            Ui.Tab(Ui.Get<TabControl>(f, "tabLC"), text);
        }

        private static string Tabs(Form f)
        {
            // Page titles in order, separated by commas, showing which pages a module's screen
            // has.
            return string.Join(",", Ui.Get<TabControl>(f, "tabLC").TabPages.Cast<TabPage>().Select(p => p.Text));
        }

        [Fact]
        public void FoundLC101ShowsItsSwitchesAndSwitchesItsOutput()
        {
            Open(17, f =>
            {
                CIO io = Ui.Get<CIO>(f, "gIO");
                Control dip = Ui.Get<Control>(f, "dipSW");
                Control outputs = Ui.Get<Control>(f, "doCtrl");
                // The delay box sits inside the ioConfig control, so it is looked up there rather
                // than on the form.
                TextBox delay = Ui.Get<TextBox>(Ui.Get<Control>(f, "ioConfig"), "txtDelayTime");
                return new Action[] { delegate
                {
                    seen.Add(f.Text + " " + Tabs(f));
                    // Switch N is drawn from the top: DIP bits 0 and 2 (0005) are on.
                    int on = Ui.Get<int>(dip, "ONPos");
                    // A switch counts as on when its label's Left equals the dip control's ONPos,
                    // which gives one digit per label in label order.
                    seen.Add(string.Join("", Ui.Get<Label[]>(dip, "lbSwitch").Select(s => s.Left == on ? "1" : "0")));
                    // The colour name of input DI0's indicator.
                    seen.Add(Ui.Get<Control>(f, "di").Controls["DI0"].BackColor.Name);
                    Tab(f, "DO");
                    ((Button)outputs.Controls["DO0"]).PerformClick();
                    uint bits = 0;
                    // Reads the outputs straight from the module after DO0 was clicked: 1 means
                    // only output 0 is on. The second click switches it off again.
                    DIOProtocol.ReadDO(io, ref cmd, ref bits);
                    seen.Add(bits.ToString());
                    ((Button)outputs.Controls["DO0"]).PerformClick();
                    Tab(f, "Configuration");
                    delay.Text = "7";
                    // Writes 7 as the response delay, which is read back from the module below.
                    Ui.Get<Button>(f, "btnSetting").PerformClick();
                    short ms = 0;
                    Protocol.GetResponseDelayTime(io, ref cmd, ref ms);
                    seen.Add(ms.ToString());
                    delay.Text = "0";
                    // Writes 0 back.
                    Ui.Get<Button>(f, "btnSetting").PerformClick();
                    // An empty delay is not sent; the box shows the module's delay again.
                    delay.Text = "";
                    Ui.Get<Button>(f, "btnSetting").PerformClick();
                    // Shows 0, the module's delay, because the empty value was not sent.
                    seen.Add(delay.Text);
                } };
            });
            Assert.Equal(new[] { "LC101 Firmware[A100] Configuration,DI,DO,About", "0101", "Red", "1", "7", "0" }, seen);
        }

        [Fact]
        public void PirSettingsAlarmAndLatchWork()
        {
            Open(18, f =>
            {
                CIO io = Ui.Get<CIO>(f, "gIO");
                Control pir = Ui.Get<Control>(f, "pir");
                // The four boxes in the order apply uses: apply takes one index per box in this
                // same order.
                string[] boxes = { "cboSensitivity", "cboLux", "cboRelayON", "cboBuzzer" };
                Action<int[]> apply = values =>
                {
                    for (int i = 0; i < boxes.Length; i++)
                        Ui.Get<ComboBox>(pir, boxes[i]).SelectedIndex = values[i];
                    // One click writes all four settings.
                    Ui.Get<Button>(pir, "btnPir").PerformClick();
                };
                Action<int, string> alarm = (mode, limit) =>
                {
                    Ui.Get<ComboBox>(pir, "cboAlarmMode").SelectedIndex = mode;
                    Ui.Get<TextBox>(pir, "txtAlarmLimit").Text = limit;
                    Ui.Get<Button>(pir, "btnSetAlarm").PerformClick();
                };
                // The alarm status text and whether the relay box is checked, joined with | so one
                // entry covers both.
                Func<string> status = () => Ui.Get<Label>(pir, "lbAlarmStatus").Text + "|" + Ui.Get<CheckBox>(pir, "ckPirRelay").Checked;
                return new Action[] {
                    delegate
                    {
                        Tab(f, "PIR");
                        // lbAI shows 24.5, the reading the alarm limits below are compared with.
                        seen.Add(Tabs(f) + " " + Ui.Get<Label>(pir, "lbAI").Text);
                        apply(new[] { 7, 4, 10, 1 });
                        short s = 0, l = 0, d = 0, b = 0;
                        DIOProtocol.Get_PIR_Sensitivity(io, ref cmd, ref s);
                        DIOProtocol.GetPIR_Luminance(io, ref cmd, ref l);
                        DIOProtocol.GetPIR_ONDelayTime(io, ref cmd, ref d);
                        DIOProtocol.GetPIR_BuzzerMode(io, ref cmd, ref b);
                        // The module reports the selected indices as its values: 7 4 10 1.
                        seen.Add(s + " " + l + " " + d + " " + b);
                        // Puts the four settings back, then sets alarm mode 2 with a limit of 20,
                        // below the 24.5 reading.
                        apply(new[] { 5, 2, 3, 0 });
                        alarm(2, "20");
                    },
                    delegate
                    {
                        // The limit box keeps 20, the alarm is latched and the relay box is
                        // checked.
                        seen.Add(Ui.Get<TextBox>(pir, "txtAlarmLimit").Text + " " + status());
                        // Below its limit again, the alarm stays latched until it is cleared.
                        alarm(2, "30");
                    },
                    delegate
                    {
                        // Still latched with a limit of 30.
                        seen.Add(status());
                        // Clearing the latch empties the status and unchecks the relay box, as the
                        // next step shows.
                        Ui.Get<Button>(pir, "btnClearLatch").PerformClick();
                    },
                    delegate
                    {
                        seen.Add(status());
                        // Mode 0 with a limit of 9999 puts the alarm settings back.
                        alarm(0, "9999");
                    } };
            });
            Assert.Equal(new[] { "Configuration,PIR,About 24.5", "7 4 10 1", "20 Alarm Latched|True", "Alarm Latched|True", "|False" }, seen);
        }

        [Fact]
        public void AnalogInputOutputAndEventLogOfTheirModules()
        {
            Open(19, f => new Action[] { delegate
            {
                // Address 19 has an AI page; the first AI label shows its reading.
                seen.Add(Tabs(f) + " " + Ui.Get<Label[]>(Ui.Get<Control>(f, "ai"), "lbAI")[0].Text);
            } });
            Open(20, f => new Action[] { delegate
            {
                // Address 20 has an AO page instead, showing its first output's readback.
                seen.Add(Tabs(f) + " " + Ui.Get<Label[]>(Ui.Get<Control>(f, "ao"), "lbAOReadBack")[0].Text);
            } });
            // The file is named after LC101, the module at address 17. Deleting it first lets the
            // existence check show that the save wrote it.
            string log = Document.logPath + "LC101_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
            if (File.Exists(log))
                File.Delete(log);
            Open(17, f =>
            {
                // Logging runs from the first step until it is turned off before saving, so the
                // saved file and this list hold the same entries.
                ListBox events = Ui.Get<ListBox>(f, "lstEvent");
                return new Action[] {
                    delegate { Ui.Get<CheckBox>(f, "ckLogOption").Checked = true; },
                    delegate
                    {
                        Tab(f, "Event Log");
                        Ui.Get<CheckBox>(f, "ckLogOption").Checked = false;
                        Ui.Get<Button>(f, "btnSaveEvent").PerformClick();
                        // True only for a non-empty list whose saved file has one line per entry.
                        seen.Add((File.Exists(log) && File.ReadAllLines(log).Length == events.Items.Count && events.Items.Count > 0).ToString());
                        Ui.Get<Button>(f, "btnClear").PerformClick();
                        // Expected to be 0 after Clear.
                        seen.Add(events.Items.Count.ToString());
                    } };
            }, "Debug=1");
            Assert.Equal(new[] { "Configuration,DO,AI,About +003.500", "Configuration,DO,AO,About 04.000", "True", "0" }, seen);
        }
    }
}
