/*
 * Opens a modal UI_DIO dialog for the given io and offline flag, then disposes it, reporting any
 * failure to EventCenter with the module ID.
 */
using System;
using System.Windows.Forms;

namespace LANNOTRA
{
    public class DIO : IPlugin
    {
        public void Execute(
           CIO io,
           bool ifOffline
           )
        {
            try
            {
                UI_DIO frm = new UI_DIO(io, ifOffline);
                if (DialogResult.OK == frm.ShowDialog())
                {
                    frm.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                }
                // A form closed after ShowDialog is not disposed automatically, so it is disposed
                // here.
                frm.Dispose();
            }
            catch (Exception e)
            {
                EventCenter.Raise("" + io.module.ID + "Load Form Failed", e.Message);
            }
        }
    }
}
