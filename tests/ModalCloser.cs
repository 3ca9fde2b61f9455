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
            var seen = new List<string>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        seen.Add(f.Text);
                        f.DialogResult = answer;
                    }
                };
                timer.Start();
                action();
            }
            return seen;
        }
    }
}
