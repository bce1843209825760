/*
 * Defines DALI wait options, a per-device address record and a plugin whose Execute shows the DALI
 * form modally for the given I/O, titles it with module ID and firmware on OK, then disposes it;
 * exceptions are reported through EventCenter.
 */
using System;
using System.Windows.Forms;

namespace LANNOTRA
{
    public enum DALI_WAIT_OPT
    {
        /// <summary>
        /// Starting at 1 makes the remaining options 2 through 5, so none equals zero.
        /// </summary>
        wait_Response    = 1,
        wait_LampResponse,
        wait_Searching   ,
        wait_Changing    ,
        wait_Allocating  
    }

    public struct DALIStruct                                             
    {
        public Int16 address;
        public Boolean addrAllocated;
        public Int16 group;
    }
                        
    public class DALI : LANNOTRA.IPlugin
    {
        public void Execute(CIO io, Boolean ifOffline)
        {
            try
            {
                frmDALI frm = new frmDALI(io,ifOffline);
                if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    frm.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                }
                frm.Dispose();

            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, io.module.ID + "Load Form Failed");
            }
        }
    }
}
