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
        private CmdDebug cmd = new CmdDebug("");

        public void Dispose()
        {
            if (main != null)
                main.Dispose();
        }

        private void Open(Func<Form, Action[]> steps)
        {
            main = Ui.OpenModule(new[] { "Port=1", "StartAddress=15", "EndAddress=15", "Timeout=50", "BaudRate=6", "N82=0", "E81=0", "O81=0" },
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
                        AIProtocol.GetSimpleAI_AlarmLimit(io, ref cmd, 0, 1, ref limit);
                        AIProtocol.GetAI_ChAlarmMode(io, ref cmd, 0, ref mode);
                        seen.Add(mode + " " + limit + " " + (status.BackColor == System.Drawing.Color.Red));
                        // Back under the limit the latch holds until it is cleared.
                        set(2, "9999");
                    },
                    delegate
                    {
                        seen.Add((status.BackColor == System.Drawing.Color.Red).ToString());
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
            Open(f => new Action[] {
                delegate
                {
                    Ui.Get<TabControl>(f, "tabAI").SelectedIndex = 1;
                    Ui.ClickOn(Ui.Get<Button>(f, "btnTemperatureUp"));
                },
                delegate { },
                delegate
                {
                    seen.Add(Text(f, "txtTemperatureOffset") + " " + Text(f, "txtAI2"));
                    Ui.ClickOn(Ui.Get<Button>(f, "btnTemperatureDown"));
                },
                delegate { },
                delegate { seen.Add(Text(f, "txtTemperatureOffset") + " " + Text(f, "txtAI2")); } });
            Assert.Equal(new[] { "001.00 024.25", "000.00 023.25" }, seen);
        }
    }
}
