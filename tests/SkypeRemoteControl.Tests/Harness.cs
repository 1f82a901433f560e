using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The tests share the chat stand-in's console, the registry and port 8765.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SkypeRemoteControl.Tests
{
    static class Harness
    {
        public static bool WaitFor(Func<bool> condition, int timeoutMilliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMilliseconds)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }
    }

    /// <summary>
    /// The contact at the chat stand-in's console: what it types goes to standard input, and what
    /// the stand-in prints to standard output is kept.
    /// </summary>
    static class Chat
    {
        private static readonly BlockingCollection<string> mTyped = new BlockingCollection<string>();
        private static readonly StringWriter mPrinted = new StringWriter();
        // A synchronized writer takes its own lock, which reading takes too.
        private static readonly TextWriter mPrintedSynchronized = TextWriter.Synchronized(mPrinted);
        private static int mLastContact = 0;

        /// <summary>
        /// Called before the first form opens, as the chat stand-in reads the console from then on.
        /// </summary>
        public static void TakeTheConsole()
        {
            Console.SetIn(new TypedLines());
            Console.SetOut(mPrintedSynchronized);
        }

        /// <summary>
        /// Types the text as a new contact, and returns the reply printed to that contact, or
        /// null when none comes in time.
        /// </summary>
        public static string Ask(string text, int timeoutMilliseconds = 10000)
        {
            string marker = "To contact" + Interlocked.Increment(ref mLastContact) + ": ";
            mTyped.Add(marker.Substring(3) + text);

            string reply = null;
            Harness.WaitFor(() =>
            {
                string printed;
                lock (mPrintedSynchronized)
                {
                    printed = mPrinted.ToString();
                }
                int start = printed.IndexOf(marker);
                int end = start < 0 ? -1 : printed.IndexOf("\n\n", start);
                if (end >= 0)
                {
                    reply = printed.Substring(start + marker.Length, end - start - marker.Length);
                }
                return reply != null;
            }, timeoutMilliseconds);
            return reply;
        }

        private class TypedLines : TextReader
        {
            public override string ReadLine()
            {
                return mTyped.Take();
            }
        }
    }

    /// <summary>
    /// MainFrm opened as the program opens it, on one message-loop thread for all the tests, or on
    /// a thread of its own.
    /// </summary>
    public sealed class OpenForm : IDisposable
    {
        private static readonly Control mLoop;
        public readonly MainFrm Form;

        static OpenForm()
        {
            Chat.TakeTheConsole();
            mLoop = OnThreadOfItsOwn(() =>
            {
                Control loop = new Control();
                loop.CreateControl();
                return loop;
            }, loop => Application.Run());
        }

        public OpenForm()
        {
            Form = On(() =>
            {
                MainFrm form = new MainFrm();
                form.Show();
                return form;
            });
        }

        /// <summary>
        /// Opens the form as Program.Main does: Application.Run on a thread of its own, none of
        /// whose windows was shown before.
        /// </summary>
        public OpenForm(bool asProgramOpensIt)
        {
            Form = (MainFrm)OnThreadOfItsOwn(() => new MainFrm(), form => Application.Run((MainFrm)form));
        }

        private static Control OnThreadOfItsOwn(Func<Control> create, Action<Control> run)
        {
            Control control = null;
            ManualResetEvent created = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                control = create();
                created.Set();
                run(control);
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            created.WaitOne();
            return control;
        }

        public T On<T>(Func<T> action)
        {
            return (T)(Form ?? mLoop).Invoke(action);
        }

        public string Label(string name)
        {
            return On(() => Form.Controls[name].Text);
        }

        public void Click(string menuItem)
        {
            On(() =>
            {
                Form.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(item => item.Text == menuItem).PerformClick();
                return true;
            });
        }

        public void WaitUntilAttached()
        {
            Assert.True(Harness.WaitFor(() => Label("lblSkypeLibraryAttachState") == "Chat Client: Attached", 10000));
        }

        public void Dispose()
        {
            On(() =>
            {
                Form.Close();
                return true;
            });
        }
    }

    /// <summary>
    /// The WinLIRC stand-in, started from its output folder and stopped after.
    /// </summary>
    public sealed class WinLIRC : IDisposable
    {
        private readonly Process mProcess;
        private readonly StringBuilder mPrinted = new StringBuilder();

        public WinLIRC()
        {
            string path = typeof(WinLIRC).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "WinLIRCStandIn").Value;
            ProcessStartInfo startInfo = new ProcessStartInfo(path);
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            mProcess = Process.Start(startInfo);
            mProcess.OutputDataReceived += (sender, e) =>
            {
                lock (mPrinted)
                {
                    mPrinted.AppendLine(e.Data);
                }
            };
            mProcess.BeginOutputReadLine();
            Assert.True(Harness.WaitFor(() => Printed.Contains("listening"), 10000));
        }

        public string Printed
        {
            get
            {
                lock (mPrinted)
                {
                    return mPrinted.ToString();
                }
            }
        }

        public void Dispose()
        {
            mProcess.Kill();
            mProcess.WaitForExit();
        }
    }
}
