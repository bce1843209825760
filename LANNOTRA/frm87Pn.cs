/*
 * Builds an offline configuration for an 8-slot unit without a connection. Picking a module in a
 * slot creates an offline CIO for it and seeds that slot's entries in the shared OffLineIO command
 * tables. Config loads that module's screen plug-in to edit those entries. Save collects each
 * filled slot's lines through OffLineIO.IOConfigComment into one file. Exceptions raised through
 * EventCenter come back to this form as message boxes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// Offline configuration of an 87Pn unit: a module is picked for each slot, each slot's
    /// module screen is opened offline to set its configuration commands, and Save writes the
    /// slots' configuration lines (OffLineIO.IOConfigComment) to a file.
    /// </summary>
    public class frm87Pn : System.Windows.Forms.Form
    {
        private const int SLOTS = 8;
        private System.Windows.Forms.Label[] lbSlot = new Label[SLOTS];
        private System.Windows.Forms.ComboBox[] cboSlot = new ComboBox[SLOTS];
        private System.Windows.Forms.Button[] btnConfig = new Button[SLOTS];
        private System.Windows.Forms.Label lbFile;
        private System.Windows.Forms.TextBox txtFile;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label lbStatus;

        /// <summary>
        /// The module of each slot, null for an empty slot.
        /// </summary>
        private CIO[] slotIO = new CIO[SLOTS];
        /// <summary>
        /// Is set on the first activation and cleared on closing; error messages are shown only
        /// while it is true.
        /// </summary>
        private bool activated = false;

        public frm87Pn()
        {
            InitializeComponent();
            // The handler is removed in frm87Pn_Closing; a new delegate for the same method and
            // target removes the one added here.
            EventCenter.ExceptionEvent += new EventCenter.ExceptionHandler(OnExceptionMessage);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.lbFile = new System.Windows.Forms.Label();
            this.txtFile = new System.Windows.Forms.TextBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.lbStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            for (int i = 0; i < SLOTS; i++)
            {
                this.lbSlot[i] = new System.Windows.Forms.Label();
                this.lbSlot[i].Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
                this.lbSlot[i].Location = new System.Drawing.Point(8, 10 + i * 32);
                this.lbSlot[i].Size = new System.Drawing.Size(70, 22);
                this.lbSlot[i].Text = "Slot " + i.ToString();
                this.cboSlot[i] = new System.Windows.Forms.ComboBox();
                this.cboSlot[i].Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
                this.cboSlot[i].DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.cboSlot[i].Location = new System.Drawing.Point(84, 6 + i * 32);
                this.cboSlot[i].Name = "cboSlot" + i.ToString();
                this.cboSlot[i].Size = new System.Drawing.Size(150, 26);
                this.cboSlot[i].Tag = i;
                this.cboSlot[i].SelectedIndexChanged += new System.EventHandler(this.cboSlot_SelectedIndexChanged);
                this.btnConfig[i] = new System.Windows.Forms.Button();
                this.btnConfig[i].Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
                this.btnConfig[i].Location = new System.Drawing.Point(244, 5 + i * 32);
                this.btnConfig[i].Name = "btnConfig" + i.ToString();
                this.btnConfig[i].Size = new System.Drawing.Size(90, 28);
                this.btnConfig[i].Tag = i;
                this.btnConfig[i].Text = "Config";
                this.btnConfig[i].Click += new System.EventHandler(this.btnConfig_Click);
                this.Controls.Add(this.lbSlot[i]);
                this.Controls.Add(this.cboSlot[i]);
                this.Controls.Add(this.btnConfig[i]);
            }
            // 
            // lbFile
            // 
            this.lbFile.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbFile.Location = new System.Drawing.Point(8, 270);
            this.lbFile.Size = new System.Drawing.Size(70, 22);
            this.lbFile.Text = "File";
            // 
            // txtFile
            // 
            this.txtFile.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.txtFile.Location = new System.Drawing.Point(84, 266);
            this.txtFile.Name = "txtFile";
            this.txtFile.Size = new System.Drawing.Size(340, 26);
            // 
            // btnSave
            // 
            this.btnSave.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnSave.Location = new System.Drawing.Point(430, 265);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(90, 28);
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lbStatus
            // 
            this.lbStatus.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lbStatus.Location = new System.Drawing.Point(8, 302);
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new System.Drawing.Size(512, 22);
            // 
            // frm87Pn
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(528, 332);
            this.Controls.Add(this.lbFile);
            this.Controls.Add(this.txtFile);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.lbStatus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm87Pn";
            this.Text = "Offline Configuration for 87PN";
            this.Load += new System.EventHandler(this.frm87Pn_Load);
            this.Activated += new System.EventHandler(this.frm87Pn_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frm87Pn_Closing);
            this.ResumeLayout(false);
        }
        #endregion

        private void OnExceptionMessage(string exceptionSource, string msg)
        {
            if (activated)
            {
                MessageBox.Show(exceptionSource, msg);
            }
        }

        /// <summary>
        /// Offers "Empty" and the 87K modules of the catalogue in every slot.
        /// </summary>
        private void frm87Pn_Load(object sender, System.EventArgs e)
        {
            List<string> ids = IOList.Load87KList();
            for (int i = 0; i < SLOTS; i++)
            {
                // The OffLineIO tables are shared, so entries left by an earlier use of the form
                // are cleared for every slot before the lists are filled.
                OffLineIO.AutoConfigCmd[i].Clear();
                OffLineIO.AutoConfigTitle[i].Clear();
                this.cboSlot[i].Items.Add("Empty");
                foreach (string id in ids)
                    this.cboSlot[i].Items.Add(id);
                // Selecting index 0 raises SelectedIndexChanged, which leaves the slot empty.
                this.cboSlot[i].SelectedIndex = 0;
            }
            this.txtFile.Text = Path.Combine(Platform.GetAppPath(), "87Pn.ini");
        }

        private void frm87Pn_Activated(object sender, System.EventArgs e)
        {
            activated = true;
        }

        private void frm87Pn_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            activated = false;
            EventCenter.ExceptionEvent -= new EventCenter.ExceptionHandler(OnExceptionMessage);
        }

        /// <summary>
        /// A picked module gets an offline description for its slot and a MODULE_CONFIG command
        /// (address 00, type 00, 115200 N81, format 00) for its screen to edit.
        /// </summary>
        private void cboSlot_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            short slot = Convert.ToInt16(((ComboBox)sender).Tag);
            // A new choice discards the slot's earlier commands, titles and module, so edits made
            // for the previous module are lost. Choosing "Empty" (index 0) stops here.
            OffLineIO.AutoConfigCmd[slot].Clear();
            OffLineIO.AutoConfigTitle[slot].Clear();
            slotIO[slot] = null;
            if (this.cboSlot[slot].SelectedIndex <= 0)
                return;

            CIO io = new CIO();
            io.module.ID = this.cboSlot[slot].Text;
            IOList.LoadModule(io);
            io.isRemote = true;
            io.isOffline = true;
            io.slotLocate = slot;
            io.netAddress = 0;
            io.useProtocol = COMM_PROTOCOL.Traditional_DCON;
            io.useBaudrate = 10;
            io.useDataBit = 8;
            io.useStopBit = 1;
            int index = -1;
            // The slot's command tables were cleared above, so each slot starts again from this
            // MODULE_CONFIG entry.
            OffLineIO.SetCmd(io, io.netAddress, slot, ref index, "25", "MODULE_CONFIG", "00000A00");
            slotIO[slot] = io;
        }

        /// <summary>
        /// Opens the slot module's screen offline from its plug-in in system\ioLib.
        /// </summary>
        private void btnConfig_Click(object sender, System.EventArgs e)
        {
            int slot = Convert.ToInt32(((Button)sender).Tag);
            CIO io = slotIO[slot];
            // Empty slots have no CIO, so the button does nothing for them.
            if (io == null)
                return;
            if (io.module.moduleDLL == null || io.module.moduleDLL == "")
            {
                MessageBox.Show("Does not support " + io.module.ID + " Configuration function", "Notication");
                return;
            }
            try
            {
                // The plug-in path is the application folder, then system\ioLib\, then the
                // module's moduleDLL name with .dll. A load failure is raised through EventCenter,
                // whose ExceptionEvent this form handles.
                Utility.LoadIO(Platform.GetAppPath() + @"\system\ioLib\" + io.module.moduleDLL + ".dll", io, true);
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Load " + io.module.ID + " UI Failed ");
            }
        }

        /// <summary>
        /// Writes the configuration lines of every slot that holds a module to the file.
        /// </summary>
        private void btnSave_Click(object sender, System.EventArgs e)
        {
            List<string> lines = new List<string>();
            for (int i = 0; i < SLOTS; i++)
            {
                // Slots are written in order from 0 to 7, and empty slots add nothing. If every
                // slot is empty, the file is written with no lines.
                if (slotIO[i] != null)
                    lines.AddRange(OffLineIO.IOConfigComment(i, slotIO[i]));
            }
            try
            {
                // WriteAllLines replaces any existing file. On failure the status label keeps its
                // old text.
                File.WriteAllLines(this.txtFile.Text, lines.ToArray());
                this.lbStatus.Text = "Saved to " + this.txtFile.Text;
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Save offline configuration failed");
            }
        }
    }
}
