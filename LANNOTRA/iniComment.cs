using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// A comment for a slot's section of the offline configuration file; ToRemote keeps it with
    /// the slot's configuration commands.
    /// </summary>
    public class iniComment : UserControl
    {
        private CIO gIO;
        private Label lbComment;
        private TextBox txtComment;
        public string assemName = string.Empty;
        public string assemVer = string.Empty;

        public iniComment(CIO io)
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            assemName = name.Name;
            assemVer = name.Version.ToString();
            gIO = io;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lbComment = new Label();
            this.txtComment = new TextBox();
            this.SuspendLayout();
            this.lbComment.Location = new Point(0, 3);
            this.lbComment.Name = "lbComment";
            this.lbComment.Size = new Size(90, 20);
            this.lbComment.Text = "Comment";
            this.txtComment.Location = new Point(92, 0);
            this.txtComment.Name = "txtComment";
            this.txtComment.Size = new Size(248, 22);
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.lbComment);
            this.Controls.Add(this.txtComment);
            this.Name = "iniComment";
            this.Size = new Size(340, 24);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Keeps the comment as the slot's COMMENT command (lead ';', the comment character of the
        /// file); an empty comment removes nothing and adds nothing.
        /// </summary>
        public void ToRemote()
        {
            if (txtComment.Text == string.Empty)
                return;
            int index = -1;
            OffLineIO.SetCmd(gIO, gIO.netAddress, gIO.slotLocate, ref index, "3B", "COMMENT", txtComment.Text);
        }
    }
}
