/*
 * Opens the frmI8014W dialog modally for the given module, then disposes it. Any exception is
 * reported through EventCenter.Raise, tagged with the module ID.
 */
using System;
using System.Windows.Forms;

namespace LANNOTRA
{
    public class I8014W : IPlugin
    {
        public void Execute(CIO io, bool ifOffline)
        {
            try
            {
                frmI8014W frm = new frmI8014W(io);
                if (frm.ShowDialog() == DialogResult.OK)
                    frm.Text = io.module.ID + "====Slot[" + io.slotLocate + "]";
                frm.Dispose();
            }
            catch (Exception x)
            {
                EventCenter.Raise(io.module.ID + " Load Form Failed", x.Message);
            }
        }
    }
}
