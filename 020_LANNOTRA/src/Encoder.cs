using System;

namespace LANNOTRA
{
    public class Encoder : IPlugin
    {
        public void Execute(CIO io, bool ifOffline)
        {
            try 
            {
                frmEncoder fEncoder = new frmEncoder(io, ifOffline);
                fEncoder.ShowDialog();
                // Dispose is skipped if ShowDialog throws, because control jumps to the catch.
                fEncoder.Dispose();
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
