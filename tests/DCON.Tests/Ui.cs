using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LANNOTRA;

namespace DCON.Tests
{
    /// <summary>
    /// Drives the program's windows as a user would: toolbar clicks, dialogs answered while they
    /// are open, message boxes read and closed.
    /// </summary>
    public static class Ui
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, Any).GetValue(o);
        }

        /// <summary>
        /// A fresh program state: no event subscribers left by earlier windows, default search
        /// options and flags, and the option file holding the given lines.
        /// </summary>
        public static void Reset(params string[] optionLines)
        {
            foreach (FieldInfo f in typeof(EventCenter).GetFields(Any))
            {
                if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                    f.SetValue(null, null);
            }
            Utility.sOption = new SearchComportOption();
            Utility.Debug = false;
            Utility.LogProtocol = false;
            File.WriteAllLines(Path.Combine(Line.AppDir, "SearchOption.ini"), optionLines);
        }

        /// <summary>
        /// Raises the form's Activated event, which a window manager gives when the window gets
        /// the focus (the tests' virtual display has none).
        /// </summary>
        public static void Activate(Form form)
        {
            typeof(Form).GetMethod("OnActivated", Any).Invoke(form, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Shows the tab with the given text, as a click on it does.
        /// </summary>
        public static void Tab(TabControl tabs, string text)
        {
            foreach (TabPage p in tabs.TabPages)
            {
                if (p.Text == text)
                    tabs.SelectedTab = p;
            }
        }

        /// <summary>
        /// A mouse click on a control (a check box also changes its state, as a click does).
        /// </summary>
        public static void ClickOn(Control c)
        {
            c.GetType().GetMethod("OnClick", Any).Invoke(c, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Clicks the toolbar button with the given tag.
        /// </summary>
        public static void Click(ToolBar bar, string tag)
        {
            foreach (ToolBarButton b in bar.Buttons)
            {
                if ((string)b.Tag == tag)
                {
                    typeof(ToolBar).GetMethod("OnButtonClick", Any).Invoke(bar, new object[] { new ToolBarButtonClickEventArgs(b) });
                    return;
                }
            }
            throw new ArgumentException(tag);
        }

        /// <summary>
        /// Runs act once on the first shown form of type T (e.g. a dialog that a click opens),
        /// from inside that form's message loop.
        /// </summary>
        public static void When<T>(Action<T> act) where T : Form
        {
            When(f => f is T, f => act((T)f));
        }

        /// <summary>
        /// As When&lt;T&gt;; the timer returned stops the watch when disposed.
        /// </summary>
        public static Timer When(Func<Form, bool> match, Action<Form> act)
        {
            Timer t = new Timer();
            t.Interval = 50;
            t.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f.Visible && match(f))
                    {
                        t.Stop();
                        t.Dispose();
                        act(f);
                        return;
                    }
                }
            };
            t.Start();
            return t;
        }

        /// <summary>
        /// Runs the steps one after the other, pause ms apart, from the message loop that is
        /// running then (a module screen's polling loop, say), so the screen updates between them.
        /// With ready given, a step waits until ready has held on two ticks in a row.
        /// </summary>
        public static void Steps(int pause, Func<bool> ready, params Action[] steps)
        {
            int next = 0;
            bool wasReady = false;
            Timer t = new Timer();
            t.Interval = pause;
            t.Tick += delegate
            {
                if (next >= steps.Length)
                {
                    t.Stop();
                    t.Dispose();
                    return;
                }
                bool now = ready == null || ready();
                bool go = now && (ready == null || wasReady);
                wasReady = now;
                if (!go)
                    return;
                // A step that pumps messages (a screen's commands do) would run the next ones
                // inside it: the timer waits until it has returned.
                t.Stop();
                steps[next++]();
                wasReady = false;
                t.Start();
            };
            t.Start();
        }

        /// <summary>
        /// Searches with the given options, opens the module in the given row of the list and
        /// runs the steps on its screen while the screen polls (each once ready holds, when it is
        /// given), then leaves the screen.
        /// </summary>
        public static DCON_Utility.frmMain OpenModule(string[] options, int row, Func<Form, bool> isScreen, Func<Form, Action[]> steps, Func<Form, bool> ready = null)
        {
            Reset(options);
            DCON_Utility.frmMain main = new DCON_Utility.frmMain();
            main.Show();
            Click(Get<ToolBar>(main, "searchBar"), "startsearch");
            When(isScreen, f =>
            {
                List<Action> all = new List<Action>(steps(f));
                // A screen without an Exit button is closed from its title bar.
                all.Add(delegate
                {
                    if (f.GetType().GetField("btnExit", Any) != null)
                        Get<Button>(f, "btnExit").PerformClick();
                    else
                        f.Close();
                });
                Steps(300, ready == null ? null : (Func<bool>)(() => ready(f)), all.ToArray());
                Activate(f);
            });
            Get<ListView>(main, "lstV").Items[row].Selected = true;
            return main;
        }

        /// <summary>
        /// Closes the next message box and adds "caption: text" to shown.
        /// </summary>
        public static Timer OnMessageBox(List<string> shown)
        {
            return When(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                shown.Add(f.Text + ": " + Get<string>(f, "msgbox_text"));
                f.Close();
            });
        }
    }
}
