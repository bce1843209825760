/*
 * Drives the main window of the utility through its toolbar, text boxes and dialogs, and checks
 * what it lists and shows against the modules served by DeviceSim.exe. Each test calls Open first,
 * which builds and shows a new frmMain, and Dispose disposes that window after the test. Steps
 * meant for a dialog or a message box are written before the click that brings it up. The found
 * modules are read back as text rows joined with "|".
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
    /// The jobs of the main window, run against the device stand-in (stubs/devices.txt).
    /// </summary>
    [Collection("Line")]
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// Set by Open; it stays null when a test fails before opening, which is why Dispose checks
        /// it.
        /// </summary>
        private frmMain main;

        /// <summary>
        /// The options are passed on before the window is built. DoEvents then handles the messages
        /// that Show queued, so the window's start-up work is done before the test reads its
        /// controls.
        /// </summary>
        private frmMain Open(params string[] options)
        {
            Ui.Reset(options);
            main = new frmMain();
            main.Show();
            Application.DoEvents();
            return main;
        }

        public void Dispose()
        {
            if (main != null)
                main.Dispose();
        }

        /// <summary>
        /// Each row is the item text followed by every subitem, joined by "|"; an empty subitem
        /// shows up as "||", as in the expected rows.
        /// </summary>
        private List<string> Rows()
        {
            List<string> rows = new List<string>();
            foreach (ListViewItem item in Ui.Get<ListView>(main, "lstV").Items)
            {
                string row = item.Text;
                for (int i = 1; i < item.SubItems.Count; i++)
                    row += "|" + item.SubItems[i].Text;
                rows.Add(row);
            }
            return rows;
        }

        private void Search()
        {
            Ui.Click(Ui.Get<ToolBar>(main, "searchBar"), "startsearch");
        }

        [Fact]
        public void StartShowsVersionTitleToolbarAndSavedRange()
        {
            Open("Port=1", "StartAddress=2", "EndAddress=9");
            Assert.Equal("DCON Utility Pro CE V " + main.assemVer, main.Text);
            // The search toolbar carries nine buttons.
            Assert.Equal(9, Ui.Get<ToolBar>(main, "searchBar").Buttons.Count);
            Assert.Equal("2", Ui.Get<TextBox>(main, "txtStart").Text);
            Assert.Equal("9", Ui.Get<TextBox>(main, "txtEnd").Text);
        }

        [Fact]
        public void ComPortOptionsAreSavedAndShownAgain()
        {
            Open("Port=1");
            Ui.When<ComportOption>(d =>
            {
                ComboBox ports = Ui.Get<ComboBox>(d, "cboComport");
                ports.SelectedIndex = ports.Items.IndexOf("COM2");
                Ui.Get<CheckBox>(d, "baud10").Checked = false;
                Ui.Get<CheckBox>(d, "baud7").Checked = true;
                Ui.Get<CheckBox>(d, "rtu").Checked = true;
                Ui.Get<CheckBox>(d, "check1").Checked = true;
                Ui.Get<CheckBox>(d, "e81").Checked = false;
                Ui.Get<TextBox>(d, "txtTimeout").Text = "300";
                Ui.Get<Button>(d, "btnOK").PerformClick();
            });
            // The dialog steps written above act on the dialog that this click opens.
            Ui.Click(Ui.Get<ToolBar>(main, "searchBar"), "comport");

            string shown = null;
            Ui.When<ComportOption>(d =>
            {
                // Bools become "True" or "False", and those joined directly have no space between
                // them, so baud7 checked and baud10 unchecked read "TrueFalse".
                shown = Ui.Get<ComboBox>(d, "cboComport").Text + " " + Ui.Get<TextBox>(d, "txtTimeout").Text
                    + " " + Ui.Get<CheckBox>(d, "baud7").Checked + Ui.Get<CheckBox>(d, "baud10").Checked
                    + " " + Ui.Get<CheckBox>(d, "rtu").Checked + Ui.Get<CheckBox>(d, "check1").Checked + Ui.Get<CheckBox>(d, "e81").Checked;
                d.Close();
            });
            Ui.Click(Ui.Get<ToolBar>(main, "searchBar"), "comport");
            Assert.Equal("COM2 300 TrueFalse TrueTrueFalse", shown);

            // A restart reads the saved file.
            Utility.sOption = new SearchComportOption();
            // sOption is replaced before Init, so the values below can only come from what the
            // dialog saved.
            Utility.Init();
            SearchComportOption o = Utility.sOption;
            // Port COM2 comes back as 2, the timeout text "300" as 300, and the three framing
            // boxes as useRTU, needChecksum and useEven.
            Assert.Equal(new object[] { (short)2, (short)300, true, true, false }, new object[] { o.portNumber, o.useTimeout, o.useRTU, o.needChecksum, o.useEven });
            // The saved rates come back as short codes 7 then 6; code 10, unchecked in the dialog,
            // is absent.
            Assert.Equal(new short[] { 7, 6 }, o.baudrate.ToArray(typeof(short)));
        }

        [Fact]
        public void SerialSearchListsEachModuleOnce()
        {
            // Two baud codes, both checksum states, and both DCON and Modbus RTU are searched, so
            // a module can answer more than one probe, yet it must appear only once.
            Open("Port=1", "StartAddress=0", "EndAddress=5", "Timeout=40", "BaudRate=8,6",
                "NoChecksum=1", "NeedChecksum=1", "DCON=1", "ModbusRTU=1");
            Search();
            List<string> rows = Rows();
            // Sorting makes the comparison independent of the order in which the probes found the
            // modules.
            rows.Sort();
            Assert.Equal(new[] {
                "7015|3[3h]|38400|Disabled|N81||[DCON]6 RTD input",
                "7017|2[2h]|9600|Enabled|N81||[DCON]8 AI",
                "7050|1[1h]|9600|Disabled|N81||[DCON]7 DI, 8 DO",
                "7060|4[4h]|9600|Disabled|N81||[Modbus RTU]4 DI, 4 relay output" }, rows);
            // The progress bar is back at 0 once the search ends.
            Assert.Equal(0, Ui.Get<ProgressBar>(main, "pBar").Value);

            // A range without modules ends with an empty list.
            Ui.Get<TextBox>(main, "txtStart").Text = "30";
            Ui.Get<TextBox>(main, "txtEnd").Text = "32";
            Search();
            // The rows of the previous search are gone as well.
            Assert.Empty(Rows());

            // An address that is not a number is reported and searches nothing.
            List<string> shown = new List<string>();
            Ui.OnMessageBox(shown);
            Ui.Activate(main);
            Ui.Get<TextBox>(main, "txtStart").Text = "";
            // An empty start text cannot be read as an address: exactly one message comes up and
            // nothing is listed.
            Search();
            Assert.Single(shown);
            Assert.StartsWith("Address Format Error: ", shown[0]);
        }

        [Fact]
        public void SerialSearchShowsEachFraming()
        {
            // Unlike the module screen tests, N82, E81 and O81 are not switched off here. Each
            // module is found at its own rate and framing: 7015 at 115200 N82, 7017 at 19200 O81
            // and 7050 at 9600 E81. With the previous test, baud codes 6, 7, 8 and 10 show as
            // 9600, 19200, 38400 and 115200.
            Open("Port=2", "StartAddress=1", "EndAddress=3", "Timeout=40", "BaudRate=10,7,6");
            Search();
            List<string> rows = Rows();
            rows.Sort();
            Assert.Equal(new[] {
                "7015|3[3h]|115200|Disabled|N82||[DCON]6 RTD input",
                "7017|2[2h]|19200|Disabled|O81||[DCON]8 AI",
                "7050|1[1h]|9600|Disabled|E81||[DCON]7 DI, 8 DO" }, rows);
        }

        [Fact]
        public void StopSearchStopsItAndResetsProgress()
        {
            Open("Port=1", "StartAddress=0", "EndAddress=255", "Timeout=40", "BaudRate=10,6");
            int probes = 0;
            // Counts every status update of the search; the full range 0 to 255 with two rates
            // would take far more probes than three.
            EventCenter.SearchingEvent += delegate
            {
                // The third probe's status update lets the Stop click through.
                if (++probes == 3)
                    Ui.Click(Ui.Get<ToolBar>(main, "searchBar"), "stopsearch");
            };
            Search();
            // Exactly three probes ran, so no probe followed the Stop click, and no module got
            // listed in that time.
            Assert.Equal(3, probes);
            Assert.Equal(0, Ui.Get<ProgressBar>(main, "pBar").Value);
            Assert.Empty(Rows());
        }

        [Fact]
        public void BackplaneSearchOfWP9000ListsEachSlot()
        {
            // With port 0 the search covers slots: the end field shows 8 and the rows are named
            // Slot0 to Slot7.
            Open("Port=0", "Timeout=40");
            Assert.Equal("8", Ui.Get<TextBox>(main, "txtEnd").Text);
            Search();
            // Cards listed as [8KIO] show "-" for baud rate, checksum and framing.
            Assert.Equal(new[] {
                "87017|Slot0|115200|Disabled|N81||[DCON]8 AI",
                "8041|Slot1|-|-|-||[8KIO]32 DO",
                "87054|Slot2|115200|Disabled|N81||[DCON]8 DI, 8 DO",
                "87017Z|Slot3|115200|Disabled|N81||[DCON]10 differential / 20 single-ended AI",
                "87016|Slot4|115200|Disabled|N81||[DCON]2 strain gauge input, excitation output, 1 DI, 2 DO, alarms",
                "8093|Slot5|-|-|-||[8KIO]3 encoder counters (I-8093W card)",
                "8014|Slot6|-|-|-||[8KIO]16/8 channel analog input (I-8014W card)",
                "9028|Slot7|-|-|-||[DCON]8 channel analog output (I-9028W card)" }, Rows());

            // Basic I/O without a configuration screen.
            List<string> shown = new List<string>();
            Ui.OnMessageBox(shown);
            // Selecting the 8041 row is enough to bring up the notice; no configuration screen
            // opens for it.
            Ui.Get<ListView>(main, "lstV").Items[1].Selected = true;
            Assert.Equal(new[] { "Notication: Does not support 8041 Configuration function" }, shown);
        }

        [Fact]
        public void BackplaneSearchOfWP5231FindsTheXVBoard()
        {
            string data = Path.Combine(Line.RunDir, "wp5231.txt");
            // A copy of the data file in which only the controller name differs.
            File.WriteAllText(data, File.ReadAllText(Line.DataFile).Replace("name=WP9000-CE7", "name=WP5231-CE7"));
            // DeviceSim.exe was started with devices.txt on its command line and does not see
            // variables set in this process afterwards. Whatever picks up the copy reads the
            // variable inside this test process.
            Environment.SetEnvironmentVariable("DCON_SIM_DATA", data);
            try
            {
                Open("Port=0", "Timeout=40");
                // The controller name comes from the copy, and with it the search finds the XV107
                // board at address 1 under Modbus RTU.
                Assert.Equal("WP5231-CE7", Utility.PacName);
                Search();
                Assert.Equal(new[] { "XV107|1[1h]|115200|Disabled|N81||[Modbus RTU]8 DI, 8 DO" }, Rows());
            }
            finally
            {
                // Restored even when an assertion fails, so later tests read the default data file
                // again.
                Environment.SetEnvironmentVariable("DCON_SIM_DATA", Line.DataFile);
            }
        }

        [Fact]
        public void AboutShowsTheVersionsOfTheFourParts()
        {
            Open();
            List<string> shown = new List<string>();
            Ui.OnMessageBox(shown);
            Ui.Click(Ui.Get<ToolBar>(main, "searchBar"), "about");
            // All four parts are expected to carry the same version as the assembly of Utility.
            string v = typeof(Utility).Assembly.GetName().Version.ToString();
            // Every part sits on its own line after a tab, under one heading, in a single message.
            Assert.Equal(new[] { "Related DLL Version: PlatForm.dll Version :\t" + v + "\nIOModule.dll Version :\t" + v
                + "\nCommIO.dll Version :\t" + v + "\nUtility.dll Version :\t" + v }, shown);
        }

        [Fact]
        public void OfflineConfigurationOf87PnSavesEachSlot()
        {
            Open();
            string file = Path.Combine(Line.RunDir, "87Pn.ini");
            Ui.When<frm87Pn>(d =>
            {
                // cboSlot is the array of slot boxes; only slots 0 and 3 are given a module.
                ComboBox[] slots = Ui.Get<ComboBox[]>(d, "cboSlot");
                slots[0].SelectedIndex = slots[0].Items.IndexOf("87017");
                slots[3].SelectedIndex = slots[3].Items.IndexOf("87054");
                Ui.Get<TextBox>(d, "txtFile").Text = file;
                Ui.Get<Button>(d, "btnSave").PerformClick();
                d.Close();
            });
            Ui.Click(Ui.Get<ToolBar>(main, "searchBar"), "ru_offline");
            // Only the slots that were given a module get a section, named R plus the slot number,
            // each with Firmware=0000h and the same MODULE_CONFIG text.
            Assert.Equal(new[] {
                "[R0 Configurations]", "ID=87017", "Firmware=0000h", "MODULE_CONFIG=2500000A00",
                "[R3 Configurations]", "ID=87054", "Firmware=0000h", "MODULE_CONFIG=2500000A00" }, File.ReadAllLines(file));
        }

        [Fact]
        public void MissingToolDllIsReported()
        {
            Open();
            List<string> shown = new List<string>();
            Ui.OnMessageBox(shown);
            // Logger.dll is not in the program folder, so the click shows one message that starts
            // with the load failure.
            Ui.Click(Ui.Get<ToolBar>(main, "searchBar"), "logger");
            Assert.Single(shown);
            Assert.StartsWith("Can not load Logger.dll: ", shown[0]);
        }
    }
}
