using System;
using System.Windows.Forms;

namespace LANNOTRA
{
    public class StrainGauge : IPlugin
    {
        /// <summary>
        /// Opens the strain gauge form modally for the given io, passing ifOffline through to the
        /// form.
        /// </summary>
        public void Execute(CIO io,bool ifOffline)
        {
            try
            {
                frmStrain_Gauge frmIO = new frmStrain_Gauge(io, ifOffline);
                frmIO.ShowDialog();
                // A form shown with ShowDialog is not disposed when it closes, so it is released
                // here.
                frmIO.Dispose();
            }
            catch(Exception ex)
            {
                // The event name is the module ID joined directly to the text, with no separator.
                EventCenter.Raise(io.module.ID + "Load Form Failed", ex.Message);
            }
        }
    }

}
