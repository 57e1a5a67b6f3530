using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The tests share serial ports, the registry and the user settings.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EPConsole.Tests
{
    /// <summary>
    /// One STA thread with a message loop for the whole run; every MainForm lives on it.
    /// </summary>
    static class Ui
    {
        static Control _marshal;

        static Ui()
        {
            // Under Mono the pool grows slowly; BackgroundWorker runs on it.
            ThreadPool.SetMinThreads(32, 32);
            // The thread must not touch this class's statics before the constructor ends.
            ManualResetEvent ready = new ManualResetEvent(false);
            Control c = null;
            Thread t = new Thread(() =>
            {
                c = new Control();
                c.CreateControl();
                ready.Set();
                Application.Run();
            });
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            ready.WaitOne();
            _marshal = c;
        }

        public static T Run<T>(Func<T> f) { return (T)_marshal.Invoke(f); }
        public static void Run(Action a) { _marshal.Invoke(a); }
        public static void Post(Action a) { _marshal.BeginInvoke(a); }

        /// <summary>Polls cond on the UI thread until it holds; fails after timeout.</summary>
        public static void WaitFor(Func<bool> cond, int timeoutMs, string what)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!Run(cond))
            {
                Assert.True(sw.ElapsedMilliseconds < timeoutMs, "timed out waiting for " + what);
                Thread.Sleep(50);
            }
        }
    }

    /// <summary>
    /// A MainForm shown on the UI thread, its private members reached by reflection.
    /// </summary>
    sealed class FormHost : IDisposable
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        public readonly MainForm Form;

        public FormHost()
        {
            Form = Ui.Run(() => { MainForm f = new MainForm(); f.Show(); return f; });
        }

        public object Get(string field) { return Ui.Run(() => typeof(MainForm).GetField(field, Any).GetValue(Form)); }
        public T Get<T>(string field) { return (T)Get(field); }
        public void Set(string field, object value) { Ui.Run(() => typeof(MainForm).GetField(field, Any).SetValue(Form, value)); }

        /// <summary>Calls a private method on the UI thread; handlers get (null, EventArgs.Empty).</summary>
        public object Call(string method, params object[] args)
        {
            MethodInfo m = typeof(MainForm).GetMethod(method, Any);
            if (args.Length == 0 && m.GetParameters().Length == 2)
                args = new object[] { null, EventArgs.Empty };
            return Ui.Run(() => m.Invoke(Form, args));
        }

        public string Status { get { return Ui.Run(() => ((ToolStripStatusLabel)typeof(MainForm).GetField("MessageStatusBar", Any).GetValue(Form)).Text); } }

        public bool Busy { get { return Ui.Run(() => ((System.ComponentModel.BackgroundWorker)typeof(MainForm).GetField("BackgroundWorker", Any).GetValue(Form)).IsBusy); } }

        /// <summary>Waits until the worker and anything RunWorkerCompleted chained have ended.</summary>
        public void WaitIdle(int timeoutMs)
        {
            Ui.WaitFor(() => !((System.ComponentModel.BackgroundWorker)typeof(MainForm).GetField("BackgroundWorker", Any).GetValue(Form)).IsBusy, timeoutMs, "the worker");
        }

        /// <summary>
        /// Runs a handler that shows the file dialog held in dialogField, and answers the dialog
        /// with path and filter index (1-based), as a user would.
        /// </summary>
        public void AnswerFileDialog(string handler, string dialogField, string path, int filterIndex)
        {
            FileDialog dlg = Get<FileDialog>(dialogField);
            MethodInfo m = typeof(MainForm).GetMethod(handler, Any);
            bool done = false;
            Ui.Post(() => { m.Invoke(Form, new object[] { null, EventArgs.Empty }); done = true; });
            FieldInfo formField = typeof(CommonDialog).GetField("form", Any);
            Ui.WaitFor(() => ((Form)formField.GetValue(dlg)).Visible, 10000, "the file dialog");
            Ui.Run(() =>
            {
                ((ComboBox)typeof(FileDialog).GetField("fileTypeComboBox", Any).GetValue(dlg)).SelectedIndex = filterIndex - 1;
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Any).GetValue(dlg)).Text = path;
                typeof(FileDialog).GetMethod("OnClickOpenSaveButton", Any).Invoke(dlg, new object[] { null, EventArgs.Empty });
            });
            Ui.WaitFor(() => done, 10000, "the handler");
        }

        public void Dispose()
        {
            if (Busy)
            {
                Set("_nextop", Get("_nextop").GetType().GetField("NONE").GetValue(null));
                Ui.Run(() => ((System.ComponentModel.BackgroundWorker)typeof(MainForm).GetField("BackgroundWorker", Any).GetValue(Form)).CancelAsync());
                WaitIdle(30000);
            }
            // Hidden, not destroyed: under Mono a new window may get a destroyed one's X id, and
            // the worker's Invoke calls then go astray.
            Ui.Run(() => Form.Hide());
        }
    }

    /// <summary>
    /// The serial programmer stand-in (stubs/SerialStandIn) in its own process, for one test.
    /// </summary>
    sealed class StandIn : IDisposable
    {
        public static readonly string Root = FindRoot();
        public readonly string Port;
        readonly Process _p;

        public StandIn(string port, string args)
        {
            Port = port;
            ProcessStartInfo psi = new ProcessStartInfo("mono", Path.Combine(Root, "stubs/SerialStandIn/bin/Debug/net48/SerialStandIn.exe") + " --port " + port + " " + args);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            // The tests hand the forms device changes themselves, so the stand-in announces elsewhere.
            psi.EnvironmentVariables["TMPDIR"] = Path.Combine(Path.GetTempPath(), "standins");
            _p = Process.Start(psi);
            _p.OutputDataReceived += (s, e) => { if (e.Data != null) File.AppendAllText(Path.Combine(Path.GetTempPath(), "standin.log"), DateTime.Now.ToString("HH:mm:ss.fff ") + port + " " + e.Data + "\n"); };
            _p.BeginOutputReadLine();
            Stopwatch sw = Stopwatch.StartNew();
            while (!File.Exists(port) && sw.ElapsedMilliseconds < 15000)
                Thread.Sleep(50);
            Assert.True(File.Exists(port), "stand-in did not make " + port);
        }

        [DllImport("libc")] static extern int readlink(string path, byte[] buf, int size);

        static string ReadLink(string path)
        {
            byte[] b = new byte[256];
            int n = readlink(path, b, b.Length);
            return n < 0 ? null : Encoding.ASCII.GetString(b, 0, n);
        }

        /// <summary>Whether this process still holds a descriptor on the pty that Port links to.</summary>
        public bool HeldOpen()
        {
            string pty = ReadLink(Port);
            return Array.Exists(Directory.GetFiles("/proc/self/fd"), f => ReadLink(f) == pty);
        }

        public void Dispose()
        {
            Process.Start("kill", "-TERM " + _p.Id).WaitForExit();
            if (!_p.WaitForExit(5000))
                _p.Kill();
            File.Delete(Port);
        }

        static string FindRoot()
        {
            string d = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(d, "EPConsole.slnx")))
                d = Path.GetDirectoryName(d.TrimEnd('/'));
            return d;
        }
    }
}
