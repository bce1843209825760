/*
 * Shows a modal form for the I/O object's module, titled with its ID and firmware, and raises an
 * event if the form fails.
 */
using System;
using System.Windows.Forms;



namespace LANNOTRA
{
    public class DL_302 : IPlugin
    {
        public void Execute(CIO io, bool ifOffline)
        {
            try
            {
                frmLC302 frm = new frmLC302(io, ifOffline);
                frm.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                frm.ShowDialog();
                // ShowDialog blocks until the form closes, and a modal form is not disposed on
                // closing, so it is disposed here.
                frm.Dispose();
            }
            catch (System.Exception ex)
            {
                EventCenter.Raise(io.module.ID + "Load Form Failed", ex.Message);
            }
        }

    }
}
