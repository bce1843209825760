/*
 * Checks the data logger screen for the module at address 15 on port 1: readings, alarm,
 * temperature offset, output, system settings and event log. Open passes the options and the
 * frmLC302 form choice to Ui.OpenModule, along with the steps each test builds from the form.
 * Steps change settings through the screen and often read them back in the next step from the
 * module itself, using the form's gIO object and the shared cmd. Every change is set back before
 * the last step. Results gather in seen and are asserted once Open returns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DCON_Utility;
using LANNOTRA;
using Xunit;

namespace DCON.Tests
{
    /// <summary>
    /// The data logger screen (UI_DL30x.dll) on the stand-in's DL302 (COM1 address 15).
    /// Settings a test changes in the module are set back at its end.
    /// </summary>
    [Collection("Line")]
    public class DataLoggerTests : IDisposable
    {
        private frmMain main;
        private readonly List<string> seen = new List<string>();
        /// <summary>
        /// Passed by ref to the direct AIProtocol calls; each test instance has its own.
        /// </summary>
        private CmdDebug cmd = new CmdDebug("");

        public void Dispose()
        {
            if (main != null)
                main.Dispose();
        }

        private void Open(Func<Form, Action[]> steps, string extra = "")
        {
            // Unlike the DALI tests, no idle check is passed here.
            main = Ui.OpenModule(new[] { "Port=1", "StartAddress=15", "EndAddress=15", "Timeout=50", "BaudRate=6", "N82=0", "E81=0", "O81=0", extra },
                0, f => f.GetType().FullName == "LANNOTRA.frmLC302", steps);
        }

        private static string Text(Form f, string box)
        {
            return Ui.Get<TextBox>(f, box).Text;
        }

        [Fact]
        public void FoundLoggerShowsCo2HumidityTemperatureAndDewPoint()
        {
            Open(f => new Action[] { delegate
            {
                // Only reads the screen; the expected text fixes both the values and their
                // zero-padded formats, such as "045.50".
                seen.Add(Ui.Get<Label>(f, "lbCO").Text + " " + Text(f, "txtAI0") + " " + Text(f, "txtAI1") + " " + Text(f, "txtAI2") + " " + Text(f, "txtAI4"));
            } });
            Assert.Equal(new[] { "CO2 (ppm) 850 045.50 023.25 010.75" }, seen);
        }

        [Fact]
        public void AlarmAboveItsLimitShowsAndItsLatchClears()
        {
            Open(f =>
            {
                CIO io = Ui.Get<CIO>(f, "gIO");
                Label status = Ui.Get<Label>(f, "lbAlarmStatus");
                // The alarm controls are on tab 1; mode and high limit are set together and
                // applied with one click.
                Action<int, string> set = (mode, limit) =>
                {
                    Ui.Get<TabControl>(f, "tabAI").SelectedIndex = 1;
                    Ui.Get<ComboBox>(f, "cboAlarmMode").SelectedIndex = mode;
                    Ui.Get<TextBox>(f, "txtHLimit").Text = limit;
                    Ui.ClickOn(Ui.Get<Button>(f, "btnSetAlarm"));
                };
                return new Action[] {
                    // CO2 reads 850 ppm.
                    delegate { set(2, "800"); },
                    delegate
                    {
                        float limit = 0;
                        short mode = -1;
                        // Mode and limit are read from the module, so "2 800" shows the write took
                        // effect and not just the boxes.
                        AIProtocol.GetSimpleAI_AlarmLimit(io, ref cmd, 0, 1, ref limit);
                        AIProtocol.GetAI_ChAlarmMode(io, ref cmd, 0, ref mode);
                        seen.Add(mode + " " + limit + " " + (status.BackColor == System.Drawing.Color.Red));
                        // Back under the limit the latch holds until it is cleared.
                        set(2, "9999");
                    },
                    delegate
                    {
                        // Still red after the limit was raised to 9999: the latch holds.
                        seen.Add((status.BackColor == System.Drawing.Color.Red).ToString());
                        // After the latch is cleared, mode 0 and limit 9999 are set, and the last
                        // step expects the status no longer red.
                        Ui.ClickOn(Ui.Get<Button>(f, "btnClearLatch"));
                        set(0, "9999");
                    },
                    delegate { seen.Add((status.BackColor == System.Drawing.Color.Red).ToString()); } };
            });
            Assert.Equal(new[] { "2 800 True", "True", "False" }, seen);
        }

        [Fact]
        public void TemperatureOffsetStepsMoveTheTemperature()
        {
            // The empty steps only add time between a click and the reading after it.
            Open(f => new Action[] {
                delegate
                {
                    Ui.Get<TabControl>(f, "tabAI").SelectedIndex = 1;
                    Ui.ClickOn(Ui.Get<Button>(f, "btnTemperatureUp"));
                },
                delegate { },
                delegate
                {
                    // One click up gives offset 001.00, and the reading moves from 023.25 to
                    // 024.25; the down click returns both.
                    seen.Add(Text(f, "txtTemperatureOffset") + " " + Text(f, "txtAI2"));
                    Ui.ClickOn(Ui.Get<Button>(f, "btnTemperatureDown"));
                },
                delegate { },
                delegate
                {
                    seen.Add(Text(f, "txtTemperatureOffset") + " " + Text(f, "txtAI2"));
                    // An empty box steps nothing.
                    Ui.Get<TextBox>(f, "txtTemperatureOffset").Text = "";
                    try
                    {
                        Ui.ClickOn(Ui.Get<Button>(f, "btnTemperatureUp"));
                    }
                    catch (Exception e)
                    {
                        // No exception is expected. If one occurs its type name lands in seen and
                        // the assertion shows it, because the list then no longer matches.
                        seen.Add(e.GetBaseException().GetType().Name);
                    }
                },
                delegate { seen.Add(Text(f, "txtAI2")); } });
            // The last value is unchanged at 023.25, so the click with an empty box stepped
            // nothing.
            Assert.Equal(new[] { "001.00 024.25", "000.00 023.25", "023.25" }, seen);
        }

        [Fact]
        public void OutputAndItsPowerOnAndSafeValuesAreWritten()
        {
            Open(f =>
            {
                CIO io = Ui.Get<CIO>(f, "gIO");
                CheckBox output = Ui.Get<CheckBox>(f, "cKDO");
                Action<string> read = text =>
                {
                    // Start values of -1 and 9 differ from any result expected, so a call that
                    // fills nothing shows up in the assertion.
                    short mode = 0, outputs = -1, inputs = 0;
                    ushort pv = 9, sv = 9;
                    AIProtocol.GetSimpleAI_AlarmStatus_DIO(io, ref cmd, ref mode, ref outputs, ref inputs);
                    AIProtocol.GetPower_Safe_AI(io, ref cmd, ref pv, ref sv);
                    seen.Add(text + " " + outputs + " " + pv + " " + sv);
                };
                return new Action[] {
                    delegate
                    {
                        Ui.Get<TabControl>(f, "tabAI").SelectedIndex = 2;
                        // The output state is written both as power-on value and as safe value;
                        // the next step reads 1 for the output and both values.
                        output.CheckState = CheckState.Checked;
                        Ui.ClickOn(Ui.Get<Button>(f, "btnPowerOn"));
                        Ui.ClickOn(Ui.Get<Button>(f, "btnSafeValue"));
                    },
                    delegate
                    {
                        read("on");
                        // Unchecking and writing both again restores the module and is read back
                        // as "off 0 0 0".
                        output.CheckState = CheckState.Unchecked;
                        Ui.ClickOn(Ui.Get<Button>(f, "btnPowerOn"));
                        Ui.ClickOn(Ui.Get<Button>(f, "btnSafeValue"));
                    },
                    delegate { read("off"); } };
            });
            Assert.Equal(new[] { "on 1 1 1", "off 0 0 0" }, seen);
        }

        [Fact]
        public void SystemSettingsAndClockAreAppliedAndReadBack()
        {
            // Set in the second step and disposed in the third, so message boxes are captured only
            // around the date change.
            Timer errors = null;
            Open(f =>
            {
                CIO io = Ui.Get<CIO>(f, "gIO");
                return new Action[] {
                    delegate
                    {
                        Ui.Get<TabControl>(f, "tabAI").SelectedIndex = 4;
                        // The settings between the two btnEdit clicks are the ones the module
                        // reads back afterwards.
                        Ui.ClickOn(Ui.Get<Button>(f, "btnEdit"));
                        Ui.Get<CheckBox>(f, "ckBaseLine").Checked = true;
                        Ui.Get<TextBox>(f, "txtBackLight").Text = "200";
                        // Indexes are zero-based, so year 30, month 5 and day 14 read back as
                        // 30-6-15, and the year box shows 2030.
                        Ui.Get<ComboBox>(f, "cboY").SelectedIndex = 30;
                        Ui.Get<ComboBox>(f, "cboM").SelectedIndex = 5;
                        Ui.Get<ComboBox>(f, "cboD").SelectedIndex = 14;
                        Ui.ClickOn(Ui.Get<Button>(f, "btnEdit"));
                    },
                    delegate
                    {
                        short baseline = -1, backlight = -1, y = 0, mo = 0, d = 0, h = 0, mi = 0, sec = 0;
                        AIProtocol.GetDL30xAutoBaseline(io, ref cmd, ref baseline);
                        AIProtocol.GetDL30xBackLight(io, ref cmd, ref backlight);
                        AIProtocol.GetDL30xRTC(io, ref cmd, ref y, ref mo, ref d, ref h, ref mi, ref sec);
                        seen.Add(baseline + " " + backlight + " " + y + "-" + mo + "-" + d + " " + Ui.Get<TextBox>(f, "txtYear").Text);
                        Ui.ClickOn(Ui.Get<Button>(f, "btnEdit"));
                        Ui.Get<CheckBox>(f, "ckBaseLine").Checked = false;
                        // A new month keeps the day picked.
                        Ui.Get<ComboBox>(f, "cboM").SelectedIndex = 1;
                        // Message boxes are recorded into seen, so any box shown would add an
                        // entry and fail the assertion.
                        errors = Ui.OnMessageBox(seen);
                        Ui.ClickOn(Ui.Get<Button>(f, "btnEdit"));
                    },
                    delegate
                    {
                        errors.Dispose();
                        short y = 0, mo = 0, d = 0, h = 0, mi = 0, sec = 0;
                        AIProtocol.GetDL30xRTC(io, ref cmd, ref y, ref mo, ref d, ref h, ref mi, ref sec);
                        seen.Add(y + "-" + mo + "-" + d);
                    } };
            });
            Assert.Equal(new[] { "1 200 30-6-15 2030", "30-2-15" }, seen);
        }

        [Fact]
        public void LoggerEventLogIsSavedAndCleared()
        {
            // Deleted first so the line count checked belongs to this run's save.
            string log = Document.logPath + "DL302_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
            if (System.IO.File.Exists(log))
                System.IO.File.Delete(log);
            Open(f =>
            {
                ListBox events = Ui.Get<ListBox>(f, "lstEvent");
                TabControl tabs = Ui.Get<TabControl>(f, "tabAI");
                return new Action[] {
                    delegate { Ui.Get<CheckBox>(f, "ckLogOption").Checked = true; },
                    delegate
                    {
                        // The event log is the second to last tab.
                        tabs.SelectedIndex = tabs.TabPages.Count - 2;
                        Ui.Get<CheckBox>(f, "ckLogOption").Checked = false;
                        Ui.ClickOn(Ui.Get<Button>(f, "btnSaveEvent"));
                        // True only when the file exists and has one line for each list entry, and
                        // the list was not empty.
                        seen.Add((System.IO.File.Exists(log) && System.IO.File.ReadAllLines(log).Length == events.Items.Count && events.Items.Count > 0).ToString());
                        Ui.ClickOn(Ui.Get<Button>(f, "btnClear"));
                        seen.Add(events.Items.Count.ToString());
                    } };
            }, "Debug=1");
            Assert.Equal(new[] { "True", "0" }, seen);
        }
    }
}
