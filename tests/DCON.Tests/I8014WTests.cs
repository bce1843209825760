/*
 * Checks the analog input card screen for the card in backplane slot 6, opened over port 0 with a
 * timeout of 40. Reading joins a channel's volts and hex boxes, and Calibration joins the gain,
 * offset and status texts, so each observation is one string. Each Open disposes the previous
 * window. This lets a test change calibration in one screen and then see what a newly opened
 * screen reads from the card. The calibration test ends by recovering the factory values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DCON_Utility;
using Xunit;

namespace DCON.Tests
{
    /// <summary>
    /// The analog input card screen (UI_I8014W.dll) on the card in backplane slot 6: single-ended,
    /// channel 0 at 2.5 V and channel 1 at -7.25 V. Calibration values a test changes are set back.
    /// </summary>
    [Collection("Line")]
    public class I8014WTests : IDisposable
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
            // Slot 6 is passed as OpenModule's second argument, and the form is picked by its full
            // type name.
            main = Ui.OpenModule(new[] { "Port=0", "Timeout=40" }, 6, f => f.GetType().FullName == "LANNOTRA.frmI8014W", steps);
        }

        private static string Reading(Form f, int ch)
        {
            // txtVolt and txtHex are arrays of boxes indexed by channel.
            return Ui.Get<TextBox[]>(f, "txtVolt")[ch].Text + " " + Ui.Get<TextBox[]>(f, "txtHex")[ch].Text;
        }

        private static string Calibration(Form f)
        {
            return Ui.Get<TextBox>(f, "txtGainValue").Text + " " + Ui.Get<TextBox>(f, "txtOffsetValue").Text + " " + Ui.Get<Label>(f, "lbCalStatus").Text;
        }

        [Fact]
        public void CardInItsSlotShowsVersionsAndChannels()
        {
            Open(f => new Action[] { delegate
            {
                seen.Add(f.Text);
                // The mode label followed by the number of gain boxes, one per channel: 16 when
                // single-ended.
                seen.Add(Ui.Get<Label>(f, "lbMode").Text + " " + Ui.Get<ComboBox[]>(f, "cboGain").Length);
                seen.Add(Reading(f, 0));
            } });
            // At the +/-10 V range, 2.5 V is a quarter of full scale, so the hex reading is a
            // quarter of 8000, which is 2000.
            Assert.Equal(new[] { "I-8014 at slot 6, Lib Version [0100], Firmware [0103.0201]", "Single-ended, 16 channels 16", "2.5000 2000" }, seen);
        }

        [Fact]
        public void EachChannelIsReadAtItsOwnRange()
        {
            Open(f => new Action[] {
                delegate
                {
                    // Index 1 selects +/-5 V for channels 0 and 1 only, one step before they are
                    // read.
                    Ui.Get<ComboBox[]>(f, "cboGain")[0].SelectedIndex = 1;
                    Ui.Get<ComboBox[]>(f, "cboGain")[1].SelectedIndex = 1;
                },
                delegate
                {
                    // Channel 1's -7.25 V is beyond +/-5 V; channel 2 stays at +/-10 V.
                    seen.Add(Reading(f, 0));
                    seen.Add(Reading(f, 1));
                    seen.Add(Reading(f, 2));
                } });
            // 2.5 V is half of 5 V, giving 4000. -7.25 V reads as -5.0000 and 8000, the end of the
            // range.
            Assert.Equal(new[] { "2.5000 4000", "-5.0000 8000", "0.0000 0000" }, seen);
        }

        [Fact]
        public void CalibrationOfARangeIsSavedFollowedAndRecovered()
        {
            Open(f => new Action[] {
                delegate
                {
                    Ui.Tab(Ui.Get<TabControl>(f, "tabI8014W"), "Calibration");
                    Ui.Get<ComboBox[]>(f, "cboGain")[0].SelectedIndex = 1;
                    // cboCalGain chooses which range's calibration is shown; index 1 matches the
                    // +/-5 V range chosen for channel 0.
                    Ui.Get<ComboBox>(f, "cboCalGain").SelectedIndex = 1;
                    seen.Add(Calibration(f));
                    // 70000 is out of range. After btnSet the box still holds 70000, offset and
                    // status show the allowed ranges instead of OK.
                    Ui.Get<TextBox>(f, "txtGainValue").Text = "70000";
                    Ui.Get<Button>(f, "btnSet").PerformClick();
                    seen.Add(Calibration(f));
                    Ui.Get<TextBox>(f, "txtGainValue").Text = "16384";
                    Ui.Get<TextBox>(f, "txtOffsetValue").Text = "100";
                    // Saves gain 16384 and offset 100. Half of the default gain of 32768 halves
                    // 4000 to 2000, and the offset adds 100 to give 2064, which is 1.2653 V on the
                    // +/-5 V range.
                    Ui.Get<Button>(f, "btnSave").PerformClick();
                },
                delegate { seen.Add(Reading(f, 0)); } });
            // The saved values are the card's when it starts again; recovering brings back the factory's.
            Open(f => new Action[] {
                delegate
                {
                    Ui.Tab(Ui.Get<TabControl>(f, "tabI8014W"), "Calibration");
                    Ui.Get<ComboBox>(f, "cboCalGain").SelectedIndex = 1;
                    // The new screen reads 16384 and 100 back from the card.
                    seen.Add(Calibration(f));
                    Ui.Get<Button>(f, "btnRecover").PerformClick();
                    // After btnRecover the values read 32768 and 0 again.
                    seen.Add(Calibration(f));
                    // The range is chosen again on the new screen, so the last reading is at +/-5
                    // V and back at 4000.
                    Ui.Get<ComboBox[]>(f, "cboGain")[0].SelectedIndex = 1;
                },
                delegate { seen.Add(Reading(f, 0)); } });
            Assert.Equal(new[] { "32768 0 OK", "70000 0 Gain value 0-65535, offset -32768-32767", "1.2653 2064",
                "16384 100 OK", "32768 0 OK", "2.5000 4000" }, seen);
        }
    }
}
