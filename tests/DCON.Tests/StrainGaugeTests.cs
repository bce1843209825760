/*
 * Opens the strain gauge screen of one found module through the main window and runs the test's
 * steps on it in order, the 7016D on COM1 or the 87016 in slot 4 of the backplane. Open7016 fixes
 * the serial options, and Open disposes any earlier window, so one test can go through both
 * modules. Steps act through the screen's controls and confirm the result with direct protocol
 * calls on the screen's CIO, sharing one CmdDebug. What they record goes into seen, which is
 * compared only after the screens have finished.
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
    /// The strain gauge screen (UI_StrainGauge.dll) on the stand-in's 7016D (COM1 address 12)
    /// and 87016 (backplane slot 4). Settings a test changes in a module are set back at its end.
    /// </summary>
    [Collection("Line")]
    public class StrainGaugeTests : IDisposable
    {
        private frmMain main;
        private readonly List<string> seen = new List<string>();
        private CmdDebug cmd = new CmdDebug("");

        public void Dispose()
        {
            if (main != null)
                main.Dispose();
        }

        private void Open7016(string extra, Func<Form, Action[]> steps)
        {
            // The search is limited to address 12 on COM1 with baud code 6, and N82, E81 and O81
            // are off, so row 0 is the 7016D.
            Open(new[] { "Port=1", "StartAddress=12", "EndAddress=12", "Timeout=50", "BaudRate=6", "N82=0", "E81=0", "O81=0", extra }, 0, steps);
        }

        private void Open(string[] options, int row, Func<Form, Action[]> steps)
        {
            // Needed when a test opens a second module: the earlier window is disposed before the
            // next opens.
            if (main != null)
                main.Dispose();
            // The screen is picked by its full type name LANNOTRA.frmStrain_Gauge.
            main = Ui.OpenModule(options, row, f => f.GetType().FullName == "LANNOTRA.frmStrain_Gauge", steps);
        }

        private static void Tab(Form f, string text)
        {
            Ui.Tab(Ui.Get<TabControl>(f, "tabAI"), text);
        }

        private static bool Red(Control c)
        {
            return c.BackColor == System.Drawing.Color.Red;
        }

        [Fact]
        public void FoundStrainGaugesShowTheirChannelsAndBridges()
        {
            Open7016("", f => new Action[] { delegate
            {
                Label[] values = Ui.Get<Label[]>(Ui.Get<Control>(f, "ai"), "lbAI");
                RadioButton[] selectors = Ui.Get<RadioButton[]>(Ui.Get<Control>(f, "ai"), "rdoCh");
                // Records the title, the value of channel 0 and the texts of the first two channel
                // selectors.
                seen.Add(f.Text + " " + values[0].Text + " " + selectors[0].Text + " " + selectors[1].Text);
            } });
            // Row 4 of the backplane search is the 87016 in Slot4.
            Open(new[] { "Port=0", "Timeout=40" }, 4, f =>
            {
                CIO io = Ui.Get<CIO>(f, "gIO");
                ComboBox[] bridge = Ui.Get<ComboBox[]>(f, "cboBridge");
                Action read = delegate
                {
                    // Starts at -1 so a read that leaves it untouched is visible.
                    short bridges = -1;
                    AIProtocol.GetAI_Bridge(io, ref cmd, ref bridges);
                    seen.Add(bridge[0].Text + " " + bridges);
                };
                return new Action[] {
                    delegate
                    {
                        // The first read comes before any change: "Full Bridge" reads 0.
                        read();
                        Tab(f, "AI");
                        // Index 1 is "Half Bridge" and reads back as 1; the next step selects
                        // index 0 again.
                        bridge[0].SelectedIndex = 1;
                    },
                    delegate
                    {
                        read();
                        bridge[0].SelectedIndex = 0;
                    } };
            });
            Assert.Equal(new[] { "7016D Firmware[B200] +012.500 CH:00 CH:01", "Full Bridge 0", "Half Bridge 1" }, seen);
        }

        [Fact]
        public void ExcitationVoltageAndItsPowerOnValueAreWritten()
        {
            Open7016("", f =>
            {
                CIO io = Ui.Get<CIO>(f, "gIO");
                TextBox volts = Ui.Get<TextBox>(f, "txtVO");
                return new Action[] {
                    delegate
                    {
                        // A second screen of the kind, on another module, leaves this one on its own.
                        CIO other = new CIO();
                        other.module.ID = "87016";
                        // A second screen of the same type is built by reflection on a CIO for
                        // 87016 at baud code 10 and disposed at once. The writes below must still
                        // reach the 7016D, which the power-on read of 3 shows.
                        IOList.LoadModule(other);
                        other.useBaudrate = 10;
                        ((Form)Activator.CreateInstance(f.GetType(), other, true)).Dispose();
                        Tab(f, "Excitation");
                        volts.Text = "3";
                        // After the write the text box shows the value with three decimals,
                        // "03.000".
                        Ui.Get<Button>(f, "btnWriteAO").PerformClick();
                        seen.Add(volts.Text);
                        Ui.Get<Button>(f, "btnAOPowerOn").PerformClick();
                        float value = 0;
                        int hex = 0;
                        // The power-on value is read from channel 0 of the module.
                        AOProtocol.GetPowerOn_AO(io, ref cmd, 0, 0, ref value, ref hex);
                        // The invariant culture keeps the decimal sign out of the result, so the
                        // value reads "3" on any system.
                        seen.Add(value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        // 2.5 is written and saved as the power-on value last.
                        volts.Text = "2.5";
                        Ui.Get<Button>(f, "btnWriteAO").PerformClick();
                        Ui.Get<Button>(f, "btnAOPowerOn").PerformClick();
                    } };
            });
            Assert.Equal(new[] { "03.000", "3" }, seen);
        }

        [Fact]
        public void LinearMappingShowsTheMappedValue()
        {
            Open7016("", f =>
            {
                CIO io = Ui.Get<CIO>(f, "gIO");
                Control linear = Ui.Get<Control>(f, "linCtrl");
                CheckBox[] enable = Ui.Get<CheckBox[]>(linear, "ckEnable");
                Button[] set = Ui.Get<Button[]>(linear, "btnSet");
                return new Action[] {
                    delegate
                    {
                        Tab(f, "Linear Mapping");
                        enable[0].Checked = true;
                        Ui.Get<TextBox[]>(linear, "txtInLow")[0].Text = "-50";
                        Ui.Get<TextBox[]>(linear, "txtInHigh")[0].Text = "50";
                        Ui.Get<TextBox[]>(linear, "txtOutLow")[0].Text = "0";
                        Ui.Get<TextBox[]>(linear, "txtOutHigh")[0].Text = "100";
                        // The mapping of channel 0 is written with one click.
                        set[0].PerformClick();
                    },
                    delegate { },
                    delegate
                    {
                        short on = 0;
                        float[] map = new float[4];
                        // map[1] reads back 50, the input high that was entered. Worked example:
                        // (12.5 - (-50)) / (50 - (-50)) × (100 - 0) + 0 = 62.5, shown as
                        // "062.500".
                        AIProtocol.GetLinearMap(io, ref cmd, 0, ref on, map);
                        // 12.5 mV of -50 ~ 50 mapped to 0 ~ 100.
                        seen.Add(on + " " + map[1] + " " + Ui.Get<Label[]>(linear, "lbMapped")[0].Text);
                        // The mapping is switched off again.
                        enable[0].Checked = false;
                        set[0].PerformClick();
                    } };
            });
            Assert.Equal(new[] { "1 50 062.500" }, seen);
        }

        [Fact]
        public void AlarmCounterLedTypeCodeAndEventLogOfThe7016D()
        {
            // The log file is named after the 7016D and today's date; deleting it first means the
            // line count covers only this run.
            string log = Document.logPath + "7016D_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
            if (File.Exists(log))
                File.Delete(log);
            CIO io = null;
            try
            {
                // Debug=1 is passed as the extra option.
                Open7016("Debug=1", f =>
                {
                    io = Ui.Get<CIO>(f, "gIO");
                    Control alarm = Ui.Get<Control>(f, "aiAlm");
                    ComboBox mode = Ui.Get<ComboBox[]>(alarm, "cboMode")[0];
                    Button set = Ui.Get<Button[]>(alarm, "btnSet")[0];
                    ListBox events = Ui.Get<ListBox>(f, "lstEvent");
                    return new Action[] {
                        delegate
                        {
                            Ui.Get<CheckBox>(f, "ckLogOption").Checked = true;
                            Tab(f, "DI0/Alarm");
                            // Channel 0 reads 12.5 mV against a high limit of 10 mV.
                            Ui.Get<TextBox[]>(alarm, "txtHigh")[0].Text = "10";
                            // Mode index 1 turns on the high alarm of channel 0.
                            mode.SelectedIndex = 1;
                            set.PerformClick();
                            Tab(f, "AI");
                            Ui.Get<RadioButton>(Ui.Get<Control>(f, "led"), "rdoHost").Checked = true;
                            Tab(f, "Configuration");
                            ComboBox type = Ui.Get<ComboBox>(f, "cboTypeCode");
                            // Type code 02 is picked by its item text, "[02] " followed by
                            // Var.gsRangeCode[2].
                            type.SelectedIndex = type.Items.IndexOf("[02] " + Var.gsRangeCode[2]);
                            Ui.Get<ComboBox>(f, "cboDataFormat").SelectedIndex = 1;
                            // One Setting click writes both the type code and data format index 1.
                            Ui.Get<Button>(f, "btnSetting").PerformClick();
                        },
                        delegate { },
                        delegate
                        {
                            byte tt = 0, cc = 0, ff = 0;
                            short ledMode = -1;
                            // Read straight from the module: with type 02 and format index 1, tt
                            // and ff read "0201".
                            Protocol.GetModuleConfig(io, ref cmd, ref tt, ref cc, ref ff);
                            AIProtocol.GetLEDConfig(io, ref cmd, ref ledMode);
                            Label[] counts = Ui.Get<Label[]>(Ui.Get<Control>(f, "diCnt"), "lbDICnt");
                            // The high-alarm label and the first alarm output button must be red,
                            // the counter above 0, and the LED mode 1.
                            seen.Add(Red(Ui.Get<Label[]>(alarm, "lbHighCh")[0]) + " " + Red(Ui.Get<Button[]>(Ui.Get<Control>(f, "doAlm"), "btnCh")[0])
                                + " " + (Convert.ToInt32(counts[0].Text) > 0) + " " + ledMode + " " + tt.ToString("X2") + ff.ToString("X2"));
                            Tab(f, "DI0/Alarm");
                            mode.SelectedIndex = 0;
                            // The alarm is switched off and the high limit goes back to 50.
                            Ui.Get<TextBox[]>(alarm, "txtHigh")[0].Text = "50";
                            set.PerformClick();
                            Tab(f, "AI");
                            Ui.Get<RadioButton>(Ui.Get<Control>(f, "led"), "rdoModule").Checked = true;
                            Tab(f, "Event Log");
                            Ui.Get<CheckBox>(f, "ckLogOption").Checked = false;
                            Ui.Get<Button>(f, "btnSaveEvent").PerformClick();
                            // When the file is missing the count becomes -1 and can never match.
                            // An empty list is rejected as well.
                            seen.Add(((File.Exists(log) ? File.ReadAllLines(log).Length : -1) == events.Items.Count && events.Items.Count > 0).ToString());
                            Ui.Get<Button>(f, "btnClear").PerformClick();
                            // After Clear the event list holds no items.
                            seen.Add(events.Items.Count.ToString());
                        } };
                });
            }
            finally
            {
                // Runs even when a step fails: COM1 is opened again at 9600, the rate of baud code
                // 6, before writing to the module directly.
                IOAPI.uart_Open(1, 9600, 8, 0, 1);
                EventCenter.doConfigEvent += delegate { };
                // Writes 0x01, 0x06, 0x00 to address 12. The assertion follows this block, so the
                // write happens before any mismatch is reported.
                Protocol.SetModuleConfig(io, ref cmd, 12, 0x01, 0x06, 0x00);
            }
            Assert.Equal(new[] { "True True True 1 0201", "True", "0" }, seen);
        }
    }
}
