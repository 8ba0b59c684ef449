using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One UI thread with a running message loop, as the programs have; tests hand their UI work
    /// to it, and modal dialogs are answered from inside their own loop.
    /// </summary>
    static class Ui
    {
        /// <summary>The test folder, where SSAssistant.exe and its stand-ins are.</summary>
        public static readonly string Folder = System.IO.Path.GetDirectoryName(typeof(Ui).Assembly.Location);

        private static readonly Lazy<Control> marshal = new Lazy<Control>(() =>
        {
            var ready = new ManualResetEventSlim();
            Control created = null;
            var thread = new Thread(() =>
            {
                var control = new Control();
                IntPtr handle = control.Handle;
                created = control;
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            return created;
        });

        public static void Run(Action action) => marshal.Value.Invoke(action);

        public static T Run<T>(Func<T> func) => (T)marshal.Value.Invoke(func);

        /// <summary>
        /// Runs action on the UI thread while each other form that opens (a message box or a file
        /// dialog) is handed to answer; returns how many forms were answered.
        /// </summary>
        public static int Answering(Action<Form> answer, Action action)
        {
            return Run(() =>
            {
                var before = Application.OpenForms.Cast<Form>().ToList();
                int answered = 0;
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !before.Contains(f) && f.Visible);
                    if (dialog != null)
                    {
                        before.Add(dialog);
                        answered++;
                        answer(dialog);
                    }
                };
                timer.Start();
                try
                {
                    action();
                }
                finally
                {
                    timer.Dispose();
                }
                return answered;
            });
        }

        /// <summary>Clicks the dialog's button that gives result (Mono's message boxes name it only).</summary>
        public static void Press(Form dialog, DialogResult result)
        {
            dialog.Controls.OfType<Button>().First(b => b.DialogResult == result || b.Text == result.ToString()).PerformClick();
        }

        /// <summary>Types path into a file dialog's name box and accepts it; false when dialog is no file dialog.</summary>
        public static bool ChooseFile(Form dialog, string path)
        {
            var name = Descendants(dialog).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
            if (name == null)
            {
                return false;
            }
            name.Text = path;
            ((Button)dialog.AcceptButton).PerformClick();
            return true;
        }

        private static IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        /// <summary>Polls condition for up to the given seconds.</summary>
        public static bool WaitUntil(Func<bool> condition, int seconds = 15)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(100);
            }
            return true;
        }
    }
}
