using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Runs a call that may show modal windows (message boxes) and answers each one, so the call
    /// does not block the test. Returns the captions of the windows it closed.
    /// </summary>
    static class ModalCloser
    {
        public static List<string> Run(Action action, DialogResult answer = DialogResult.OK)
        {
            return Run(action, f => f.DialogResult = answer);
        }

        /// <summary>
        /// Hands each modal window the call shows, once, to onForm, posted to the window's own
        /// message loop so that what onForm does may itself show and wait for other windows.
        /// </summary>
        public static List<string> Run(Action action, Action<Form> onForm)
        {
            var seen = new List<string>();
            var handled = new HashSet<Form>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                        if (handled.Add(f))
                        {
                            seen.Add(f.Text);
                            f.BeginInvoke((Action)(() => onForm(f)));
                        }
                };
                timer.Start();
                action();
            }
            return seen;
        }

        /// <summary>A message box is closed; any other window goes to onDialog.</summary>
        public static List<string> Run(Action action, Action<Form> onDialog, DialogResult messageAnswer)
        {
            return Run(action, f =>
            {
                if (f.GetType().Name == "MessageBoxForm") f.DialogResult = messageAnswer;
                else onDialog(f);
            });
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }
    }
}
