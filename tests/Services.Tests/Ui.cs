using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Services.Tests
{
    /// <summary>
    /// Acts as the user on modal windows: while action runs, a timer hands the first shown window
    /// that matches to respond.
    /// </summary>
    internal static class Ui
    {
        public static void WhenShown(Func<Form, bool> match, Action<Form> respond, Action action)
        {
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                    if (form == null) return;
                    timer.Stop();
                    respond(form);
                };
                timer.Start();
                action();
            }
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>The caption and text of a message box (Mono paints the text from a field).</summary>
        public static string MessageText(Form box)
        {
            var text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return box.Text + "\n" + (text == null ? null : text.GetValue(box));
        }

        /// <summary>Raises a protected On... event method of a control, as the user's input would.</summary>
        public static void Raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }
    }
}
