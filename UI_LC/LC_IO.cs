/*
 * Shows the LC form modally for the given module, retitles it after an OK result and disposes it;
 * exceptions are reported through EventCenter rather than rethrown.
 */
using System;

namespace LANNOTRA
{
    public class LC_IO : IPlugin
	{
        public void Execute(CIO io, bool ifOffline)
        {
            try
            {
                frm_LC frm = new frm_LC(io, ifOffline);
                if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    frm.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                // A form shown with ShowDialog is not disposed on close, so it must be released
                // here.
                frm.Dispose();
            }
            catch (Exception ex)
            {
                EventCenter.Raise(io.module.ID + "Load Form Failed", ex.Message);
            }
        }
    }
}
