/*
 * Checks the analog output card screen for the card in backplane slot 7. Write fills one channel's
 * row and clicks the button on tabAO whose Tag is that channel. WriteValues fills all eight
 * power-on and safe rows before a single write, and Status reads the status label after an action.
 * Tests write the old values back in a later step or a second Open. The watchdog test builds its
 * steps before the form exists and reaches the form through a captured variable.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DCON_Utility;
using Xunit;

namespace DCON.Tests
{
    /// <summary>
    /// The analog output card screen (UI_I9028W.dll) on the card in backplane slot 7. What a test
    /// writes to the card is set back.
    /// </summary>
    [Collection("Line")]
    public class I9028WTests : IDisposable
    {
        private frmMain main;
        private readonly List<string> seen = new List<string>();

        /// <summary>
        /// xUnit calls this after each test, closing the last window.
        /// </summary>
        public void Dispose()
        {
            if (main != null)
                main.Dispose();
        }

        private void Open(Func<Form, Action[]> steps)
        {
            if (main != null)
                main.Dispose();
            // Port 0 and slot 7; the form is picked by its full type name.
            main = Ui.OpenModule(new[] { "Port=0", "Timeout=40" }, 7, f => f.GetType().FullName == "LANNOTRA.frmI9028W", steps);
        }

        private static void Show(Form f, string tab)
        {
            Ui.Tab(Ui.Get<TabControl>(f, "tabI9028W"), tab);
        }

        private static string Status(Form f)
        {
            return Ui.Get<Label>(f, "lbStatus").Text;
        }

        /// <summary>Writes channel ch's output with the Write button of its row.</summary>
        private static void Write(Form f, int ch, int gain, string hex)
        {
            // Gain and hex text are set before the click, so the button writes the values just
            // entered.
            Ui.Get<ComboBox[]>(f, "cboGain")[ch].SelectedIndex = gain;
            Ui.Get<TextBox[]>(f, "txtValue")[ch].Text = hex;
            // Every button on tabAO is checked, and only the one whose Tag equals ch is clicked,
            // so each row's button must carry its channel number as Tag.
            foreach (Control c in Ui.Get<TabPage>(f, "tabAO").Controls)
            {
                if (c is Button && (int)c.Tag == ch)
                    ((Button)c).PerformClick();
            }
        }

        /// <summary>Writes channel 0's power-on and channel 1's safe value, the others 0 at +/-10V.</summary>
        private static void WriteValues(Form f, string powerOn0, int safeGain1, string safe1)
        {
            // All eight rows are filled, so the one click also writes 0 at gain index 0 to every
            // channel except the two given.
            for (int ch = 0; ch < 8; ch++)
            {
                Ui.Get<ComboBox[]>(f, "cboPowerOnGain")[ch].SelectedIndex = 0;
                Ui.Get<TextBox[]>(f, "txtPowerOn")[ch].Text = ch == 0 ? powerOn0 : "0";
                Ui.Get<ComboBox[]>(f, "cboSafeGain")[ch].SelectedIndex = ch == 1 ? safeGain1 : 0;
                Ui.Get<TextBox[]>(f, "txtSafe")[ch].Text = ch == 1 ? safe1 : "0";
            }
            Ui.Get<Button>(f, "btnWriteValues").PerformClick();
        }

        [Fact]
        public void CardInItsSlotShowsVersions()
        {
            Open(f => new Action[] { delegate { seen.Add(f.Text); } });
            Assert.Equal(new[] { "I-9028 at slot 7, Lib Version [0100], Firmware [0105]" }, seen);
        }

        [Fact]
        public void OutputWrittenAtAGainIsReadBack()
        {
            Open(f => new Action[] {
                delegate
                {
                    // Gain index 3 is 0~5V. Hex 4000 goes to channel 1, and the status reads OK.
                    Write(f, 1, 3, "4000");
                    seen.Add(Status(f));
                    // 12G4 is not hex, so the status names the value. The expected list has no
                    // readback for channel 2.
                    Write(f, 2, 0, "12G4");
                    seen.Add(Status(f));
                },
                delegate
                {
                    // The readback box shows the range and the value written one step earlier.
                    seen.Add(Ui.Get<TextBox[]>(f, "txtReadBack")[1].Text);
                    // Writes 0 at gain index 0 to channel 1 again.
                    Write(f, 1, 0, "0");
                } });
            Assert.Equal(new[] { "OK", "Invalid hex value: 12G4", "0~5V 4000" }, seen);
        }

        [Fact]
        public void PowerOnTypeAndValuesAndSafeValuesAreReadBack()
        {
            Open(f => new Action[] { delegate
            {
                Show(f, "Power On / Safe");
                // Index 1 reads back as Last output. The type has its own button and is written
                // before the values.
                Ui.Get<ComboBox>(f, "cboPowerOnType").SelectedIndex = 1;
                Ui.Get<Button>(f, "btnPowerOnType").PerformClick();
                // Channel 0's power-on value is 2000, and channel 1's safe value is 1000 at 0~5V.
                WriteValues(f, "2000", 3, "1000");
            } });
            // A new screen reads them from the card.
            Open(f => new Action[] { delegate
            {
                // Taken before any change, so it shows what the new screen read from the card when
                // it opened.
                seen.Add(Ui.Get<ComboBox>(f, "cboPowerOnType").Text + " " + Ui.Get<TextBox[]>(f, "txtPowerOn")[0].Text + " " +
                         Ui.Get<ComboBox[]>(f, "cboSafeGain")[1].Text + " " + Ui.Get<TextBox[]>(f, "txtSafe")[1].Text);
                Show(f, "Power On / Safe");
                // Sets the type back to index 0 and writes zeros at gain index 0 to every row.
                Ui.Get<ComboBox>(f, "cboPowerOnType").SelectedIndex = 0;
                Ui.Get<Button>(f, "btnPowerOnType").PerformClick();
                WriteValues(f, "0", 0, "0");
            } });
            Assert.Equal(new[] { "Last output 2000 0~5V 1000" }, seen);
        }

        [Fact]
        public void WatchdogSettingsAreReadBackAndItsTimeoutShows()
        {
            // The steps are gathered before Open, because the form is only known once Open calls
            // the function at the end. That function sets screen before any step reads it.
            List<Action> steps = new List<Action>();
            Form screen = null;
            steps.Add(delegate
            {
                Show(screen, "Watchdog");
                // Enables the watchdog with a timeout of 1500.
                Ui.Get<CheckBox>(screen, "ckWDT").Checked = true;
                Ui.Get<TextBox>(screen, "txtTimeout").Text = "1500";
                Ui.Get<Button>(screen, "btnSetWDT").PerformClick();
            });
            // Checked one step after enabling, before the timeout has run out.
            steps.Add(delegate { seen.Add(Ui.Get<Label>(screen, "lbWDTStatus").Text); });
            // Not refreshed, it times out after 1.5 s.
            for (int n = 0; n < 8; n++)
                steps.Add(delegate { });
            steps.Add(delegate
            {
                seen.Add(Ui.Get<Label>(screen, "lbWDTStatus").Text);
                // The box is emptied first, so a 1500 after btnReadWDT can only have come from the
                // card.
                Ui.Get<TextBox>(screen, "txtTimeout").Text = "";
                Ui.Get<Button>(screen, "btnReadWDT").PerformClick();
                seen.Add(Ui.Get<CheckBox>(screen, "ckWDT").Checked + " " + Ui.Get<TextBox>(screen, "txtTimeout").Text);
                // Refreshing clears the timeout, as the next step's No timeout shows.
                Ui.Get<Button>(screen, "btnRefreshWDT").PerformClick();
            });
            steps.Add(delegate
            {
                seen.Add(Ui.Get<Label>(screen, "lbWDTStatus").Text);
                // Disables the watchdog again so the card is left without it.
                Ui.Get<CheckBox>(screen, "ckWDT").Checked = false;
                Ui.Get<Button>(screen, "btnSetWDT").PerformClick();
            });
            // Stores the form for the steps and returns them in the order they were added.
            Open(f => { screen = f; return steps.ToArray(); });
            Assert.Equal(new[] { "No timeout", "Watchdog timeout", "True 1500", "No timeout" }, seen);
        }
    }
}
