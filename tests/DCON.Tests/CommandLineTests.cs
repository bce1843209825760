/*
 * Drives the main window's command line screen through its controls and checks what the connected
 * modules answer. OnCommandLine resets the settings to port 1 and shows a new frmMain. It then
 * registers a handler for the terminal form and clicks the toolbar button that opens it. The
 * handler sets the baud rate, runs the test's action and always closes the window. Tests gather
 * what they see into lists inside the action and assert only once OnCommandLine has returned, so a
 * failing check never runs while the terminal is still open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DCON_Utility;
using LANNOTRA;
using Xunit;

namespace DCON.Tests
{
    /// <summary>
    /// The Command Line window, opened from the main window's toolbar.
    /// </summary>
    [Collection("Line")]
    public class CommandLineTests : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can release the window a test created; it stays null when a test fails
        /// before one is built.
        /// </summary>
        private frmMain main;

        public void Dispose()
        {
            if (main != null)
                main.Dispose();
        }

        /// <summary>
        /// Opens the command line on COM1 at 9600 N81 and runs act on it, then closes it.
        /// </summary>
        private void OnCommandLine(Action<frmTerminal> act)
        {
            // Runs before frmMain is constructed, so the new window starts from these settings
            // rather than from an earlier test's.
            Ui.Reset("Port=1");
            main = new frmMain();
            main.Show();
            // Registered before the toolbar click at the end of this method, because that click is
            // what opens the terminal this handler acts on.
            Ui.When<frmTerminal>(t =>
            {
                // Set before the action so every command the action sends goes out at the same
                // rate.
                Ui.Get<ComboBox>(t, "cboBaudrate").SelectedIndex = 4;
                try
                {
                    act(t);
                }
                finally
                {
                    // In finally so an action that throws still closes the terminal and the
                    // toolbar click can return.
                    t.Close();
                }
            });
            Ui.Click(Ui.Get<ToolBar>(main, "searchBar"), "terminal");
        }

        /// <summary>
        /// Reads txtRec straight after PerformClick, so it returns whatever the box shows once the
        /// click's handler has finished: a reply, or the text "Response Timeout".
        /// </summary>
        private static string Send(frmTerminal t, string cmd)
        {
            Ui.Get<TextBox>(t, "txtCmd").Text = cmd;
            Ui.Get<Button>(t, "btnSendCmd").PerformClick();
            return Ui.Get<TextBox>(t, "txtRec").Text;
        }

        [Fact]
        public void CommandsGetTheModulesReplies()
        {
            List<string> replies = new List<string>();
            OnCommandLine(t =>
            {
                // Back from the backplane port to a serial one; letters typed are upper case
                // where they are typed.
                Ui.Activate(t);
                ComboBox ports = Ui.Get<ComboBox>(t, "cboComport");
                // Switching to the backplane port and back checks that commands still reach COM1
                // after the port has been changed.
                ports.SelectedIndex = ports.Items.IndexOf("COM0[Backplane]");
                ports.SelectedIndex = ports.Items.IndexOf("COM1");
                TextBox cmd = Ui.Get<TextBox>(t, "txtCmd");
                // Inserting at position 1 puts the letters after the first character. With the box
                // holding "$01M", "a" then "b" gives the recorded "$AB01M".
                cmd.SelectionStart = 1;
                cmd.SelectedText = "a";
                cmd.SelectedText = "b";
                replies.Add(cmd.Text);
                replies.Add(Send(t, "$01M"));
                // An unknown command letter gets the "?01" answer instead of a timeout.
                replies.Add(Send(t, "$01X"));
                // Nothing answers at address 09, so the box shows "Response Timeout".
                replies.Add(Send(t, "$09M"));
                // The checksum option changes from here on; the module at address 02 still
                // answers, and the box shows "!027017".
                Ui.Get<ComboBox>(t, "cboChecksum").SelectedIndex = 1;
                replies.Add(Send(t, "$02M"));
                // Protocol index 1 sends spaced hex bytes. The reply comes back in the same form,
                // each byte followed by a space, so the expected text ends with one.
                Ui.Get<ComboBox>(t, "cboProtocol").SelectedIndex = 1;
                replies.Add(Send(t, "04 46 00"));
            });
            // The expected order is the order of the Add calls above: the typed text first, then
            // the five replies.
            Assert.Equal(new[] { "$AB01M", "!017050", "?01", "Response Timeout", "!027017", "04 46 00 37 30 36 30 49 A9 " }, replies);
        }

        [Fact]
        public void CatalogueGivesCommandNamesAndTexts()
        {
            List<string> seen = new List<string>();
            OnCommandLine(t =>
            {
                // Choosing a model is what fills cboIOList with module names.
                Ui.Get<ComboBox>(t, "cboModel").SelectedIndex = 1;
                ComboBox ids = Ui.Get<ComboBox>(t, "cboIOList");
                // Joined with commas here and padded with commas in the check below, so Contains
                // matches "7050" only as a whole entry.
                seen.Add(string.Join(",", ToStrings(ids.Items)));
                ids.SelectedIndex = ids.Items.IndexOf("7050");
                ListBox names = Ui.Get<ListBox>(t, "lstCmd");
                seen.Add(string.Join(",", ToStrings(names.Items)));
                // Choosing a command name fills txtCmd with its template, checked below as "$AAF".
                names.SelectedIndex = names.Items.IndexOf("Read Firmware Version");
                seen.Add(Ui.Get<TextBox>(t, "txtCmd").Text);
            });
            Assert.Contains(",7050,", "," + seen[0] + ",");
            Assert.StartsWith("Read Module Name,Read Firmware Version,Read Configuration,Set Configuration,", seen[1]);
            Assert.Contains(",Read DI/DO Status,", seen[1]);
            Assert.Equal("$AAF", seen[2]);
        }

        [Fact]
        public void ResultsAreSavedToTheLoggerReport()
        {
            // The file name carries today's date. Deleting it first makes the first line read at
            // the end come from this run's save.
            string log = Document.logPath + "Command_Line_Result_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
            if (File.Exists(log))
                File.Delete(log);
            List<string> events = new List<string>();
            OnCommandLine(t =>
            {
                Ui.Activate(t);
                Ui.Get<ComboBox>(t, "cboProtocol").SelectedIndex = 1;
                // Address 09 does not answer, so the one event recorded ends with "(Response
                // Timeout)".
                Send(t, "09 46 00");
                // Read before the save, so the check on the file below compares it with exactly
                // what the list held.
                events.AddRange(ToStrings(Ui.Get<ListBox>(t, "lstEvent").Items));
                Ui.Get<Button>(t, "btnSaveEvent").PerformClick();
                // A Modbus ASCII frame: ':', the bytes in hex and their LRC, then CR LF.
                Ui.Get<ComboBox>(t, "cboProtocol").SelectedIndex = 2;
                // The LRC is the two's complement of the byte sum. Here 01+03+00+00+00+01 = 05,
                // and 0x100-0x05 = FB, which the event shows appended to the frame.
                Send(t, ":010300000001");
                events.Add(Ui.Get<ListBox>(t, "lstEvent").Items[1].ToString());
            });
            // One event from the hex send plus the second list entry after the ASCII send.
            Assert.Equal(2, events.Count);
            Assert.EndsWith("==> (Response Timeout)", events[0]);
            // The file line must end with a space and the event text, so anything the save adds
            // can only come before it.
            Assert.EndsWith(" " + events[0], File.ReadAllLines(log)[0]);
            Assert.Contains("[ :010300000001FB ]", events[1]);
        }

        /// <summary>
        /// Turns a control's item collection into strings; a null item throws
        /// NullReferenceException.
        /// </summary>
        private static List<string> ToStrings(System.Collections.IEnumerable items)
        {
            List<string> list = new List<string>();
            foreach (object o in items)
                list.Add(o.ToString());
            return list;
        }
    }
}
