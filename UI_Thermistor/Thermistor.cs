/*
 * Opens the thermistor dialog modally for the given I/O module and reports any failure through
 * EventCenter instead of throwing.
 */
using System;
using System.Windows.Forms;


namespace LANNOTRA
{
    public class Thermistor : IPlugin
    {
        public void Execute(CIO io, bool ifOffline)
        {
            try
            {
                UI_Thermistor form = new UI_Thermistor(io, ifOffline);
                if (form.ShowDialog() == DialogResult.OK)
                {
                    form.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                }

                // A form shown with ShowDialog is not disposed when it closes, so it is released
                // here.
                form.Dispose();
            }
            catch (Exception ex)
            {
                // The message is the module ID followed by the failure text.
                EventCenter.Raise(io.module.ID + "Load Form Failed", ex.Message);
            }
        }

    }
}
