/*
 * Drives the encoder screen for the module at COM1 address 14 and checks what it shows against
 * values read straight from the module. Each test passes Open a function that receives the encoder
 * form and returns an array of steps. Every step adds its observations to the shared seen list,
 * and one Assert.Equal compares the whole list at the end, so both the values and their order
 * matter. The CFProtocol calls use the screen's own gIO object and the cmd field, so settings made
 * through the controls can be read back without going through the screen. Whatever a test changes
 * is put back in a later step or a later Open.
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
    /// The encoder screen (UI_Encoder.dll) on the stand-in's 7083 (COM1 address 14), whose
    /// channel 0 counts 200 and channel 1 50 a second.
    /// </summary>
    [Collection("Line")]
    public class EncoderTests : IDisposable
    {
        /// <summary>
        /// Holds the window from the latest Open. Open and Dispose both dispose it, so no window
        /// from this class outlives a reopening or a test.
        /// </summary>
        private frmMain main;
        /// <summary>
        /// Collects observations from every step in the order they were taken.
        /// </summary>
        private readonly List<string> seen = new List<string>();
        /// <summary>
        /// Passed by ref to every CFProtocol call, so all calls in one test share this one object.
        /// </summary>
        private CmdDebug cmd = new CmdDebug("");

        /// <summary>
        /// xUnit calls this after each test on that test's own instance, closing the window the
        /// last Open left.
        /// </summary>
        public void Dispose()
        {
            if (main != null)
                main.Dispose();
        }

        /// <summary>
        /// Opens the module with fixed port, address, timeout and baud settings plus one extra
        /// setting, which becomes an empty entry when a test passes "". The form is picked by its
        /// full type name. Any earlier window is disposed first, so a second Open gets a fresh
        /// screen that reads its values from the module again.
        /// </summary>
        private void Open(string extra, Func<Form, Action[]> steps)
        {
            if (main != null)
                main.Dispose();
            main = Ui.OpenModule(new[] { "Port=1", "StartAddress=14", "EndAddress=14", "Timeout=50", "BaudRate=6", "N82=0", "E81=0", "O81=0", extra },
                0, f => f.GetType().FullName == "LANNOTRA.frmEncoder", steps);
        }

        /// <summary>
        /// Tests call this before they use the per-channel mode, preset, reset and latch controls.
        /// </summary>
        private static void Encoder(Form f)
        {
            Ui.Get<TabControl>(f, "tabEncoder").SelectedIndex = 1;
        }

        [Fact]
        public void FoundEncoderShowsCountsThatMove()
        {
            // Channel 0's count at the first step. The third step only checks that the later count
            // is larger, because channel 0 counts 200 a second and the exact value depends on
            // timing.
            long first = 0;
            Open("", f => new Action[] {
                delegate
                {
                    seen.Add(f.Text);
                    first = long.Parse(Ui.Get<TextBox>(f, "txtEncoder0").Text);
                },
                delegate { },
                delegate { seen.Add((long.Parse(Ui.Get<TextBox>(f, "txtEncoder0").Text) > first).ToString()); } });
            // The title comes first, then the comparison; a count that had not risen would record
            // False.
            Assert.Equal(new[] { "7083 Firmware[A102]", "True" }, seen);
        }

        [Fact]
        public void ModeXorBatteryAndPresetAreWrittenAndReadBack()
        {
            Open("", f =>
            {
                // The screen's own IO object, so the direct reads below go over the same
                // connection the screen uses.
                CIO io = Ui.Get<CIO>(f, "gIO");
                // Records the four mode bytes read for channel 1, joined without separators, next
                // to what the mode box and XOR box show, so screen and module are compared in one
                // entry.
                Action read = delegate
                {
                    byte[] mode = new byte[4];
                    CFProtocol.GetEncoderMode_CF(io, ref cmd, 1, mode, new byte[4]);
                    seen.Add(string.Join("", mode) + " " + Ui.Get<ComboBox>(f, "cboEncoderMode1").Text + " " + Ui.Get<CheckBox>(f, "ckXOR1").Checked);
                };
                return new Action[] {
                    delegate
                    {
                        Encoder(f);
                        // Mode index 3 appears as A/B Phase in the first read. The XOR and battery
                        // backup boxes are clicked rather than set, so clicking them again in the
                        // next step puts them back.
                        Ui.Get<ComboBox>(f, "cboEncoderMode1").SelectedIndex = 3;
                        Ui.ClickOn(Ui.Get<CheckBox>(f, "ckXOR1"));
                        Ui.ClickOn(Ui.Get<CheckBox>(f, "ckEnBBackup1"));
                        Ui.Get<TextBox>(f, "txtPreset1").Text = "777";
                        // Writes 777 as channel 1's preset; the second Open checks that it was
                        // kept.
                        Ui.ClickOn(Ui.Get<Button>(f, "btnSetPreset1"));
                    },
                    delegate
                    {
                        read();
                        // Index 1 (CW/CCW) and the second clicks on the two check boxes put
                        // channel 1 back.
                        Ui.Get<ComboBox>(f, "cboEncoderMode1").SelectedIndex = 1;
                        Ui.ClickOn(Ui.Get<CheckBox>(f, "ckXOR1"));
                        Ui.ClickOn(Ui.Get<CheckBox>(f, "ckEnBBackup1"));
                        // A negative preset is refused with a message, from the screen and from the main window.
                        Func<Form, bool> box = g => g.GetType().Name == "MessageBoxForm";
                        // Handles two message boxes in turn. The first handler records and closes
                        // the screen's box and only then registers the second handler, so the main
                        // window's box is recorded after it.
                        Ui.When(box, g => { seen.Add(g.Text); g.Close(); Ui.When(box, h => { seen.Add(h.Text); h.Close(); }); });
                        Ui.Get<TextBox>(f, "txtPreset1").Text = "-5";
                        // The expected list holds no exception name, so the test fails if the
                        // refused preset makes the click throw.
                        try
                        {
                            Ui.ClickOn(Ui.Get<Button>(f, "btnSetPreset1"));
                        }
                        catch (Exception e)
                        {
                            seen.Add(e.GetBaseException().GetType().Name);
                        }
                    },
                    read };
            });
            // The preset is read when the screen opens.
            Open("", f => new Action[] { delegate { seen.Add(Ui.Get<TextBox>(f, "txtPreset1").Text); } });
            // 777 rather than -5 shows that the refused preset left the module's value unchanged.
            Assert.Equal(new[] { "1111 A/B Phase True", "Exception at SetChPreset", "Exception at SetChPreset", "1000 CW/CCW False", "777" }, seen);
        }

        [Fact]
        public void LatchedCountsAreReadSynchronously()
        {
            Open("", f =>
            {
                CIO io = Ui.Get<CIO>(f, "gIO");
                ComboBox option = Ui.Get<ComboBox>(f, "cboSyncOption");
                return new Action[] {
                    delegate
                    {
                        Encoder(f);
                        // Latches the counts, then option 1 makes the screen show the latched
                        // values. The empty step that follows puts one step between this change
                        // and the check.
                        Ui.ClickOn(Ui.Get<Button>(f, "btnLatchSyncVal"));
                        option.SelectedIndex = 1;
                    },
                    delegate { },
                    delegate
                    {
                        int latched = 0;
                        // Reads channel 0's latched count straight from the module. Channel 0
                        // counts 200 a second, so equal values show the box holds the latched
                        // count rather than the running one.
                        CFProtocol.GetSync_Encode(io, ref cmd, 0, ref latched);
                        seen.Add((Ui.Get<TextBox>(f, "txtEncoder0").Text == latched.ToString()).ToString());
                        // Sets the option back to 0.
                        option.SelectedIndex = 0;
                    } };
            });
            Assert.Equal(new[] { "True" }, seen);
        }

        [Fact]
        public void ResetStartsTheChannelCountAgainFromZero()
        {
            Open("", f => new Action[] {
                delegate
                {
                    Encoder(f);
                    // Resets channel 1 one step before the read.
                    Ui.ClickOn(Ui.Get<Button>(f, "btnReset1"));
                },
                delegate
                {
                    int count = -1;
                    // Reads channel 1's count directly from the module.
                    CFProtocol.GetCounter_Freq_CF(Ui.Get<CIO>(f, "gIO"), ref cmd, 1, 2, ref count);
                    // 50 counts a second, read well under a second after the reset.
                    seen.Add((count < 50).ToString());
                } });
            Assert.Equal(new[] { "True" }, seen);
        }

        [Fact]
        public void EncoderEventLogIsSavedAndCleared()
        {
            // The file name is the module name plus today's date. Deleting it first means the
            // File.Exists check below proves the save created it.
            string log = Document.logPath + "7083_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
            if (File.Exists(log))
                File.Delete(log);
            // Debug=1 is passed as the extra setting for this test only.
            Open("Debug=1", f =>
            {
                ListBox events = Ui.Get<ListBox>(f, "lstEvent");
                return new Action[] {
                    delegate
                    {
                        // Logging stays on while the latch click and the time until the next step
                        // add events.
                        Ui.Get<CheckBox>(f, "ckLogOption").Checked = true;
                        Encoder(f);
                        Ui.ClickOn(Ui.Get<Button>(f, "btnLatchSyncVal"));
                    },
                    delegate
                    {
                        TabControl tabs = Ui.Get<TabControl>(f, "tabEncoder");
                        tabs.SelectedIndex = tabs.TabPages.Count - 2;
                        // Logging is turned off before saving, so the list cannot grow between the
                        // save and the line count.
                        Ui.Get<CheckBox>(f, "ckLogOption").Checked = false;
                        Ui.ClickOn(Ui.Get<Button>(f, "btnSaveEvent"));
                        // True only if the file exists, has one line per list entry and the list
                        // is not empty, so an empty save cannot pass.
                        seen.Add((File.Exists(log) && File.ReadAllLines(log).Length == events.Items.Count && events.Items.Count > 0).ToString());
                        Ui.ClickOn(Ui.Get<Button>(f, "btnClear"));
                        // Expected to be 0 after Clear.
                        seen.Add(events.Items.Count.ToString());
                    } };
            });
            Assert.Equal(new[] { "True", "0" }, seen);
        }
    }
}
