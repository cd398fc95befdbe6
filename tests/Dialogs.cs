using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Raylib.Tests
{
    /// <summary>
    /// Runs code that may show a modal message box and closes every form it opens, so no test
    /// waits on a dialog. Returns how many forms were closed.
    /// </summary>
    static class Dialogs
    {
        public static int CloseWhileRunning(Action action)
        {
            int closed = 0;
            using (Timer timer = new Timer())
            {
                timer.Interval = 100;
                timer.Tick += (s, e) =>
                {
                    List<Form> open = new List<Form>();
                    foreach (Form f in Application.OpenForms) open.Add(f);
                    foreach (Form f in open) { f.Close(); closed++; }
                };
                timer.Start();
                action();
                timer.Stop();
            }
            return closed;
        }
    }
}
