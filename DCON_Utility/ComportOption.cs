/*
 * Edits the shared search options held in LANNOTRA.Utility.sOption: the COM port, the timeout,
 * which baud codes, checksum modes, protocols and frame formats to try, and RTS toggling.
 * ComportOption_Load pulls the stored options through LANNOTRA.Document.LoadSearchOption and
 * copies them into the controls. btnOK_Click copies the controls back, then saves, reloads and
 * closes. btnCancel_Click closes without writing anything. Every choice is a free check box rather
 * than a radio group, so any mix of rates, protocols and formats, including none, can be stored.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

using System.IO.Ports;


namespace DCON_Utility
{
	/// <summary>
	/// Summary description for ComportOption.
	/// </summary>
	public class ComportOption: Form
	{
        //***********************************
        #region Compont define
        private System.ComponentModel.IContainer components;
        
		//***********************************
		private System.Windows.Forms.TabControl tabOption;
		private System.Windows.Forms.TabPage tbBaud;
		private System.Windows.Forms.TabPage tbChecksum;
		private System.Windows.Forms.TabPage tbProtocol;
		private System.Windows.Forms.TabPage tbParity;
        /// <summary>
        /// Its position matters: it must stay the fifth page added to tabOption in
        /// InitializeComponent, because ComportOption_Load drops it by index.
        /// </summary>
        private System.Windows.Forms.TabPage tbRTS;

		//***********************************
		private System.Windows.Forms.CheckBox baud3;
		/// <summary>
		/// Each baudN box stands for baud code N. Both handlers reach the boxes only through a
		/// baudBoxes array indexed by code, so a new box needs an entry in both arrays.
		/// </summary>
		private System.Windows.Forms.CheckBox baud4;
		private System.Windows.Forms.CheckBox baud5;
		private System.Windows.Forms.CheckBox baud6;
		private System.Windows.Forms.CheckBox baud7;
		private System.Windows.Forms.CheckBox baud8;
		private System.Windows.Forms.CheckBox baud9;
		private System.Windows.Forms.CheckBox baud10;

		//***********************************
		private System.Windows.Forms.CheckBox ascii;
		/// <summary>
		/// These map one to one onto sOption.useASCII, useRTU and useDCON, and more than one may be
		/// ticked.
		/// </summary>
		private System.Windows.Forms.CheckBox rtu;
		private System.Windows.Forms.CheckBox dcon;

		//***********************************
		private System.Windows.Forms.CheckBox check1;
		/// <summary>
		/// check0 maps to sOption.noChecksum and check1 to sOption.needChecksum.
		/// </summary>
		private System.Windows.Forms.CheckBox check0;

		//***********************************
		private System.Windows.Forms.CheckBox rts0;

		//***********************************
		private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label lbTimeout;
		private System.Windows.Forms.Label lbComport;


		//***********************************
		private System.Windows.Forms.ComboBox cboComport;
		private System.Windows.Forms.TextBox txtTimeout;
		private System.Windows.Forms.Label lbTimeUnit;

		//***********************************
		private System.Windows.Forms.CheckBox o81;
		/// <summary>
		/// o81, e81, n82 and n81 map to sOption.useOdd, useEven, useN82 and useN81 in both
		/// handlers.
		/// </summary>
		private System.Windows.Forms.CheckBox e81;
		private System.Windows.Forms.CheckBox n82;
		private System.Windows.Forms.CheckBox n81;
		#endregion Compont define
        //***********************************

		#region Dispose
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion Dispose		

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComportOption));
            this.tabOption = new System.Windows.Forms.TabControl();
            this.tbBaud = new System.Windows.Forms.TabPage();
            this.baud3 = new System.Windows.Forms.CheckBox();
            this.baud4 = new System.Windows.Forms.CheckBox();
            this.baud5 = new System.Windows.Forms.CheckBox();
            this.baud6 = new System.Windows.Forms.CheckBox();
            this.baud7 = new System.Windows.Forms.CheckBox();
            this.baud8 = new System.Windows.Forms.CheckBox();
            this.baud9 = new System.Windows.Forms.CheckBox();
            this.baud10 = new System.Windows.Forms.CheckBox();
            this.tbProtocol = new System.Windows.Forms.TabPage();
            this.ascii = new System.Windows.Forms.CheckBox();
            this.rtu = new System.Windows.Forms.CheckBox();
            this.dcon = new System.Windows.Forms.CheckBox();
            this.tbChecksum = new System.Windows.Forms.TabPage();
            this.check1 = new System.Windows.Forms.CheckBox();
            this.check0 = new System.Windows.Forms.CheckBox();
            this.tbParity = new System.Windows.Forms.TabPage();
            this.tbRTS = new System.Windows.Forms.TabPage();
            this.rts0 = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.lbTimeout = new System.Windows.Forms.Label();
            this.lbComport = new System.Windows.Forms.Label();
            this.cboComport = new System.Windows.Forms.ComboBox();
            this.txtTimeout = new System.Windows.Forms.TextBox();
            this.lbTimeUnit = new System.Windows.Forms.Label();
            this.o81 = new System.Windows.Forms.CheckBox();
            this.e81 = new System.Windows.Forms.CheckBox();
            this.n82 = new System.Windows.Forms.CheckBox();
            this.n81 = new System.Windows.Forms.CheckBox();
            this.tabOption.SuspendLayout();
            this.tbBaud.SuspendLayout();
            this.tbProtocol.SuspendLayout();
            this.tbChecksum.SuspendLayout();
            this.tbParity.SuspendLayout();
            this.tbRTS.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabOption
            // 
            this.tabOption.Controls.Add(this.tbBaud);
            this.tabOption.Controls.Add(this.tbProtocol);
            this.tabOption.Controls.Add(this.tbChecksum);
            this.tabOption.Controls.Add(this.tbParity);
            this.tabOption.Controls.Add(this.tbRTS);
            this.tabOption.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tabOption.Location = new System.Drawing.Point(5, 64);
            this.tabOption.Name = "tabOption";
            this.tabOption.SelectedIndex = 0;
            this.tabOption.Size = new System.Drawing.Size(495, 142);
            this.tabOption.TabIndex = 0;
            // 
            // tbBaud
            // 
            this.tbBaud.Controls.Add(this.baud3);
            this.tbBaud.Controls.Add(this.baud4);
            this.tbBaud.Controls.Add(this.baud5);
            this.tbBaud.Controls.Add(this.baud6);
            this.tbBaud.Controls.Add(this.baud7);
            this.tbBaud.Controls.Add(this.baud8);
            this.tbBaud.Controls.Add(this.baud9);
            this.tbBaud.Controls.Add(this.baud10);
            this.tbBaud.Location = new System.Drawing.Point(4, 28);
            this.tbBaud.Name = "tbBaud";
            this.tbBaud.Size = new System.Drawing.Size(487, 110);
            this.tbBaud.Text = "Baud Rate";
            // 
            // baud3
            // 
            this.baud3.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.baud3.Location = new System.Drawing.Point(310, 38);
            this.baud3.Name = "baud3";
            this.baud3.Size = new System.Drawing.Size(76, 16);
            this.baud3.TabIndex = 34;
            this.baud3.Text = "1200";
            // 
            // baud4
            // 
            this.baud4.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.baud4.Location = new System.Drawing.Point(217, 38);
            this.baud4.Name = "baud4";
            this.baud4.Size = new System.Drawing.Size(78, 16);
            this.baud4.TabIndex = 33;
            this.baud4.Text = "2400";
            // 
            // baud5
            // 
            this.baud5.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.baud5.Location = new System.Drawing.Point(120, 38);
            this.baud5.Name = "baud5";
            this.baud5.Size = new System.Drawing.Size(86, 16);
            this.baud5.TabIndex = 32;
            this.baud5.Text = "4800";
            // 
            // baud6
            // 
            this.baud6.Checked = true;
            this.baud6.CheckState = System.Windows.Forms.CheckState.Checked;
            this.baud6.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.baud6.Location = new System.Drawing.Point(25, 38);
            this.baud6.Name = "baud6";
            this.baud6.Size = new System.Drawing.Size(89, 16);
            this.baud6.TabIndex = 31;
            this.baud6.Text = "9600";
            // 
            // baud7
            // 
            this.baud7.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.baud7.Location = new System.Drawing.Point(310, 16);
            this.baud7.Name = "baud7";
            this.baud7.Size = new System.Drawing.Size(89, 16);
            this.baud7.TabIndex = 30;
            this.baud7.Text = "19200";
            // 
            // baud8
            // 
            this.baud8.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.baud8.Location = new System.Drawing.Point(217, 16);
            this.baud8.Name = "baud8";
            this.baud8.Size = new System.Drawing.Size(78, 16);
            this.baud8.TabIndex = 29;
            this.baud8.Text = "38400";
            // 
            // baud9
            // 
            this.baud9.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.baud9.Location = new System.Drawing.Point(120, 16);
            this.baud9.Name = "baud9";
            this.baud9.Size = new System.Drawing.Size(86, 16);
            this.baud9.TabIndex = 28;
            this.baud9.Text = "57600";
            // 
            // baud10
            // 
            this.baud10.Checked = true;
            this.baud10.CheckState = System.Windows.Forms.CheckState.Checked;
            this.baud10.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.baud10.Location = new System.Drawing.Point(25, 16);
            this.baud10.Name = "baud10";
            this.baud10.Size = new System.Drawing.Size(89, 16);
            this.baud10.TabIndex = 27;
            this.baud10.Text = "115200";
            // 
            // tbProtocol
            // 
            this.tbProtocol.Controls.Add(this.ascii);
            this.tbProtocol.Controls.Add(this.rtu);
            this.tbProtocol.Controls.Add(this.dcon);
            this.tbProtocol.Location = new System.Drawing.Point(4, 28);
            this.tbProtocol.Name = "tbProtocol";
            this.tbProtocol.Size = new System.Drawing.Size(487, 110);
            this.tbProtocol.Text = "Protocol";
            // 
            // ascii
            // 
            this.ascii.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.ascii.Location = new System.Drawing.Point(299, 28);
            this.ascii.Name = "ascii";
            this.ascii.Size = new System.Drawing.Size(144, 16);
            this.ascii.TabIndex = 9;
            this.ascii.Text = "Modbus ASCII";
            // 
            // rtu
            // 
            this.rtu.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.rtu.Location = new System.Drawing.Point(148, 28);
            this.rtu.Name = "rtu";
            this.rtu.Size = new System.Drawing.Size(132, 16);
            this.rtu.TabIndex = 8;
            this.rtu.Text = "Modbus RTU";
            // 
            // dcon
            // 
            this.dcon.Checked = true;
            this.dcon.CheckState = System.Windows.Forms.CheckState.Checked;
            this.dcon.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.dcon.Location = new System.Drawing.Point(41, 28);
            this.dcon.Name = "dcon";
            this.dcon.Size = new System.Drawing.Size(87, 16);
            this.dcon.TabIndex = 7;
            this.dcon.Text = "DCON";
            // 
            // tbChecksum
            // 
            this.tbChecksum.Controls.Add(this.check1);
            this.tbChecksum.Controls.Add(this.check0);
            this.tbChecksum.Location = new System.Drawing.Point(4, 28);
            this.tbChecksum.Name = "tbChecksum";
            this.tbChecksum.Size = new System.Drawing.Size(487, 110);
            this.tbChecksum.Text = "Checksum";
            // 
            // check1
            // 
            this.check1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.check1.Location = new System.Drawing.Point(266, 33);
            this.check1.Name = "check1";
            this.check1.Size = new System.Drawing.Size(180, 16);
            this.check1.TabIndex = 6;
            this.check1.Text = "Checksum Enabled";
            // 
            // check0
            // 
            this.check0.Checked = true;
            this.check0.CheckState = System.Windows.Forms.CheckState.Checked;
            this.check0.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.check0.Location = new System.Drawing.Point(39, 33);
            this.check0.Name = "check0";
            this.check0.Size = new System.Drawing.Size(175, 16);
            this.check0.TabIndex = 5;
            this.check0.Text = "Checksum Disabled";
            // 
            // tbParity
            // 
            this.tbParity.Controls.Add(this.o81);
            this.tbParity.Controls.Add(this.e81);
            this.tbParity.Controls.Add(this.n82);
            this.tbParity.Controls.Add(this.n81);
            this.tbParity.Location = new System.Drawing.Point(4, 28);
            this.tbParity.Name = "tbParity";
            this.tbParity.Size = new System.Drawing.Size(487, 110);
            this.tbParity.Text = "Format";
            // 
            // tbRTS
            // 
            this.tbRTS.Controls.Add(this.rts0);
            this.tbRTS.Location = new System.Drawing.Point(4, 28);
            this.tbRTS.Name = "tbRTS";
            this.tbRTS.Size = new System.Drawing.Size(487, 110);
            this.tbRTS.Text = "RTS for RS-485 ";
            // 
            // rts0
            // 
            this.rts0.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.rts0.Location = new System.Drawing.Point(125, 39);
            this.rts0.Name = "rts0";
            this.rts0.Size = new System.Drawing.Size(188, 16);
            this.rts0.TabIndex = 5;
            this.rts0.Text = "RTS_Control_Toggle";
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.btnCancel.Location = new System.Drawing.Point(134, 212);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(73, 33);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.btnOK.Location = new System.Drawing.Point(24, 212);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(73, 33);
            this.btnOK.TabIndex = 9;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lbTimeout
            // 
            this.lbTimeout.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbTimeout.Location = new System.Drawing.Point(248, -2);
            this.lbTimeout.Name = "lbTimeout";
            this.lbTimeout.Size = new System.Drawing.Size(79, 21);
            this.lbTimeout.Text = " Timeout";
            // 
            // lbComport
            // 
            this.lbComport.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbComport.Location = new System.Drawing.Point(24, 0);
            this.lbComport.Name = "lbComport";
            this.lbComport.Size = new System.Drawing.Size(154, 21);
            this.lbComport.Text = "COM Port";
            this.lbComport.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cboComport
            // 
            this.cboComport.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.cboComport.Location = new System.Drawing.Point(5, 22);
            this.cboComport.Name = "cboComport";
            this.cboComport.Size = new System.Drawing.Size(200, 26);
            this.cboComport.TabIndex = 18;
            // 
            // txtTimeout
            // 
            this.txtTimeout.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.txtTimeout.Location = new System.Drawing.Point(248, 22);
            this.txtTimeout.Name = "txtTimeout";
            this.txtTimeout.Size = new System.Drawing.Size(79, 26);
            this.txtTimeout.TabIndex = 16;
            this.txtTimeout.Text = "200";
            // 
            // lbTimeUnit
            // 
            this.lbTimeUnit.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbTimeUnit.Location = new System.Drawing.Point(333, 22);
            this.lbTimeUnit.Name = "lbTimeUnit";
            this.lbTimeUnit.Size = new System.Drawing.Size(35, 19);
            this.lbTimeUnit.Text = "ms";
            // 
            // o81
            // 
            this.o81.Checked = true;
            this.o81.CheckState = System.Windows.Forms.CheckState.Checked;
            this.o81.Location = new System.Drawing.Point(358, 32);
            this.o81.Name = "o81";
            this.o81.Size = new System.Drawing.Size(70, 23);
            this.o81.TabIndex = 28;
            this.o81.Text = "O,8,1";
            // 
            // e81
            // 
            this.e81.Checked = true;
            this.e81.CheckState = System.Windows.Forms.CheckState.Checked;
            this.e81.Location = new System.Drawing.Point(259, 32);
            this.e81.Name = "e81";
            this.e81.Size = new System.Drawing.Size(68, 23);
            this.e81.TabIndex = 27;
            this.e81.Text = "E,8,1";
            // 
            // n82
            // 
            this.n82.Checked = true;
            this.n82.CheckState = System.Windows.Forms.CheckState.Checked;
            this.n82.Location = new System.Drawing.Point(161, 32);
            this.n82.Name = "n82";
            this.n82.Size = new System.Drawing.Size(70, 23);
            this.n82.TabIndex = 26;
            this.n82.Text = "N,8,2";
            // 
            // n81
            // 
            this.n81.Checked = true;
            this.n81.CheckState = System.Windows.Forms.CheckState.Checked;
            this.n81.Location = new System.Drawing.Point(43, 32);
            this.n81.Name = "n81";
            this.n81.Size = new System.Drawing.Size(70, 23);
            this.n81.TabIndex = 25;
            this.n81.Text = "N,8,1";
            // 
            // ComportOption
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(509, 259);
            this.Controls.Add(this.lbTimeout);
            this.Controls.Add(this.lbComport);
            this.Controls.Add(this.cboComport);
            this.Controls.Add(this.txtTimeout);
            this.Controls.Add(this.lbTimeUnit);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tabOption);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ComportOption";
            this.Text = "COM Port Option";
            this.Load += new System.EventHandler(ComportOption_Load);
            this.tabOption.ResumeLayout(false);
            this.tbBaud.ResumeLayout(false);
            this.tbProtocol.ResumeLayout(false);
            this.tbChecksum.ResumeLayout(false);
            this.tbParity.ResumeLayout(false);
            this.tbRTS.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion


		#region Constructor
        //**********************************************
        //
        //
        public ComportOption()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }        
        #endregion Constructor

        #region form_okcancel
		/// <summary>
		/// Wired to Load in InitializeComponent, so it runs once, after every control exists and
		/// before the form is shown.
		/// </summary>
		private void ComportOption_Load(object sender, System.EventArgs e)
		{
			// Load first so the controls below show the stored options rather than the designer
			// defaults.
			LANNOTRA.Document.LoadSearchOption();

			// Indexed by baud code: slots 0-2 are null so codes 3..10 map straight to their check
			// box, code 3 being 1200 and code 10 being 115200.
			CheckBox[] baudBoxes = { null, null, null, baud3, baud4, baud5, baud6, baud7, baud8, baud9, baud10 };
			// k first tracks the position in the port list, then is reused as the loop counter
			// over sOption.baudrate.
			int i, k = 0;
			int baudCode;
			string backplanePort = string.Empty;

			if (LANNOTRA.Utility.OSPlatform > 0)
			{
				// Removes the fifth tab, RTS for RS-485, which is only offered when OSPlatform is
				// 0. This index depends on the order the tabs are added in InitializeComponent.
				this.tabOption.TabPages.RemoveAt( 4 );
			}

			//***********************************
			// Backplane port

			if( LANNOTRA.Utility.OSPlatform == 1 )
				backplanePort = "COM0";
			else if( LANNOTRA.Utility.OSPlatform == 2 )
				backplanePort = "COM1";
			else if( LANNOTRA.Utility.OSPlatform == 3 )
				backplanePort = "COM1";
			else if( LANNOTRA.Utility.OSPlatform == 4 )
				backplanePort = "COM1";
			else if( LANNOTRA.Utility.OSPlatform == 5 )
				backplanePort = "COM0";
			else
				backplanePort = string.Empty;

			// Get All serial Port
			string portname = "COM" + LANNOTRA.Utility.sOption.portNumber.ToString();
			// Every port returned by IOAPI.GetPortList is listed in the order given, so an item's
			// index is its position in that list.
			foreach( string coms in LANNOTRA.IOAPI.GetPortList() )
			{
				// Only the port matching this platform's backplane name gets the tag. When backplanePort is
				// empty, no port is tagged.
				if( coms != string.Empty && coms == backplanePort )
				{
                    cboComport.Items.Add(coms + "[Backplane]");
                }
				else
				{
					cboComport.Items.Add(coms);
				}

				// k counts every item added, so it equals the index of the item just added.
				if(coms == portname)
					cboComport.SelectedIndex = k;
				k++;
			}
			// Falls back to the first listed port when the saved port is no longer present.
			if( cboComport.SelectedIndex == -1 && cboComport.Items.Count > 0 )
				cboComport.SelectedIndex = 0;

			// Initial Setting
			txtTimeout.Text = LANNOTRA.Utility.sOption.useTimeout.ToString();

			// Clears the designer's default ticks (9600, 115200) so only saved codes end up
			// checked.
			for ( i=3; i<=10; i++)
				baudBoxes[i].Checked = false;
			// Each stored code must fall within 0..10 to index baudBoxes. For example, a stored
			// code 7 ticks baud7, the 19200 box.
			for ( k=0; k<LANNOTRA.Utility.sOption.baudrate.Count; k++) 
			{
				baudCode = (short) LANNOTRA.Utility.sOption.baudrate[k];	
				// Codes 0-2 have no check box and are skipped.
				if (baudCode >= 3)
					baudBoxes[baudCode].Checked = true;	
			}


			// The two checksum boxes are independent, so both or neither may be set.
			check0.Checked = LANNOTRA.Utility.sOption.noChecksum;
			check1.Checked = LANNOTRA.Utility.sOption.needChecksum;

			// Protocol and format flags are copied one to one, and none are cross-checked against
			// each other.
			dcon.Checked = LANNOTRA.Utility.sOption.useDCON;				
			rtu.Checked = LANNOTRA.Utility.sOption.useRTU;
			ascii.Checked = LANNOTRA.Utility.sOption.useASCII;

			n81.Checked = LANNOTRA.Utility.sOption.useN81;				
			n82.Checked = LANNOTRA.Utility.sOption.useN82;
			e81.Checked = LANNOTRA.Utility.sOption.useEven;
			o81.Checked = LANNOTRA.Utility.sOption.useOdd;

			// rts0 is set even when its tab was removed, so the stored flag comes back unchanged
			// through btnOK_Click on those platforms.
			rts0.Checked = LANNOTRA.Utility.sOption.needRTSToggle;
		}

		/// <summary>
		/// Writes every control back into sOption in order, then persists. Nothing is validated
		/// beyond the numeric conversions.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			CheckBox[] baudBoxes = { null, null, null, baud3, baud4, baud5, baud6, baud7, baud8, baud9, baud10 };
			string portItem;
			short port;
			int i;

			//**************			
			// With no port listed, the saved port is kept.
			portItem = cboComport.SelectedIndex == -1 ? "COM" + LANNOTRA.Utility.sOption.portNumber : (string) cboComport.Items[cboComport.SelectedIndex];
            // port is assigned on both branches below, so -1 never survives: a failed parse throws
            // instead.
            port = -1;
            // A tagged item such as "COM1[Backplane]" keeps one digit after "COM". An untagged
            // "COM12" parses everything after "COM" to 12.
            if (portItem.IndexOf("[Backplane]") >= 0)
                port = Convert.ToInt16(portItem.Substring(3, 1));
            else
                port = Convert.ToInt16(portItem.Substring(3));

			// Option
			LANNOTRA.Utility.sOption.portNumber = port;	

			// Convert.ToInt16 throws for text such as "abc" or "40000". Nothing here catches it,
			// so the later assignments, the save and Close are skipped, while portNumber has
			// already changed.
			LANNOTRA.Utility.sOption.useTimeout = Convert.ToInt16(txtTimeout.Text);

			// Option
			LANNOTRA.Utility.sOption.baudrate.Clear();	
			// Stores codes from high to low; ticking 115200 and 9600 saves [10, 6].
			for(i=10; i>=3; i--)
			{
				if(baudBoxes[i].Checked)
					LANNOTRA.Utility.sOption.baudrate.Add((short)i);
			}

			// Option
			LANNOTRA.Utility.sOption.noChecksum = check0.Checked;
			LANNOTRA.Utility.sOption.needChecksum = check1.Checked;

			// Option
			LANNOTRA.Utility.sOption.useDCON = dcon.Checked;			
			LANNOTRA.Utility.sOption.useRTU = rtu.Checked ;
			LANNOTRA.Utility.sOption.useASCII = ascii.Checked;

			LANNOTRA.Utility.sOption.useN81 = n81.Checked;			
			LANNOTRA.Utility.sOption.useN82 = n82.Checked;
			LANNOTRA.Utility.sOption.useEven = e81.Checked;
			LANNOTRA.Utility.sOption.useOdd = o81.Checked;

			LANNOTRA.Utility.sOption.needRTSToggle = rts0.Checked;

			// Saving and then loading again leaves sOption holding what LoadSearchOption reads
			// back from storage, rather than the values just assigned.
			LANNOTRA.Document.SaveSearchOption();
			LANNOTRA.Document.LoadSearchOption();
			
			this.Close();
		}

		/// <summary>
		/// Leaves sOption untouched; whatever was changed in the controls is dropped with the form.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();			
		}
		#endregion form_okcancel
	}
}
