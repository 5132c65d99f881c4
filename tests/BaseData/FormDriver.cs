using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Plays the user at the modal windows a screen's handler opens (its dialogs, MessageBoxes, the file dialog):
    /// a WinForms timer on the test's UI thread hands each newly shown modal window, in order, to the next step.
    /// MessageBoxes are read into Messages and answered Yes / OK unless a step says otherwise. A step that throws
    /// closes its window; the exception is thrown again when the driver is disposed.
    /// Mono's own forms: MessageBox.MessageBoxForm (msgbox_text, msgbox_buttons), CommonDialog's form (owner).
    /// </summary>
    public sealed class FormDriver : IDisposable
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        readonly Timer timer = new Timer { Interval = 30 };
        readonly HashSet<Form> seen = new HashSet<Form>();
        readonly Queue<Action<Form>> steps = new Queue<Action<Form>>();
        public readonly List<string> Messages = new List<string>();
        public DialogResult Answer = DialogResult.Yes;
        Exception error;

        public FormDriver()
        {
            foreach (Form f in Application.OpenForms) seen.Add(f);
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!f.Visible || !f.Modal || !seen.Add(f)) continue;
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        Messages.Add((string)Get(f, "msgbox_text"));
                        bool yesNo = (MessageBoxButtons)Get(f, "msgbox_buttons") == MessageBoxButtons.YesNo;
                        f.BeginInvoke((Action)(() => f.DialogResult = yesNo ? Answer : DialogResult.OK));
                    }
                    else if (steps.Count > 0)
                    {
                        Action<Form> step = steps.Dequeue();
                        f.BeginInvoke((Action)(() =>
                        {
                            try { step(f); }
                            catch (Exception ex) { error = error ?? ex; f.Close(); }
                        }));
                    }
                }
            };
            timer.Start();
        }

        /// <summary>The next window (not a MessageBox) that opens is handed to step.</summary>
        public FormDriver Then(Action<Form> step) { steps.Enqueue(step); return this; }

        /// <summary>Chooses path in the file dialog that opens next and presses its Open button.</summary>
        public FormDriver OpenFile(string path)
        {
            return Then(f =>
            {
                object dialog = Get(f, "owner");
                ((ComboBox)Get(dialog, "fileNameComboBox")).Text = path;
                ((Button)Get(dialog, "openSaveButton")).PerformClick();
            });
        }

        public static object Get(object o, string field)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(field, Any);
                if (fi != null) return fi.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, field);
        }

        public static T Get<T>(object o, string field) { return (T)Get(o, field); }

        /// <summary>The values a grid (a form's field) shows in one column.</summary>
        public static List<string> Column(object form, string grid, string column)
        {
            return Get<DataGridView>(form, grid).Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[column].Value)).ToList();
        }

        /// <summary>Selects the one row of a grid whose column shows value, as a click on it does.</summary>
        public static void SelectRow(object form, string grid, string column, string value)
        {
            var dgv = Get<DataGridView>(form, grid);
            dgv.ClearSelection();
            dgv.Rows.Cast<DataGridViewRow>().Single(r => Convert.ToString(r.Cells[column].Value) == value).Selected = true;
        }

        /// <summary>Clicks a grid cell in its middle with the left mouse button, as a user ticks a check box cell.</summary>
        public static void ClickCell(DataGridView grid, int row, string column)
        {
            Rectangle r = grid.GetCellDisplayRectangle(grid.Columns[column].Index, row, false);
            var e = new MouseEventArgs(MouseButtons.Left, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0);
            foreach (string m in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" }) typeof(Control).GetMethod(m, Any).Invoke(grid, new object[] { e });
        }

        /// <summary>
        /// Opens the screen, runs body inside its message loop once shown, closes it; returns what body recorded
        /// </summary>
        public static Dictionary<string, string> Run(Form frm, Action<FormDriver, Dictionary<string, string>> body)
        {
            var r = new Dictionary<string, string>();
            using (var driver = new FormDriver())
            {
                frm.Shown += (s, e) => frm.BeginInvoke((Action)(() =>
                {
                    // lets the driver's timer see this screen first, so that the next window it hands on is the one body opens
                    for (int i = 0; i < 5; i++) { System.Threading.Thread.Sleep(40); Application.DoEvents(); }
                    try { body(driver, r); }
                    catch (Exception ex) { r["error"] = ex.ToString(); }
                    r["messages"] = string.Join("|", driver.Messages);
                    frm.Close();
                }));
                Application.Run(frm);
            }
            Xunit.Assert.False(r.ContainsKey("error"), r.ContainsKey("error") ? r["error"] : "");
            return r;
        }

        /// <summary>Runs a form's own event handler, e.g. Invoke(frm, "tsmSave_Click").</summary>
        public static void Invoke(object form, string handler)
        {
            for (Type t = form.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(handler, Any | BindingFlags.DeclaredOnly);
                if (m != null) { m.Invoke(form, new object[] { form, EventArgs.Empty }); return; }
            }
            throw new MissingMethodException(form.GetType().Name, handler);
        }

        public void Dispose()
        {
            timer.Dispose();
            if (error != null) throw new InvalidOperationException("a step failed", error);
        }
    }
}
