using System;
using System.Reflection;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// What the analog input alarm controls (aiAlarmCtrl, MultiAIAlarmCtrl) share beside their
    /// layouts: rows of mode, high and low limits, unit, alarm lamps and Set, a Clear Latch, and
    /// a title that reports the last result (a refused limit until the user acts again).
    /// </summary>
    public class AIAlarmRowsCtrl : UserControl
    {
        protected CIO gIO;
        protected bool OffLineFlag;
        protected byte[] useTypeCodes;
        protected short[] modes;
        private bool limitRefused = false;
        protected Label lbAlarm;
        protected ComboBox[] cboMode;
        protected TextBox[] txtHigh;
        protected TextBox[] txtLow;
        protected Label[] lbUnit;
        protected Button[] btnSet;
        protected Button btnClearLatch;
        protected Label[] lbHighCh;
        protected Label[] lbLowCh;
        public string assemName = string.Empty;
        public string assemVer = string.Empty;

        protected AIAlarmRowsCtrl(CIO io, bool ifOffline, byte[] typeCodes)
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            assemName = name.Name;
            assemVer = name.Version.ToString();
            gIO = io;
            OffLineFlag = ifOffline;
            useTypeCodes = typeCodes;
        }

        /// <summary>
        /// The row arrays, before the layout fills them.
        /// </summary>
        protected void NewRows(int rows)
        {
            modes = new short[rows];
            cboMode = new ComboBox[rows];
            txtHigh = new TextBox[rows];
            txtLow = new TextBox[rows];
            lbUnit = new Label[rows];
            btnSet = new Button[rows];
            lbHighCh = new Label[rows];
            lbLowCh = new Label[rows];
        }

        /// <summary>
        /// Channel of a row.
        /// </summary>
        protected virtual short RowCh(int row)
        {
            return (short)row;
        }

        /// <summary>
        /// The unit of each row's type code (last word of its range) beside its limits.
        /// </summary>
        protected void ShowUnits()
        {
            for (int i = 0; i < lbUnit.Length && i < useTypeCodes.Length; i++)
            {
                string range = Var.gsRangeCode[useTypeCodes[i]];
                lbUnit[i].Text = range.Substring(range.LastIndexOf(' ') + 1);
            }
        }

        /// <summary>
        /// Lights the alarm lamps; the title tells an error, or else a refused limit.
        /// </summary>
        protected void ShowAlarms(bool settingsOk)
        {
            short hi = 0, lo = 0;
            byte[] hiBits = new byte[lbHighCh.Length];
            byte[] loBits = new byte[lbLowCh.Length];
            CmdDebug cmd = new CmdDebug("GetAIAlarmON_HiLo");
            if (AIProtocol.GetAIAlarmON_HiLo(gIO, ref cmd, -1, ref hi, ref lo, hiBits, loBits) == 0)
            {
                DICtrl.ShowBits(lbHighCh, Mask(hiBits));
                DICtrl.ShowBits(lbLowCh, Mask(loBits));
                lbAlarm.Text = !settingsOk ? "AI Alarm: Error" : limitRefused ? "AI Alarm: Invalid limit" : "AI Alarm";
            }
            else
                lbAlarm.Text = "AI Alarm: Error";
        }

        /// <summary>
        /// One 0/1 byte per channel as a bit mask, channel 0 in bit 0.
        /// </summary>
        internal static uint Mask(byte[] bits)
        {
            uint mask = 0;
            for (int i = 0; i < bits.Length; i++)
                if (bits[i] != 0)
                    mask |= 1u << i;
            return mask;
        }

        protected short ReadSettings()
        {
            short ret = 0;
            for (int i = 0; i < modes.Length; i++)
            {
                short r = ReadRow(i);
                if (ret == 0)
                    ret = r;
            }
            return ret;
        }

        /// <summary>
        /// Reads the mode and the limits of a row.
        /// </summary>
        private short ReadRow(int row)
        {
            short ch = RowCh(row);
            short mode = 0;
            float high = 0, low = 0;
            short ret = ReadAlarm(gIO, ch, ref mode, ref high, ref low);
            if (ret == 0)
            {
                modes[row] = mode;
                cboMode[row].SelectedIndex = mode;
                txtHigh[row].Text = Utility.Float2Str(high, 1, 3);
                txtLow[row].Text = Utility.Float2Str(low, 1, 3);
            }
            return ret;
        }

        /// <summary>
        /// Reads the alarm mode (0 off, 1 momentary, 2 latch) and the high and low limits of
        /// channel ch.
        /// </summary>
        internal static short ReadAlarm(CIO io, short ch, ref short mode, ref float high, ref float low)
        {
            CmdDebug cmd = new CmdDebug("GetAI_ChAlarmMode");
            short ret = AIProtocol.GetAI_ChAlarmMode(io, ref cmd, ch, ref mode);
            if (ret == 0)
            {
                cmd = new CmdDebug("GetSimpleAI_AlarmLimit");
                ret = AIProtocol.GetSimpleAI_AlarmLimit(io, ref cmd, ch, 1, ref high);
            }
            if (ret == 0)
            {
                cmd = new CmdDebug("GetSimpleAI_AlarmLimit");
                ret = AIProtocol.GetSimpleAI_AlarmLimit(io, ref cmd, ch, 0, ref low);
            }
            return ret;
        }

        /// <summary>
        /// Writes the high and low limits of channel ch, then its mode (0 or less disables).
        /// </summary>
        internal static short WriteAlarm(CIO io, short ch, int mode, float high, float low)
        {
            // a = 2 as pirCtrl passes it; it is not part of the command.
            CmdDebug cmd = new CmdDebug("SetSimpleAI_AlarmLimit");
            short ret = AIProtocol.SetSimpleAI_AlarmLimit(io, ref cmd, ch, 2, 1, high);
            if (ret == 0)
            {
                cmd = new CmdDebug("SetSimpleAI_AlarmLimit");
                ret = AIProtocol.SetSimpleAI_AlarmLimit(io, ref cmd, ch, 2, 0, low);
            }
            if (ret == 0)
            {
                if (mode <= 0)
                {
                    cmd = new CmdDebug("DisableAI_ChAlarm");
                    ret = AIProtocol.DisableAI_ChAlarm(io, ref cmd, ch);
                }
                else
                {
                    cmd = new CmdDebug("EnableAI_ChAlarmMode");
                    ret = AIProtocol.EnableAI_ChAlarmMode(io, ref cmd, ch, mode == 1 ? "M" : "L");
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes the row's limits and mode, then reads them back.
        /// </summary>
        protected void btnSet_Click(object sender, EventArgs e)
        {
            if (OffLineFlag)
                return;
            int row = (int)((Button)sender).Tag;
            limitRefused = false;
            short ch = RowCh(row);
            float high, low;
            try
            {
                high = Utility.Str2Float(txtHigh[row].Text);
                low = Utility.Str2Float(txtLow[row].Text);
            }
            catch (Exception)
            {
                limitRefused = true;
                lbAlarm.Text = "AI Alarm: Invalid limit";
                return;
            }
            short ret = WriteAlarm(gIO, ch, cboMode[row].SelectedIndex, high, low);
            short read = ReadRow(row);
            lbAlarm.Text = ret == 0 && read == 0 ? "AI Alarm" : "AI Alarm: Error";
        }

        /// <summary>
        /// Clears the latched alarms of every channel.
        /// </summary>
        protected void btnClearLatch_Click(object sender, EventArgs e)
        {
            if (OffLineFlag)
                return;
            limitRefused = false;
            CmdDebug cmd = new CmdDebug("ClearAI_AlarmLatch");
            if (AIProtocol.ClearAI_AlarmLatch(gIO, ref cmd, 1, -1) != 0)
                lbAlarm.Text = "AI Alarm: Error";
        }
    }
}
