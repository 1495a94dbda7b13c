using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace SDK.Tests
{
    /// <summary>
    /// Closes every modal window that opens while a test runs a form's handler (message boxes,
    /// sub-dialogs) and keeps their captions.
    /// </summary>
    internal sealed class DialogDismisser : IDisposable
    {
        private readonly Timer timer = new Timer { Interval = 100 };
        private readonly HashSet<Form> keep;
        internal readonly List<string> Captions = new List<string>();

        internal DialogDismisser(params Form[] keep)
        {
            this.keep = new HashSet<Form>(keep);
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(x => x.Visible && !this.keep.Contains(x)).ToList())
                {
                    Captions.Add(form.Text);
                    form.Close();
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }

        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Runs an event handler of a window as a click or tick would.
        /// </summary>
        internal static void Call(object owner, string handler)
        {
            Invoke(owner, handler, owner, EventArgs.Empty);
        }

        internal static object Invoke(object owner, string method, params object[] args)
        {
            return owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(owner, args);
        }
    }
}
