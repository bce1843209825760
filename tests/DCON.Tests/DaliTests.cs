/*
 * Checks the DALI master screen: gear addresses, groups, lamp settings, scenes, raw commands and
 * the event log. Open sets up a scan of address 16 on port 1 and passes it to Ui.OpenModule, with
 * frmDALI as the form to use. It also passes a check that counts the form as idle once its
 * waitStatus field is false. Each test gives a function that takes the form and returns its steps.
 * Some steps talk to the bus directly through the form's gIO object and the shared cmd, bypassing
 * the screen. Results collect in seen and are asserted only after Open returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DCON_Utility;
using LANNOTRA;
using Xunit;

namespace DCON.Tests
{
    /// <summary>
    /// The DALI screen (UI_DALI.dll) on the stand-in's DALI master (COM1 address 16), whose bus
    /// holds gears at short addresses 0 (group 0), 1 (groups 0 and 1), 5 and one without an
    /// address. A step waits until the screen has finished polling the job before it. What a test
    /// changes on the bus is set back at its end.
    /// </summary>
    [Collection("Line")]
    public class DaliTests : IDisposable
    {
        private frmMain main;
        /// <summary>
        /// Filled in step order by the test's steps; each assertion compares the whole list.
        /// </summary>
        private readonly List<string> seen = new List<string>();
        /// <summary>
        /// Passed by ref to every direct protocol call in a test. xUnit builds a new instance for
        /// each test, so no two tests share it.
        /// </summary>
        private CmdDebug cmd = new CmdDebug("");

        public void Dispose()
        {
            if (main != null)
                main.Dispose();
        }

        /// <summary>
        /// extra goes last in the option list; it is empty unless a test needs one more setting, as
        /// the event log test does with "Debug=1".
        /// </summary>
        private void Open(Func<Form, Action[]> steps, string extra = "")
        {
            main = Ui.OpenModule(new[] { "Port=1", "StartAddress=16", "EndAddress=16", "Timeout=50", "BaudRate=6", "N82=0", "E81=0", "O81=0", extra },
                0, f => f.GetType().FullName == "LANNOTRA.frmDALI", steps, f => !Ui.Get<bool>(f, "waitStatus"));
        }

        /// <summary>
        /// The nodes of a tree with their children, e.g. "DALI 1(Group 0,Group 1)"; only those
        /// with children when filled is set.
        /// </summary>
        private static string Tree(Form f, string tree, bool filled = false)
        {
            // A node with no children shows just its text. With filled set, such nodes are left
            // out, so empty groups disappear and the group tree reads "Group 0(Address 0,Address
            // 1) Group 1(Address 1)".
            return string.Join(" ", Ui.Get<TreeView>(f, tree).Nodes.Cast<TreeNode>().Where(n => !filled || n.Nodes.Count > 0).Select(n => n.Text
                + (n.Nodes.Count > 0 ? "(" + string.Join(",", n.Nodes.Cast<TreeNode>().Select(c => c.Text)) + ")" : "")));
        }

        private static void Select(Form f, string combo, string item)
        {
            ComboBox c = Ui.Get<ComboBox>(f, combo);
            // An item that is not in the list gives IndexOf -1, which clears the selection rather
            // than throwing.
            c.SelectedIndex = c.Items.IndexOf(item);
        }

        private static void Click(Form f, string button)
        {
            Ui.ClickOn(Ui.Get<Button>(f, button));
        }

        /// <summary>
        /// Both tab levels are switched first so the lamp controls are on screen. A null target
        /// leaves cboLampGroup as it was, as the lamp option 0 call does.
        /// </summary>
        private static void Lamp(Form f, int option, string target)
        {
            Ui.Tab(Ui.Get<TabControl>(f, "tabDALI"), "DALI");
            Ui.Tab(Ui.Get<TabControl>(f, "tbDali"), "Direct Lamp Control");
            Ui.Get<ComboBox>(f, "cboLampOption").SelectedIndex = option;
            if (target != null)
                Select(f, "cboLampGroup", target);
        }

        private static string Text(Form f, params string[] boxes)
        {
            return string.Join(" ", boxes.Select(b => Ui.Get<TextBox>(f, b).Text));
        }

        /// <summary>
        /// values must follow the order of boxes and have at least six entries, or the loop throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static void Configure(Form f, params string[] values)
        {
            string[] boxes = { "txtMaxLevel", "txtMinLevel", "txtPowerONLevel", "txtFailureLevel", "txtFadeTime", "txtFadeRate" };
            for (int i = 0; i < boxes.Length; i++)
                Ui.Get<TextBox>(f, boxes[i]).Text = values[i];
            Click(f, "btnUpdateLampConfig");
        }

        /// <summary>
        /// Same six boxes in the same order as Configure, so a read can be compared directly with
        /// the values written.
        /// </summary>
        private string Configuration(Form f)
        {
            return Text(f, "txtMaxLevel", "txtMinLevel", "txtPowerONLevel", "txtFailureLevel", "txtFadeTime", "txtFadeRate");
        }

        [Fact]
        public void FoundMasterShowsTheGearsAndTheirGroups()
        {
            Open(f => new Action[] { delegate
            {
                seen.Add(f.Text);
                seen.Add(Tree(f, "tView"));
                seen.Add(Tree(f, "tvGroup", true));
            } });
            Assert.Equal(new[] {
                "DALI-M Firmware[A100]",
                "DALI 0(Group 0) DALI 1(Group 0,Group 1) DALI 5",
                "Group 0(Address 0,Address 1) Group 1(Address 1)" }, seen);
        }

        [Fact]
        public void AddressesAreAllocatedChangedAndRemoved()
        {
            Open(f =>
            {
                Action addresses = delegate
                {
                    // Each step after the first records the address list and the status label
                    // before acting. It therefore shows what the previous step left once polling
                    // had finished.
                    seen.Add(string.Join(" ", Ui.Get<ComboBox>(f, "cboOldAddr").Items.Cast<string>()) + " " + Ui.Get<Label>(f, "lbUpdateAddr").Text);
                };
                // to is used as an index into cboDALIAddr, so item n of that list must be address
                // n.
                Action<string, string> change = (from, to) =>
                {
                    Select(f, "cboOldAddr", from);
                    Ui.Get<ComboBox>(f, "cboDALIAddr").SelectedIndex = int.Parse(to);
                    Click(f, "btnChangeAddr");
                };
                // Read with the expected list below. Allocating gives the unaddressed gear address
                // 2, and removing 2 takes it away again. Allocate New moves gear 5 to 2, and
                // changing 2 to 5 moves it back. Changing 0 to 1 hits a taken address. A full
                // allocation gives 0 1 2 3; changing 2 to 5 and removing 3 leaves the bus as it
                // began.
                return new Action[] {
                    delegate { Click(f, "btnAllocateNoAddress"); },
                    delegate { addresses(); Select(f, "cboOldAddr", "2"); Click(f, "btnRemoveAddr"); },
                    delegate { addresses(); Select(f, "cboOldAddr", "5"); Click(f, "btnAllocateNew"); },
                    delegate { addresses(); change("2", "5"); },
                    delegate { addresses(); change("0", "1"); },
                    delegate { addresses(); Click(f, "btnAllocate"); },
                    delegate { addresses(); change("2", "5"); },
                    delegate { Select(f, "cboOldAddr", "3"); Click(f, "btnRemoveAddr"); },
                    delegate { seen.Add(Tree(f, "tView")); } };
            });
            Assert.Equal(new[] {
                "0 1 2 5 ",
                "0 1 5 changing DALI address OK",
                "0 1 2 ",
                "0 1 5 changing DALI address OK",
                "0 1 5 invalid new address",
                "0 1 2 3 invalid new address",
                "DALI 0(Group 0) DALI 1(Group 0,Group 1) DALI 5" }, seen);
        }

        [Fact]
        public void GearJoinsAndLeavesAGroup()
        {
            Open(f => new Action[] { delegate
            {
                Select(f, "cboOldAddr", "5");
                // Index 3 is Group 3, as the expected tree shows; removing from the group
                // afterwards leaves the bus as before.
                Ui.Get<ComboBox>(f, "cboAddInGroup").SelectedIndex = 3;
                Click(f, "btnAddtoGroup");
                seen.Add(Tree(f, "tView") + " | " + Tree(f, "tvGroup", true));
                Click(f, "btnRemoveFromGroup");
                seen.Add(Tree(f, "tView") + " | " + Tree(f, "tvGroup", true));
            } });
            Assert.Equal(new[] {
                "DALI 0(Group 0) DALI 1(Group 0,Group 1) DALI 5(Group 3) | Group 0(Address 0,Address 1) Group 1(Address 1) Group 3(Address 5)",
                "DALI 0(Group 0) DALI 1(Group 0,Group 1) DALI 5 | Group 0(Address 0,Address 1) Group 1(Address 1)" }, seen);
        }

        [Fact]
        public void LampConfigurationIsWrittenToItsTargetAndReadBack()
        {
            Open(f => new Action[] { delegate
            {
                // Group 1 holds gear 1 alone; the others keep their levels.
                Lamp(f, 1, "1");
                seen.Add(Configuration(f));
                Configure(f, "200", "10", "150", "100", "3", "5");
                seen.Add(Configuration(f));
                // Reading gear 0 after the write shows the other gears kept their levels.
                Lamp(f, 2, "0");
                seen.Add(Configuration(f));
                Lamp(f, 0, null);
                // Writes the factory values back through option 0 so later tests find the gears
                // unchanged.
                Configure(f, "254", "1", "254", "254", "0", "7");
                seen.Add(Configuration(f));
            } });
            Assert.Equal(new[] { "254 1 254 254 0 7", "200 10 150 100 3 5", "254 1 254 254 0 7", "254 1 254 254 0 7" }, seen);
        }

        [Fact]
        public void PowerCommandsAndOutputChangeTheLevel()
        {
            Open(f => new Action[] { delegate
            {
                // The status label reads "address 11": a DALI short address command byte is
                // address*2+1, so gear 5 gives 11.
                Lamp(f, 2, "5");
                Ui.Get<TextBox>(f, "txtLampOutput").Text = "100";
                Click(f, "btnLampOutput");
                seen.Add(Text(f, "txtCurrentLevel") + " " + Ui.Get<Label>(f, "lbLampStatus").Text);
                // Operations 0, 8 and 5 give levels 0, 1 and 254. The last restores the level the
                // other tests expect.
                foreach (int command in new[] { 0, 8, 5 })
                {
                    Ui.Get<ComboBox>(f, "cboLampOperation").SelectedIndex = command;
                    Click(f, "btnLampControl");
                    seen.Add(Text(f, "txtCurrentLevel"));
                }
            } });
            Assert.Equal(new[] { "100 address 11[11], current level 100[100] ", "0", "1", "254" }, seen);
        }

        [Fact]
        public void SceneStoresTheLevelAndIsRecalledAndRemoved()
        {
            Open(f =>
            {
                ListBox scenes = Ui.Get<ListBox>(f, "lstScene");
                return new Action[] { delegate
                {
                    Lamp(f, 2, "5");
                    Ui.Get<TextBox>(f, "txtLampOutput").Text = "120";
                    Click(f, "btnLampOutput");
                    // Choosing the scene recalls it; an empty scene leaves the level.
                    Ui.Get<ComboBox>(f, "cboScene").SelectedIndex = 2;
                    // The list entry then reads "Scene 2, 120", the level set just above.
                    Click(f, "btnSaveSecene");
                    seen.Add(scenes.Items[2].ToString());
                    // Operation 0 takes the level to 0, so the recall below visibly brings back
                    // 120.
                    Ui.Get<ComboBox>(f, "cboLampOperation").SelectedIndex = 0;
                    Click(f, "btnLampControl");
                    seen.Add(Text(f, "txtCurrentLevel"));
                    // Cleared first because SelectedIndexChanged fires only when the index
                    // changes; setting 2 while it is already 2 would not recall the scene.
                    scenes.SelectedIndex = -1;
                    scenes.SelectedIndex = 2;
                    seen.Add(Text(f, "txtCurrentLevel"));
                    // With the level box empty, removing the scene leaves it "255 [Not Defined]".
                    Ui.Get<TextBox>(f, "txtCurrentLevel").Text = "";
                    Click(f, "btnRemoveScene");
                    seen.Add(scenes.Items[2].ToString());
                    short level = 0;
                    // Asks gear byte 11 for scene 2 directly, so the check covers the gear itself
                    // and not only the list text.
                    DALIProtocol.DALI_GetSceneLevel(Ui.Get<CIO>(f, "gIO"), ref cmd, 11, 2, ref level);
                    seen.Add(level.ToString());
                    // Operation 5 puts the level back to 254 for the other tests.
                    Ui.Get<ComboBox>(f, "cboLampOperation").SelectedIndex = 5;
                    Click(f, "btnLampControl");
                } };
            });
            Assert.Equal(new[] { "Scene 2, 120", "0", "120", "Scene 2, 255 [Not Defined]", "255" }, seen);
        }

        [Fact]
        public void CommandFromTheListAndTheDtrAreSent()
        {
            Open(f =>
            {
                Label status = Ui.Get<Label>(f, "lbDALIStatus");
                Action<int> send = index =>
                {
                    Ui.Get<ComboBox>(f, "cboDALICmdList").SelectedIndex = index;
                    Click(f, "btnSendDaliCmd");
                    // The regex turns a timing such as "wT= 12ms" into "wT= Nms", so the text can
                    // be compared whatever the bus took.
                    seen.Add(Ui.Get<TextBox>(f, "txtDALICmd").Text + " " + Regex.Replace(status.Text, "[0-9]+ms", "Nms"));
                };
                return new Action[] {
                    delegate
                    {
                        Ui.Tab(Ui.Get<TabControl>(f, "tabDALI"), "DALI");
                        Ui.Tab(Ui.Get<TabControl>(f, "tbDali"), "DALI Command");
                        // A group command shows the group and scene numbers and keeps the one chosen.
                        ComboBox group = Ui.Get<ComboBox>(f, "cboGroup");
                        // Command 43 is chosen and group 3 picked before switching to 41. The
                        // recorded "True 16 99" shows the group list still visible with its 16
                        // entries.
                        Ui.Get<ComboBox>(f, "cboDALICmdList").SelectedIndex = 43;
                        group.SelectedIndex = 3;
                        Ui.Get<ComboBox>(f, "cboDALICmdList").SelectedIndex = 41;
                        seen.Add(group.Visible + " " + group.Items.Count + " " + Ui.Get<TextBox>(f, "txtDALICmd").Text);
                        Ui.Get<ComboBox>(f, "cboDALICmdOption").SelectedIndex = 2;
                        Select(f, "cboGroup", "1");
                        // Sent with option 2 and group 1, the command goes out as 161 and is
                        // answered with 254.
                        send(31);
                        Ui.Get<TextBox>(f, "txtDTR").Text = "77";
                        // The DTR write gets no answer. The next step records its status before
                        // sending command 26, which reads the 77 back as "[77,4D]", decimal then
                        // hex.
                        Click(f, "btnDTR");
                    },
                    delegate { seen.Add(Regex.Replace(status.Text, "[0-9]+ms", "Nms")); send(26); } };
            });
            Assert.Equal(new[] {
                "True 16 99",
                "161 wT= Nms command finished and answer got data reponse data [254,FE]",
                "wT= Nms command finished and answer not available",
                "152 wT= Nms command finished and answer got data reponse data [77,4D]" }, seen);
        }

        [Fact]
        public void QueryWithoutOneAnswerFails()
        {
            Open(f => new Action[] { delegate
            {
                CIO io = Ui.Get<CIO>(f, "gIO");
                short level = -1, resp = 0, status = 0;
                long wT = 0;
                string desc = "";
                // No gear at 9; gears 0 and 1 answer differently after gear 1's max changes.
                seen.Add(DALIProtocol.DALI_GetMaxLevel(io, ref cmd, 19, ref level) + " " + level);
                // Byte 3 is gear 1. 129 addresses group 0, and 161 is DALI's query for the max
                // level. Gears 0 and 1 then answer 254 and 200, and the clash gives status 6.
                DALIProtocol.DALI_SetMaxLevel(io, ref cmd, 3, 200);
                DALIProtocol.DALI_SendRec(io, ref cmd, 129, 161, ref resp, ref status, ref wT, ref desc);
                seen.Add(status + " " + desc);
                // With gear 1 back at 254 both answers agree, and the group query returns 0 and
                // 254.
                DALIProtocol.DALI_SetMaxLevel(io, ref cmd, 3, 254);
                seen.Add(DALIProtocol.DALI_GetMaxLevel(io, ref cmd, 129, ref level) + " " + level);
            } });
            Assert.Equal(new[] { "15 -1", "6 command finished and invalid data in answer", "0 254" }, seen);
        }

        [Fact]
        public void ConfigurationIsWrittenAndTheEventLogSavedAndCleared()
        {
            // The file name carries today's date; deleting it first makes the line count checked
            // below belong to this run.
            string log = Document.logPath + "DALI-M_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
            if (File.Exists(log))
                File.Delete(log);
            Open(f =>
            {
                ListBox events = Ui.Get<ListBox>(f, "lstEvent");
                TabControl tabs = Ui.Get<TabControl>(f, "tabDALI");
                // The delay box sits inside the ioConfig control, not on the form itself.
                TextBox delay = Ui.Get<TextBox>(Ui.Get<Control>(f, "ioConfig"), "txtDelayTime");
                return new Action[] {
                    delegate
                    {
                        Ui.Get<CheckBox>(f, "ckLogOption").Checked = true;
                        delay.Text = "5";
                        Click(f, "btnSetting");
                        short ms = 0;
                        // Read back from the module rather than the box, so "5" proves the setting
                        // was written; the delay is then set back to 0.
                        Protocol.GetResponseDelayTime(Ui.Get<CIO>(f, "gIO"), ref cmd, ref ms);
                        seen.Add(ms.ToString());
                        delay.Text = "0";
                        Click(f, "btnSetting");
                    },
                    delegate
                    {
                        Ui.Tab(tabs, "Event Log");
                        // Logging is turned off before saving so no new entries arrive between the
                        // save and the count comparison.
                        Ui.Get<CheckBox>(f, "ckLogOption").Checked = false;
                        Click(f, "btnSaveEvent");
                        // True only when the file exists and has one line for each list entry, and
                        // there was at least one entry.
                        seen.Add((File.Exists(log) && File.ReadAllLines(log).Length == events.Items.Count && events.Items.Count > 0).ToString());
                        Click(f, "btnClear");
                        seen.Add(events.Items.Count.ToString());
                    } };
            }, "Debug=1");
            Assert.Equal(new[] { "5", "True", "0" }, seen);
        }
    }
}
