using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// Linear mapping of each analog input: an Enable box, input low and high (in the unit of
    /// the channel's range), output low and high, a Set button that writes the row's mapping and
    /// reads it back, and the channel's value mapped linearly from the input range onto the
    /// output range (blank when the mapping is disabled or the read fails). The mappings are
    /// read at the first poll and after Set; the mapped values on every poll.
    /// </summary>
    public class LinearCtrl : UserControl
    {
        private const string Title = "Linear Mapping";
        private CIO gIO;
        private bool OffLineFlag;
        private bool mapsRead = false;
        private byte[] useTypeCodes;
        private bool[] enabled;
        private float[][] maps;     // inLow, inHigh, outLow, outHigh as the module keeps them
        private Label lbTitle;
        private Label lbInLow;
        private Label lbInHigh;
        private Label lbOutLow;
        private Label lbOutHigh;
        private Label lbMappedHead;
        private Label[] lbCh;
        private CheckBox[] ckEnable;
        private TextBox[] txtInLow;
        private TextBox[] txtInHigh;
        private Label[] lbUnit;
        private TextBox[] txtOutLow;
        private TextBox[] txtOutHigh;
        private Button[] btnSet;
        private Label[] lbMapped;
        public string assemName = string.Empty;
        public string assemVer = string.Empty;

        /// <summary>
        /// supportTypeCodes are the codes the screen offers; the rows show the unit of the codes
        /// of each poll (the module's type code until the first poll).
        /// </summary>
        public LinearCtrl(CIO io, bool ifOffline, byte[] supportTypeCodes)
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            assemName = name.Name;
            assemVer = name.Version.ToString();
            gIO = io;
            OffLineFlag = ifOffline;
            InitializeComponent();
            InitRows(Math.Max(1, (int)gIO.module.aiCh));
            ShowUnits();
        }

        private void InitializeComponent()
        {
            this.lbTitle = new Label();
            this.lbInLow = new Label();
            this.lbInHigh = new Label();
            this.lbOutLow = new Label();
            this.lbOutHigh = new Label();
            this.lbMappedHead = new Label();
            this.SuspendLayout();
            this.lbTitle.Font = new Font("Tahoma", 11F, FontStyle.Regular);
            this.lbTitle.Location = new Point(10, 2);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new Size(300, 20);
            this.lbTitle.Text = Title;
            Head(this.lbInLow, "lbInLow", "In Low", 112);
            Head(this.lbInHigh, "lbInHigh", "In High", 186);
            Head(this.lbOutLow, "lbOutLow", "Out Low", 296);
            Head(this.lbOutHigh, "lbOutHigh", "Out High", 370);
            Head(this.lbMappedHead, "lbMappedHead", "Mapped", 496);
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.lbTitle);
            this.Controls.Add(this.lbInLow);
            this.Controls.Add(this.lbInHigh);
            this.Controls.Add(this.lbOutLow);
            this.Controls.Add(this.lbOutHigh);
            this.Controls.Add(this.lbMappedHead);
            this.Name = "LinearCtrl";
            this.Size = new Size(610, 120);
            this.ResumeLayout(false);
        }

        private void Head(Label label, string name, string text, int left)
        {
            label.Location = new Point(left, 28);
            label.Name = name;
            label.Size = new Size(70, 18);
            label.Text = text;
        }

        /// <summary>
        /// A row per channel: channel, Enable, input low and high with the unit, output low and
        /// high, Set and the mapped value.
        /// </summary>
        private void InitRows(int rows)
        {
            enabled = new bool[rows];
            maps = new float[rows][];
            lbCh = new Label[rows];
            ckEnable = new CheckBox[rows];
            txtInLow = new TextBox[rows];
            txtInHigh = new TextBox[rows];
            lbUnit = new Label[rows];
            txtOutLow = new TextBox[rows];
            txtOutHigh = new TextBox[rows];
            btnSet = new Button[rows];
            lbMapped = new Label[rows];
            int top = lbInLow.Bottom + 2;
            for (int i = 0; i < rows; i++)
            {
                int y = top + i * 28;
                maps[i] = new float[4];
                lbCh[i] = aiAlarmCtrl.RowLabel(this, "lbCh" + i.ToString(), "CH" + i.ToString(), 10, y, 34);
                ckEnable[i] = new CheckBox();
                ckEnable[i].Name = "ckEnable" + i.ToString();
                ckEnable[i].Text = "Enable";
                ckEnable[i].Location = new Point(46, y);
                ckEnable[i].Size = new Size(64, 22);
                txtInLow[i] = RowBox("txtInLow" + i.ToString(), 112, y);
                txtInHigh[i] = RowBox("txtInHigh" + i.ToString(), 186, y);
                lbUnit[i] = aiAlarmCtrl.RowLabel(this, "lbUnit" + i.ToString(), string.Empty, 260, y, 34);
                txtOutLow[i] = RowBox("txtOutLow" + i.ToString(), 296, y);
                txtOutHigh[i] = RowBox("txtOutHigh" + i.ToString(), 370, y);
                btnSet[i] = new Button();
                btnSet[i].Name = "btnSet" + i.ToString();
                btnSet[i].Text = "Set";
                btnSet[i].Tag = i;
                btnSet[i].Location = new Point(446, y);
                btnSet[i].Size = new Size(44, 24);
                btnSet[i].Click += new EventHandler(this.btnSet_Click);
                lbMapped[i] = aiAlarmCtrl.RowLabel(this, "lbMapped" + i.ToString(), string.Empty, 496, y, 100);
                lbMapped[i].BorderStyle = BorderStyle.FixedSingle;
                lbMapped[i].TextAlign = ContentAlignment.MiddleRight;
                Controls.Add(ckEnable[i]);
                Controls.Add(btnSet[i]);
            }
            Height = btnSet[rows - 1].Bottom + 8;
        }

        private TextBox RowBox(string name, int left, int top)
        {
            TextBox box = new TextBox();
            box.Name = name;
            box.TextAlign = HorizontalAlignment.Right;
            box.Location = new Point(left, top);
            box.Size = new Size(70, 22);
            Controls.Add(box);
            return box;
        }

        /// <summary>
        /// Type code of a row: the module's until the first poll; a single code serves every
        /// row.
        /// </summary>
        private byte TypeCode(int row)
        {
            if (useTypeCodes == null || useTypeCodes.Length == 0)
                return (byte)gIO.TT;
            return row < useTypeCodes.Length ? useTypeCodes[row] : useTypeCodes[0];
        }

        /// <summary>
        /// The unit of each row's range (last word of its name) beside the input boxes.
        /// </summary>
        private void ShowUnits()
        {
            for (int i = 0; i < lbUnit.Length; i++)
            {
                string range = Var.gsRangeCode[TypeCode(i)];
                lbUnit[i].Text = range.Substring(range.LastIndexOf(' ') + 1);
            }
        }

        /// <summary>
        /// Called on every poll with the current type codes: reads the mappings (the first
        /// time) and shows each channel's mapped value.
        /// </summary>
        public void UpdateLinearMap(byte[] typeCodes)
        {
            if (typeCodes != null)
                useTypeCodes = typeCodes;
            ShowUnits();
            if (OffLineFlag)
                return;
            if (!mapsRead)
            {
                mapsRead = true;
                short ret = 0;
                for (int i = 0; i < enabled.Length; i++)
                {
                    short r = ReadRow(i);
                    if (ret == 0)
                        ret = r;
                }
                lbTitle.Text = ret == 0 ? Title : Title + ": Error";
            }
            for (int i = 0; i < enabled.Length; i++)
                ShowMapped(i);
        }

        /// <summary>
        /// Reads the mapping of a row into its boxes.
        /// </summary>
        private short ReadRow(int row)
        {
            short enable = 0;
            float[] map = new float[4];
            CmdDebug cmd = new CmdDebug("GetLinearMap");
            short ret = AIProtocol.GetLinearMap(gIO, ref cmd, (short)row, ref enable, map);
            if (ret == 0)
            {
                enabled[row] = enable != 0;
                maps[row] = map;
                ckEnable[row].Checked = enabled[row];
                txtInLow[row].Text = Utility.Float2Str(map[0], 1, 3);
                txtInHigh[row].Text = Utility.Float2Str(map[1], 1, 3);
                txtOutLow[row].Text = Utility.Float2Str(map[2], 1, 3);
                txtOutHigh[row].Text = Utility.Float2Str(map[3], 1, 3);
            }
            return ret;
        }

        /// <summary>
        /// Reads the row's channel in engineering units and shows it mapped with the mapping the
        /// module keeps: outLow + (in - inLow) * (outHigh - outLow) / (inHigh - inLow).
        /// </summary>
        private void ShowMapped(int row)
        {
            if (!enabled[row])
            {
                lbMapped[row].Text = string.Empty;
                return;
            }
            float value = 0;
            short hex = 0;
            CmdDebug cmd = new CmdDebug("ReadAI");
            if (AIProtocol.ReadAI(gIO, ref cmd, (short)row, 0, TypeCode(row), ref value, ref hex) != 0)
            {
                lbMapped[row].Text = string.Empty;
                return;
            }
            float[] m = maps[row];
            float mapped = m[2] + (value - m[0]) * (m[3] - m[2]) / (m[1] - m[0]);
            lbMapped[row].Text = Utility.Float2Str(mapped, 3, 3);
        }

        /// <summary>
        /// Writes the row's mapping, then reads it back.
        /// </summary>
        private void btnSet_Click(object sender, EventArgs e)
        {
            if (OffLineFlag)
                return;
            int row = (int)((Button)sender).Tag;
            float[] map = new float[4];
            try
            {
                map[0] = Utility.Str2Float(txtInLow[row].Text);
                map[1] = Utility.Str2Float(txtInHigh[row].Text);
                map[2] = Utility.Str2Float(txtOutLow[row].Text);
                map[3] = Utility.Str2Float(txtOutHigh[row].Text);
            }
            catch (Exception)
            {
                lbTitle.Text = Title + ": Invalid value";
                return;
            }
            CmdDebug cmd = new CmdDebug("SetLinearMap");
            short ret = AIProtocol.SetLinearMap(gIO, ref cmd, (short)row, (short)(ckEnable[row].Checked ? 1 : 0), map);
            short read = ReadRow(row);
            lbTitle.Text = ret == 0 && read == 0 ? Title : Title + ": Error";
        }
    }
}
