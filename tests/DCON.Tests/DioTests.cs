/*
 * Checks the digital I/O screen that the main window opens for a found module. OnModule hands
 * options, the UI_DIO form choice and the test's steps to Ui.OpenModule, and Com1 builds the usual
 * port 1 option set for one address. Some tests open windows themselves through Ui.Reset, frmMain
 * and Ui.When handlers registered before the click that opens the form. Steps act on the screen
 * and read back through the form's gIO object with DIOProtocol. Changed settings are restored, in
 * a finally where a later assertion could fail first.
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
    /// The digital I/O screen (UI_DIO.dll) opened from the main window's list, on the stand-in's
    /// DIO modules.
    /// </summary>
    [Collection("Line")]
    public class DioTests : IDisposable
    {
        /// <summary>
        /// Replaced by a second window in some tests, so Dispose releases only the last one.
        /// </summary>
        private frmMain main;

        public void Dispose()
        {
            if (main != null)
                main.Dispose();
        }

        private void OnModule(string[] options, Func<Form, Action[]> steps)
        {
            // Each call replaces main; the first test calls it twice, and only the second window
            // is left for Dispose.
            main = Ui.OpenModule(options, 0, IsDio, steps);
        }

        private static bool IsDio(Form f)
        {
            return f.GetType().FullName == "LANNOTRA.UI_DIO";
        }

        private static string[] Com1(int address, string extra)
        {
            // extra is appended as the last option and is "" when unused.
            return new[] { "Port=1", "StartAddress=" + address, "EndAddress=" + address, "Timeout=50", "BaudRate=6", "N82=0", "E81=0", "O81=0", extra };
        }

        private static List<string> Tabs(Form f)
        {
            List<string> tabs = new List<string>();
            foreach (TabPage p in Ui.Get<TabControl>(f, "tabDIO").TabPages)
                tabs.Add(p.Text);
            return tabs;
        }

        /// <summary>
        /// Shows the tab with the given text, as a click on it does.
        /// </summary>
        private static void Tab(Form f, string text)
        {
            Ui.Tab(Ui.Get<TabControl>(f, "tabDIO"), text);
        }

        /// <summary>
        /// Builds one character per control in index order, "1" for a red lamp. A name that is not
        /// among the controls gives null and a NullReferenceException.
        /// </summary>
        private static string Lamps(Control parent, string prefix, int count)
        {
            string bits = string.Empty;
            for (int i = 0; i < count; i++)
                bits += parent.Controls[prefix + i].BackColor == System.Drawing.Color.Red ? "1" : "0";
            return bits;
        }

        [Fact]
        public void FoundModulesOpenTheirDioScreen()
        {
            List<string> seen = new List<string>();
            OnModule(Com1(1, ""), f => new Action[] { delegate
            {
                seen.Add(f.Text);
                seen.Add(string.Join(",", Tabs(f)));
                seen.Add(string.Join(",", ToStrings(Ui.Get<ListBox>(f, "lstAbout").Items)));
                // The 7050's firmware has the response delay, which the configuration shows.
                TextBox delay = Ui.Get<TextBox>(Ui.Get<Control>(f, "ioConfig"), "txtDelayTime");
                seen.Add(delay.Visible + " " + delay.Text);
            } });
            Assert.Equal("7050 Firmware[B109]", seen[0]);
            Assert.Equal("Configuration,DO,Host WDT,DI,DI Latch,DI Counter,About", seen[1]);
            // The delay box is visible and holds 0, the response delay the module reports.
            Assert.Equal("True 0", seen[3]);
            // Both listed assemblies must show the same version as the one holding Utility.
            string v = typeof(Utility).Assembly.GetName().Version.ToString();
            Assert.Contains("UI_DIO.dll Version :" + v, seen[2]);
            Assert.Contains("LANNOTRA.dll Version :" + v, seen[2]);

            seen.Clear();
            // Options for address 4 over Modbus RTU instead of DCON; this module opens the same
            // screen as a 7060.
            OnModule(new[] { "Port=1", "StartAddress=4", "EndAddress=4", "Timeout=50", "BaudRate=6", "DCON=0", "ModbusRTU=1", "N82=0", "E81=0", "O81=0" },
                f => new Action[] { delegate { seen.Add(f.Text + " " + string.Join(",", Tabs(f))); } });
            Assert.Equal(new[] { "7060 Firmware[B101] Configuration,DO,Host WDT,DI,DI Latch,DI Counter,About" }, seen);
        }

        [Fact]
        public void DigitalInputsOutputsLatchesAndCountersWork()
        {
            List<string> seen = new List<string>();
            OnModule(Com1(1, ""), f =>
            {
                CIO io = Ui.Get<CIO>(f, "gIO");
                Control doCtrl = Ui.Get<Control>(f, "doCtrl");
                Control latch = Ui.Get<Control>(f, "diLatch");
                CmdDebug cmd = new CmdDebug("");
                return new Action[] {
                    delegate
                    {
                        // DI0 is a pulse input; the others are 0x55.
                        seen.Add(Lamps(Ui.Get<Control>(f, "di"), "DI", 7).Substring(1));
                        Tab(f, "DO");
                        ((Button)doCtrl.Controls["DO3"]).PerformClick();
                    },
                    delegate
                    {
                        uint outputs = 0;
                        DIOProtocol.ReadDO(io, ref cmd, ref outputs);
                        // Output 3 gives lamps "00010000" and the word 0x08, bit 3.
                        seen.Add(Lamps(doCtrl, "DO", 8) + " " + outputs.ToString("X2"));
                        ((Button)doCtrl.Controls["DO3"]).PerformClick();
                        Tab(f, "DI Latch");
                        Ui.Get<Button>(latch, "btnClear").PerformClick();
                    },
                    delegate
                    {
                        // Right after the clear only the present levels are latched.
                        seen.Add(Lamps(latch, "High", 7).Substring(1) + " " + Lamps(latch, "Low", 7).Substring(1));
                        Label[] counts = Ui.Get<Label[]>(Ui.Get<Control>(f, "diCnt"), "lbDICnt");
                        // DI1 is not a pulse input, so its counter stays "0", while DI0's counter
                        // is above zero.
                        seen.Add(counts[1].Text);
                        seen.Add((Convert.ToInt32(counts[0].Text) > 0).ToString());
                        Tab(f, "DI Counter");
                        ((Button)Ui.Get<Control>(f, "diCnt").Controls["Clr0"]).PerformClick();
                        uint count = 99;
                        DIOProtocol.ReadDICnt(io, ref cmd, 0, ref count);
                        // Read directly after clearing counter 0; a pulse may arrive in between,
                        // so a count of up to 1 is accepted.
                        seen.Add((count <= 1).ToString());
                    } };
            });
            Assert.Equal(new[] { "010101", "00010000 08", "010101 101010", "0", "True", "True" }, seen);
        }

        [Fact]
        public void HostWatchdogTimesOutAndItsStatusClears()
        {
            List<string> seen = new List<string>();
            OnModule(Com1(1, ""), f =>
            {
                Control wdt = Ui.Get<Control>(f, "wdt");
                return new Action[] {
                    delegate
                    {
                        Tab(f, "Host WDT");
                        Ui.Get<CheckBox>(wdt, "ckEnable").Checked = true;
                        // The two empty steps that follow give the timeout time to expire before
                        // the status is read.
                        Ui.Get<NumericUpDown>(wdt, "txtTimeout").Value = 3;
                        Ui.Get<Button>(wdt, "btnSet").PerformClick();
                    },
                    delegate { },
                    delegate { },
                    delegate
                    {
                        seen.Add(Ui.Get<Label>(wdt, "lbStatus").Text);
                        Ui.Get<CheckBox>(wdt, "ckEnable").Checked = false;
                        Ui.Get<Button>(wdt, "btnSet").PerformClick();
                        // The watchdog is switched off before the status is cleared, so the last
                        // step can read "Normal".
                        Ui.Get<Button>(wdt, "btnClearStatus").PerformClick();
                    },
                    delegate { seen.Add(Ui.Get<Label>(wdt, "lbStatus").Text); } };
            });
            Assert.Equal(new[] { "Host WDT Status: Timeout", "Host WDT Status: Normal" }, seen);
        }

        [Fact]
        public void NewConfigurationIsTakenAndFoundByANewSearch()
        {
            OnModule(Com1(1, ""), f =>
            {
                Control config = Ui.Get<Control>(f, "ioConfig");
                return new Action[] { delegate
                {
                    Ui.Get<NumericUpDown>(config, "txtAddress").Value = 9;
                    Ui.Get<ComboBox>(config, "cboBaudrate").SelectedIndex = 3;
                    // A new baud rate ends with a report and the screen closes.
                    Ui.OnMessageBox(new List<string>());
                    Ui.Get<Button>(f, "btnSetting").PerformClick();
                } };
            });
            // Released before a new window is built, since the screen closed after the change.
            main.Dispose();
            try
            {
                // The search now runs at the new address 9 and baud option 7; the row shows 19200.
                Ui.Reset("Port=1", "StartAddress=9", "EndAddress=9", "Timeout=50", "BaudRate=7", "N82=0", "E81=0", "O81=0");
                main = new frmMain();
                main.Show();
                Ui.Click(Ui.Get<ToolBar>(main, "searchBar"), "startsearch");
                ListViewItem row = Ui.Get<ListView>(main, "lstV").Items[0];
                Assert.Equal("7050 9[9h] 19200", row.Text + " " + row.SubItems[1].Text + " " + row.SubItems[2].Text);
            }
            finally
            {
                // Runs even when the search assertion fails. It opens port 1 at 19200 itself and
                // sends address 9 the configuration the other tests expect, so they find the
                // module at address 1 again.
                CIO io = new CIO();
                io.usePort = 1;
                io.netAddress = 9;
                io.useBaudrate = 7;
                io.retry = 1;
                io.useTimeout = 100;
                IOAPI.uart_Open(1, 19200, 8, 0, 1);
                CmdDebug cmd = new CmdDebug("");
                Protocol.SetModuleConfig(io, ref cmd, 1, 0x40, 0x06, 0);
            }
        }

        [Fact]
        public void RefusedSettingIsReportedAndTheScreenCloses()
        {
            List<string> shown = new List<string>();
            bool closed = false;
            OnModule(new[] { "Port=2", "StartAddress=1", "EndAddress=1", "Timeout=50", "BaudRate=6", "N81=0", "N82=0", "O81=0" }, f =>
            {
                // The flag is set from the Closed event because the steps end with the screen
                // already gone.
                f.Closed += delegate { closed = true; };
                return new Action[] { delegate
                {
                    Ui.Get<ComboBox>(Ui.Get<Control>(f, "ioConfig"), "cboBaudrate").SelectedIndex = 3;
                    Ui.OnMessageBox(shown);
                    Ui.Get<Button>(f, "btnSetting").PerformClick();
                } };
            });
            Assert.True(closed);
            // Exactly one message box, the response error followed by the communication hint text.
            Assert.Equal(new[] { " (Response Error): " + Var.communicationConfigInfo }, shown);
        }

        [Fact]
        public void EventLogIsSavedAndCleared()
        {
            // Deleted first so the line count checked against the list belongs to this run.
            string log = Document.logPath + "7050_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
            if (File.Exists(log))
                File.Delete(log);
            List<string> seen = new List<string>();
            OnModule(Com1(1, "Debug=1"), f => new Action[] {
                delegate
                {
                    Tab(f, "Event Log");
                    Ui.Get<CheckBox>(f, "ckLogOption").Checked = true;
                },
                delegate
                {
                    Ui.Get<CheckBox>(f, "ckLogOption").Checked = false;
                    Ui.Get<Button>(f, "btnSaveEvent").PerformClick();
                    seen.Add(Ui.Get<ListBox>(f, "lstEvent").Items.Count.ToString());
                    Ui.Get<Button>(f, "btnClear").PerformClick();
                    seen.Add(Ui.Get<ListBox>(f, "lstEvent").Items.Count.ToString());
                } });
            // The list must have held events, or the line-count check would pass on an empty file.
            Assert.NotEqual("0", seen[0]);
            Assert.Equal("0", seen[1]);
            Assert.Equal(Convert.ToInt32(seen[0]), File.ReadAllLines(log).Length);
        }

        [Fact]
        public void OfflineSlotConfigurationIsSaved()
        {
            // No options at all: the slot screen is opened from the toolbar, not through a search.
            Ui.Reset();
            main = new frmMain();
            main.Show();
            string file = Path.Combine(Line.RunDir, "87Pn-dio.ini");
            // Registered before the "ru_offline" click below opens the slot screen.
            Ui.When<frm87Pn>(d =>
            {
                // Slot index 2 is written as section "[R2 Configurations]".
                ComboBox slot = Ui.Get<ComboBox[]>(d, "cboSlot")[2];
                slot.SelectedIndex = slot.Items.IndexOf("87054");
                // Registered before the btnConfig click that opens the DIO screen for that slot.
                Ui.When(IsDio, f =>
                {
                    Ui.Get<NumericUpDown>(Ui.Get<Control>(f, "ioConfig"), "txtAddress").Value = 9;
                    Ui.Get<TextBox>(Ui.Get<Control>(f, "iniCtrl"), "txtComment").Text = "line 2";
                    Ui.Get<Button>(f, "btnSetting").PerformClick();
                    Ui.Get<Button>(f, "btnExit").PerformClick();
                });
                Ui.Get<Button[]>(d, "btnConfig")[2].PerformClick();
                Ui.Get<TextBox>(d, "txtFile").Text = file;
                Ui.Get<Button>(d, "btnSave").PerformClick();
                d.Close();
            });
            Ui.Click(Ui.Get<ToolBar>(main, "searchBar"), "ru_offline");
            Assert.Equal(new[] { "[R2 Configurations]", "ID=87054", "Firmware=0000h", "MODULE_CONFIG=2509400A00", "; line 2" }, File.ReadAllLines(file));
        }

        /// <summary>
        /// Turns a control's item collection into strings; a null item throws
        /// NullReferenceException.
        /// </summary>
        private static List<string> ToStrings(System.Collections.IEnumerable items)
        {
            List<string> list = new List<string>();
            foreach (object o in items)
                list.Add(o.ToString());
            return list;
        }
    }
}
