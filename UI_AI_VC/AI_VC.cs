using LANNOTRA;
using System;
using System.Windows.Forms;

namespace LANNOTRA
{
    public class AI_VC : IPlugin
    {
        /// <summary>
        /// To call Form
        /// </summary>
        /// <param name="io">Module define</param>
        /// <param name="ifOffline">Determine online or offline</param>
        public void Execute(CIO io, bool ifOffline)
        {
            try
            {
                // Any exception from building or showing the dialog is caught below and reported,
                // never rethrown to the host.
                frmAI_VC dlg = new frmAI_VC(io, ifOffline);

                // If return value is ok(yes/okay) do something
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // This caption is set only after the modal dialog has closed.
                    dlg.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                }
                // To close form
                dlg.Dispose();
                

            }
            catch (Exception ex)
            {
                // The message is the module ID with the text appended directly, no separator; the
                // exception detail goes separately as the second argument.
                EventCenter.Raise(io.module.ID + "Load Form Failed", ex.Message);
            }
        }
    }
}
