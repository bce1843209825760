/*
 * Opens a modal form for the given I/O module and reports any failure through EventCenter,
 * labelled with the module's ID.
 */
using System;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Windows.Forms;

namespace LANNOTRA
{
  public class I8093W : IPlugin
  {
    public void Execute(CIO io, bool ifOffline)
    {
      try
      {
        using (frmI8093W form = new frmI8093W(io))
        {
          if (form.ShowDialog() == DialogResult.OK)
          {
            form.Text = io.module.ID + "====Slot[" + io.slotLocate.ToString() + "]";
          }
        }
      }
      catch (System.Exception ex)
      {
        // Errors from building or showing the form are reported here rather than rethrown, so
        // Execute returns normally.
        EventCenter.Raise(io.module.ID + " Load Form Failed", ex.Message);
      }
    }
  }
}
