/*
 * Tests the encoder card screen by opening it from a fresh main window that searches with port 0
 * and timeout 40 and selects list row 5. Steps then run 300 ms apart while the screen polls, and
 * each step appends text to seen. Ui.OpenModule adds a final step that leaves the screen. Each
 * test compares seen at the end.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DCON_Utility;
using Xunit;

namespace DCON.Tests
{
    /// <summary>
    /// The encoder card screen (UI_I8093W.dll) on the card in backplane slot 5, whose channel 0
    /// counts 200 and channel 1 50 a second. Settings a test changes on the card are set back.
    /// </summary>
    [Collection("Line")]
    public class I8093WTests : IDisposable
    {
        /// <summary>
        /// Open replaces this window and Dispose releases it, so a second Open in one test starts
        /// from reset program state.
        /// </summary>
        private frmMain main;
        private readonly List<string> seen = new List<string>();

        public void Dispose()
        {
            if (main != null)
                main.Dispose();
        }

        private void Open(Func<Form, Action[]> steps)
        {
            if (main != null)
                main.Dispose();
            // The screen is found by its full type name, and the steps get that form.
            main = Ui.OpenModule(new[] { "Port=0", "Timeout=40" }, 5, f => f.GetType().FullName == "LANNOTRA.frmI8093W", steps);
        }

        private static string Text(Form f, string box)
        {
            return Ui.Get<TextBox>(f, box).Text;
        }

        [Fact]
        public void CardInItsSlotShowsVersionsAndMovingCounts()
        {
            long first = 0;
            Open(f => new Action[] {
                delegate
                {
                    seen.Add(f.Text);
                    // The count read now is compared one step (at least 300 ms) later, when it
                    // must have grown.
                    first = long.Parse(Text(f, "txtCH00"));
                },
                delegate
                {
                    seen.Add((long.Parse(Text(f, "txtCH00")) > first) + " " + Text(f, "txtFreq0") + " " + Text(f, "txtFreq1"));
                    // The window gets the focus again while it polls.
                    Ui.When(g => g == f, Ui.Activate);
                },
                delegate { seen.Add(new System.Diagnostics.StackTrace().ToString().Split(new[] { "runMonitor" }, StringSplitOptions.None).Length - 1 + " polling"); } });
            // "1 polling" means the steps ran inside exactly one runMonitor frame, the screen's
            // polling loop, not nested ones.
            Assert.Equal(new[] { "I-8093 at slot 5, Lib Version [0100], Firmware [0102]", "True 200 50", "1 polling" }, seen);
        }

        [Fact]
        public void PresetLatchXorResetAndModeActOnTheirChannels()
        {
            Open(f => new Action[] {
                delegate
                {
                    // Channel 0 passes its index at 2000, half a second after this preset (hex 76C = 1900).
                    Ui.Get<TextBox>(f, "txtPreset0").Text = "76C";
                    Ui.Get<CheckBox>(f, "ckLatch0").Checked = true;
                    Ui.Get<CheckBox>(f, "ckXOR0").Checked = true;
                    Ui.Get<Button>(f, "cmdPreset0").PerformClick();
                },
                delegate { },
                delegate { },
                delegate
                {
                    // The two empty steps leave at least 900 ms after the preset, so the count has
                    // passed 2000 and the latch holds 2000.
                    seen.Add(Text(f, "txtL0") + " " + Text(f, "txtEn0") + " " + (long.Parse(Text(f, "txtCH00")) >= 2000));
                    Ui.Get<Button>(f, "btnClearLatch0").PerformClick();
                    Ui.Get<Button>(f, "btnReset0").PerformClick();
                },
                delegate
                {
                    // After clearing and resetting, latch and the txtEn0 flag read 0, and the
                    // count has restarted below 1000.
                    seen.Add(Text(f, "txtL0") + " " + Text(f, "txtEn0") + " " + (long.Parse(Text(f, "txtCH00")) < 1000));
                    // A new mode restarts every channel.
                    Ui.Get<ComboBox>(f, "cboMode").SelectedIndex = 2;
                },
                delegate { seen.Add((long.Parse(Text(f, "txtCH01")) < 40).ToString()); } });
            // The card keeps the XOR setting: a new screen reads it back.
            Open(f => new Action[] { delegate
            {
                // Only channel 0's XOR was set, hence "True False".
                seen.Add(Ui.Get<CheckBox>(f, "ckXOR0").Checked + " " + Ui.Get<CheckBox>(f, "ckXOR1").Checked);
                // Putting back preset, latch and XOR leaves the card as it was before the test.
                Ui.Get<TextBox>(f, "txtPreset0").Text = "0";
                Ui.Get<CheckBox>(f, "ckLatch0").Checked = false;
                Ui.Get<CheckBox>(f, "ckXOR0").Checked = false;
                Ui.Get<Button>(f, "cmdPreset0").PerformClick();
            } });
            Assert.Equal(new[] { "2000 1 True", "0 0 True", "True", "True False" }, seen);
        }
    }
}
