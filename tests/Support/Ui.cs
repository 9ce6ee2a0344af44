using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenvoTec.Tests
{
    /// <summary>
    /// Runs test bodies on an STA thread with WinForms, answers the modal boxes the dialogs open
    /// and reaches the dialogs' private members.
    /// </summary>
    public static class Ui
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly HashSet<Form> answered = new HashSet<Form>();
        private static readonly List<string> made = new List<string>();
        private static string nextBrowse;
        private static Thread watcher;

        /// <summary>
        /// Texts of the message boxes shown so far, in order.
        /// </summary>
        public static List<string> MessageBoxes { get; } = new List<string>();

        /// <summary>
        /// Runs body on a new STA thread, with a fresh LOCALAPPDATA, and rethrows its failure.
        /// </summary>
        public static void Run(Action body)
        {
            StartWatcher();
            lock (MessageBoxes)
            {
                MessageBoxes.Clear();
            }
            Environment.SetEnvironmentVariable("LOCALAPPDATA", TempDir());
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    body();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                finally
                {
                    // Boxes that workers show belong to their own threads and close themselves.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired).ToArray())
                    {
                        form.Dispose();
                    }
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();

            if (failure != null)
            {
                throw new Exception(failure.Message, failure);
            }
        }

        /// <summary>
        /// Pumps the message loop until condition holds.
        /// </summary>
        public static void WaitUntil(Func<bool> condition, int timeoutMs = 60000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);

            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("condition not met; message boxes: " + string.Join(" | ", MessageBoxes));
                }

                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Waits until a message box with text containing part has been answered.
        /// </summary>
        public static void WaitForMessage(string part, int timeoutMs = 60000)
        {
            WaitUntil(() => { lock (MessageBoxes) { return MessageBoxes.Any(m => m.Contains(part)); } }, timeoutMs);
        }

        public static void Click(Form form, string button)
        {
            Field<Button>(form, button).PerformClick();
        }

        public static T Field<T>(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return (T)field.GetValue(target);
                }

                PropertyInfo property = type.GetProperty(name, Any | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return (T)property.GetValue(target, null);
                }
            }

            throw new MissingMemberException(target.GetType().Name, name);
        }

        public static void SetField(object target, string name, object value)
        {
            FieldInfo field = target.GetType().GetField(name, Any);
            if (field != null)
            {
                field.SetValue(target, value);
            }
            else
            {
                target.GetType().GetProperty(name, Any).SetValue(target, value, null);
            }
        }

        /// <summary>
        /// Makes the next folder browser answer OK with path.
        /// </summary>
        public static void ChooseFolderOnNextBrowse(string path)
        {
            nextBrowse = path;
        }

        /// <summary>
        /// A new empty folder under the system's temporary folder, removed when the tests end.
        /// </summary>
        public static string TempDir()
        {
            string path = Path.Combine(Path.GetTempPath(), "zt-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(path);
            lock (made)
            {
                if (made.Count == 0)
                {
                    AppDomain.CurrentDomain.DomainUnload += (s, e) => made.ForEach(dir => { try { Directory.Delete(dir, true); } catch (Exception) { } });
                }
                made.Add(path);
            }
            return path;
        }

        private static void StartWatcher()
        {
            if (watcher != null)
            {
                return;
            }

            // Polls the open forms from its own thread, because a modal box blocks the thread
            // that shows it.
            watcher = new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(50);
                    try
                    {
                        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                        {
                            Answer(form);
                        }
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            });
            watcher.IsBackground = true;
            watcher.Start();
        }

        private static void Answer(Form form)
        {
            if (!form.Visible || !form.IsHandleCreated || answered.Contains(form))
            {
                return;
            }

            string type = form.GetType().FullName;

            if (type == "System.Windows.Forms.MessageBox+MessageBoxForm")
            {
                answered.Add(form);
                lock (MessageBoxes)
                {
                    MessageBoxes.Add(Field<string>(form, "msgbox_text"));
                }
                form.BeginInvoke(new MethodInvoker(form.Close));
            }
            else if (type == "System.Windows.Forms.CommonDialog+DialogForm" && nextBrowse != null)
            {
                answered.Add(form);
                object dialog = Field<object>(form, "owner");
                SetField(dialog, "selectedPath", nextBrowse);
                nextBrowse = null;
                form.BeginInvoke(new MethodInvoker(() => form.DialogResult = DialogResult.OK));
            }
        }
    }
}
