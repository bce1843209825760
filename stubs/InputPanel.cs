// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the soft keyboard of Windows CE, which a
// desktop does not have: it keeps the Enabled flag and reports its changes, and shows nothing.
using System;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel
    {
        private bool enabled = false;

        public event EventHandler EnabledChanged;

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled == value)
                    return;
                enabled = value;
                if (EnabledChanged != null)
                    EnabledChanged(this, EventArgs.Empty);
            }
        }
    }
}
