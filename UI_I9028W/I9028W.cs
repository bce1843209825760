namespace LANNOTRA
{
    public class I9028W : IPlugin
    {
        public void Execute(CIO io, bool ifOffline)
        {
            try
            {
                // Shown modally, so Execute returns only after the user closes the form.
                frmI9028W f = new frmI9028W(io);
                if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    f.Text = io.module.ID + "====Slot[" + io.slotLocate + "]";
                }
                // ShowDialog does not dispose the form on close, hence the explicit release.
                f.Dispose();

            }
            catch (System.Exception ex)
            {
                // Failures are reported under the module ID rather than rethrown.
                EventCenter.Raise(io.module.ID + " Load Form Failed", ex.Message);
            }
        }
    }
}
