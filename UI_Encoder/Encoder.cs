using System;

namespace LANNOTRA
{
    public class Encoder : IPlugin
    {
        public void Execute(CIO io, bool ifOffline)
        {
            try 
            {
                // The form is disposed also when ShowDialog throws.
                using (frmEncoder fEncoder = new frmEncoder(io, ifOffline))
                {
                    fEncoder.ShowDialog();
                }
            }
            catch (Exception ex) 
            {
                // The event name is the module ID with "Load Form Failed" appended, so each module
                // reports failures under its own name.
                EventCenter.Raise(io.module.ID + "Load Form Failed", ex.Message);
            } // end of catch
        } // end of void Execute
    }
}
