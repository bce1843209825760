/*
 * Drives the thermistor module screen through the Ui helpers and checks both what it shows and
 * what the module holds afterwards. Open starts the screen for one module at address 11 and passes
 * a factory that, given the form, returns the steps to run in order. Each step works the controls
 * and appends text to the shared seen list. The test compares seen with its expected values once
 * Open returns. The same CmdDebug instance is passed by ref to every direct AIProtocol query.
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
    /// The thermistor screen (UI_Thermistor.dll) on the stand-in's 7005 (COM1 address 11).
    /// Settings a test changes in the module are set back at its end.
    /// </summary>
    [Collection("Line")]
    public class ThermistorTests : IDisposable
    {
        /// <summary>
        /// Set by Open and stays null if Open never ran, which Dispose checks.
        /// </summary>
        private frmMain main;
        /// <summary>
        /// Filled in step order, so each expected list depends on the order of the steps and of the
        /// Add calls inside them.
        /// </summary>
        private readonly List<string> seen = new List<string>();
        private CmdDebug cmd = new CmdDebug("");

        public void Dispose()
        {
            if (main != null)
                main.Dispose();
        }

        /// <summary>
        /// Port, address range, timeout and framing are fixed; extra is appended as one more
        /// setting, such as Debug=1. The predicate selects the form whose full type name is
        /// LANNOTRA.UI_Thermistor.
        /// </summary>
        private void Open(string extra, Func<Form, Action[]> steps)
        {
            main = Ui.OpenModule(new[] { "Port=1", "StartAddress=11", "EndAddress=11", "Timeout=50", "BaudRate=6", "N82=0", "E81=0", "O81=0", extra },
                0, f => f.GetType().FullName == "LANNOTRA.UI_Thermistor", steps);
        }

        /// <summary>
        /// Reads the lbAI label array from the control named ai; index 0 holds the first channel's
        /// value text.
        /// </summary>
        private static Label[] Values(Form f)
        {
            return Ui.Get<Label[]>(Ui.Get<Control>(f, "ai"), "lbAI");
        }

        [Fact]
        public void FoundThermistorModuleShowsDegreesInTheChosenUnit()
        {
            Open("", f =>
            {
                CIO io = Ui.Get<CIO>(f, "gIO");
                Action read = delegate
                {
                    // Starts at -1, so a query that leaves it unset shows up as -1 in seen rather
                    // than as a real unit.
                    short unit = -1;
                    AIProtocol.GetDisplayFormat(io, ref cmd, ref unit);
                    seen.Add(unit + " " + Values(f)[0].Text);
                };
                // Empty steps separate each setting click from the next read, so the read never
                // runs in the step that changed the unit. The units read go 0, 1, 0: after rdoF
                // the module reports 1, and after rdoC it reports 0 again.
                return new Action[] {
                    delegate
                    {
                        seen.Add(f.Text);
                        read();
                        Ui.Get<RadioButton>(f, "rdoF").Checked = true;
                        Ui.Get<Button>(f, "btnSetting").PerformClick();
                    },
                    delegate { },
                    delegate
                    {
                        read();
                        Ui.Get<RadioButton>(f, "rdoC").Checked = true;
                        Ui.Get<Button>(f, "btnSetting").PerformClick();
                    },
                    delegate { },
                    read };
            });
            // 23.5 C is 74.3 F.
            Assert.Equal(new[] { "7005 Firmware[B101]", "0 +023.500", "1 +074.300", "0 +023.500" }, seen);
        }

        [Fact]
        public void UserTypeCoefficientsAreCalculatedWrittenAndReadBack()
        {
            Open("", f =>
            {
                CIO io = Ui.Get<CIO>(f, "gIO");
                TabControl how = Ui.Get<TabControl>(f, "tabUserDefine");
                Func<string, TextBox> box = name => Ui.Get<TextBox>(f, name);
                return new Action[] {
                    delegate
                    {
                        Ui.Tab(Ui.Get<TabControl>(f, "tabAI"), "User Defined Type");
                        Ui.Get<ComboBox>(f, "cboUserTypeCode").SelectedIndex = 1;
                        // Taken before any Calculate, so it records the box as the screen filled
                        // it for user type index 1.
                        seen.Add(box("txtAHex").Text);
                        // Page 0 takes A, B and C directly as floats, and Calculate fills the hex
                        // boxes from them.
                        how.SelectedIndex = 0;
                        box("txtAFloat").Text = "0.001";
                        box("txtBFloat").Text = "0.0002";
                        box("txtCFloat").Text = "0.0000001";
                        Ui.Get<Button>(f, "btnCalculate").PerformClick();
                        seen.Add(box("txtAHex").Text + " " + box("txtBHex").Text + " " + box("txtCHex").Text);
                        // Page 1 takes three resistance and temperature pairs, from which
                        // Calculate derives the A and B floats.
                        how.SelectedIndex = 1;
                        // A 10K thermistor: 32650 ohms at 0 C, 10000 at 25 C, 3603 at 50 C.
                        box("txtR1").Text = "32650";
                        box("txtT1").Text = "0";
                        box("txtR2").Text = "10000";
                        box("txtT2").Text = "25";
                        box("txtR3").Text = "3603";
                        box("txtT3").Text = "50";
                        Ui.Get<Button>(f, "btnCalculate").PerformClick();
                        // Only the first seven characters are compared, for example 0.00112, so
                        // later digits cannot break the check; Substring throws if a box holds
                        // fewer than seven characters.
                        seen.Add(box("txtAFloat").Text.Substring(0, 7) + " " + box("txtBFloat").Text.Substring(0, 7));
                        Ui.Get<Button>(f, "btnSetUserType").PerformClick();
                        string a = "", b = "", c = "";
                        // Reads the coefficients back from the module after the set click, so the
                        // comparison checks the module and not just the boxes.
                        AIProtocol.GetUserDefineTypeCode(io, ref cmd, 0x71, ref a, ref b, ref c);
                        seen.Add((a + b + c == box("txtAHex").Text + box("txtBHex").Text + box("txtCHex").Text) + " " + a);
                        // A temperature that is no number is reported and changes nothing.
                        how.SelectedIndex = 1;
                        box("txtT1").Text = "zero";
                        List<string> shown = new List<string>();
                        Ui.OnMessageBox(shown);
                        Ui.Get<Button>(f, "btnCalculate").PerformClick();
                        // Comparing a with the A hex box shows whether the failed Calculate left
                        // the previous coefficients in place.
                        seen.Add(string.Join("|", shown) + " " + (a == box("txtAHex").Text));
                    } };
            });
            Assert.Equal("00000000", seen[0]);
            Assert.Equal("3A83126F 3951B717 33D6BF95", seen[1]);
            Assert.Equal("0.00112 0.00023", seen[2]);
            Assert.StartsWith("True 3A9", seen[3]);
            Assert.Equal(": Calculate failure.\nThere are invalid data formats ! True", seen[4]);
        }

        [Fact]
        public void AlarmsOutputsOffsetAndEventLogOfThe7005()
        {
            // The name is logPath, then 7005_, then today's date. Deleting the file first means
            // the later line count covers only what this test saves.
            string log = Document.logPath + "7005_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
            if (File.Exists(log))
                File.Delete(log);
            Open("Debug=1", f =>
            {
                TabControl tabs = Ui.Get<TabControl>(f, "tabAI");
                Control alarm = Ui.Get<Control>(f, "aiAlarm");
                Control temper = Ui.Get<Control>(f, "temper");
                Button[] outputs = Ui.Get<Button[]>(Ui.Get<Control>(f, "alarmDO"), "btnCh");
                ListBox events = Ui.Get<ListBox>(f, "lstEvent");
                // Sets the alarm mode of channel index 1 and applies it with that channel's own
                // Set button; mode 1 raises the alarm and mode 0 undoes it at the end.
                Action<int> mode = m =>
                {
                    Ui.Tab(tabs, "AI Alarm ");
                    Ui.Get<ComboBox[]>(alarm, "cboMode")[1].SelectedIndex = m;
                    Ui.Get<Button[]>(alarm, "btnSet")[1].PerformClick();
                };
                // Clicks the first channel's button of the named array on tab page 1. After btnUp
                // the offset reads +01.00 and the first value rises from 23.5 to 24.5; btnDown
                // takes it back.
                Action<string> offset = button =>
                {
                    tabs.SelectedIndex = 1;
                    Ui.Get<Button[]>(temper, button)[0].PerformClick();
                };
                List<Action> steps = new List<Action> {
                    delegate
                    {
                        Ui.Get<CheckBox>(f, "ckLogOption").Checked = true;
                        // Channel 1 reads 48.25 C against a high limit of 40 C.
                        mode(1);
                        offset("btnUp");
                    } };
                // Eight empty steps come between the alarm and offset changes and the step that
                // reads their results.
                for (int i = 0; i < 8; i++)
                    steps.Add(delegate { });
                steps.Add(delegate
                {
                    seen.Add((Ui.Get<Label[]>(alarm, "lbHighCh")[1].BackColor == System.Drawing.Color.Red) + " "
                        + (outputs[1].BackColor == System.Drawing.Color.Red) + " " + outputs[1].Enabled);
                    seen.Add(Ui.Get<TextBox[]>(temper, "txtOffset")[0].Text + " " + Values(f)[0].Text);
                    // Mode and offset are set back here, as the class requires, before the event
                    // log checks.
                    mode(0);
                    offset("btnDown");
                    Ui.Tab(tabs, "Event Log");
                    Ui.Get<CheckBox>(f, "ckLogOption").Checked = false;
                    Ui.Get<Button>(f, "btnSaveEvent").PerformClick();
                    // A missing file counts as -1 lines, so it never matches. The list must also
                    // be non-empty, so an empty file with an empty list still fails.
                    seen.Add(((File.Exists(log) ? File.ReadAllLines(log).Length : -1) == events.Items.Count && events.Items.Count > 0).ToString());
                    Ui.Get<Button>(f, "btnClear").PerformClick();
                    seen.Add(events.Items.Count.ToString());
                    Ui.Tab(tabs, "AI Alarm ");
                    // An empty low limit makes Set fail, and the next step reads the status label
                    // this leaves.
                    Ui.Get<TextBox[]>(alarm, "txtLow")[1].Text = "";
                    Ui.Get<Button[]>(alarm, "btnSet")[1].PerformClick();
                });
                steps.Add(delegate { seen.Add(Ui.Get<Label>(alarm, "lbAlarm").Text); });
                return steps.ToArray();
            });
            Assert.Equal(new[] { "True True False", "+01.00 +024.500", "True", "0", "AI Alarm: Invalid limit" }, seen);
        }
    }
}
