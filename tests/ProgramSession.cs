using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuadernoElettronico.Common;

namespace QuadernoElettronico.Tests
{
    /// <summary>
    /// One UI thread for every form of the test run. Mono's Windows Forms posts every
    /// SynchronizationContext callback to the first UI thread of the process, so a second UI
    /// thread would never receive the audio stand-ins' stopped events.
    /// </summary>
    internal static class UiThread
    {
        private static readonly Control _invoker = Start();

        private static Control Start()
        {
            Control invoker = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                invoker = new Control();
                invoker.CreateControl();
                ready.Set();
                Application.Run();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            AppDomain.CurrentDomain.DomainUnload += (s, e) =>
            {
                invoker.BeginInvoke(new Action(Application.ExitThread));
                thread.Join(5000);
            };
            return invoker;
        }

        public static void Do(Action action) => _invoker.Invoke(action);

        public static T Get<T>(Func<T> func) => (T)_invoker.Invoke(func);
    }

    /// <summary>
    /// The program as Program.Main joins it behind the licence check: AppGlobals built in a new
    /// working folder, a Licence object set by the test, tables populated, MainForm shown on the
    /// test run's UI thread. Steps run on that thread through Do/Get.
    /// </summary>
    internal sealed class ProgramSession : IDisposable
    {
        private readonly string _savedDirectory = Environment.CurrentDirectory;

        public string Dir { get; }
        public AppGlobals Globals { get; private set; }
        public MainForm Form { get; private set; }

        public static Licence NewLicence(int maxNotebooks = 10, int maxPages = 2, int maxNotes = 2, int maxSecs = 1)
        {
            return new Licence { MaxNotebooks = maxNotebooks, MaxPages = maxPages, MaxNotesPerPage = maxNotes,
                MaxRecordingSecs = maxSecs, Classe1 = true, Classe2 = true, Classe3 = true, Classe4 = true };
        }

        public static string NewWorkingDir()
        {
            string dir = Temp.NewDir();
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            File.Copy(Path.Combine(bin, "config.set"), Path.Combine(dir, "config.set"));
            Directory.CreateDirectory(Path.Combine(dir, "data"));
            foreach (string font in Directory.GetFiles(Path.Combine(bin, "data")))
                File.Copy(font, Path.Combine(dir, "data", Path.GetFileName(font)));
            Environment.SetEnvironmentVariable("QE_SPEECH_OUT_DIR", Path.Combine(dir, "speech"));
            Environment.SetEnvironmentVariable("QE_SPEAKER_WAV", Path.Combine(dir, "speaker.wav"));
            Environment.CurrentDirectory = dir;
            return dir;
        }

        public ProgramSession(Licence licence, string dir = null)
        {
            Dir = dir ?? NewWorkingDir();
            UiThread.Do(() =>
            {
                Globals = new AppGlobals(Dir);
                Globals.Licence = licence;
                Globals.PopulateTables();
                Form = new MainForm(Globals);
                Form.Show();
            });
        }

        public void Do(Action action) => Form.Invoke(action);

        public T Get<T>(Func<T> func) => (T)Form.Invoke(func);

        public bool Closed => Form.IsDisposed;

        public void WaitFor(Func<bool> condition, int timeoutMs = 15000) => Wait.For(condition, timeoutMs);

        /// <summary>The screen now shown in the working area.</summary>
        public Control Screen => Get(() => Form.Controls[0].Controls[0].Controls[0]);

        public List<T> All<T>(Func<T, bool> predicate = null) where T : Control
        {
            return Get(() => Descendants(Screen).OfType<T>().Where(c => predicate == null || predicate(c)).ToList());
        }

        public static IEnumerable<Control> Descendants(Control root)
        {
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        /// <summary>The button showing the given icon of AppIcons.</summary>
        public Button ButtonWith(Func<AppIcons, System.Drawing.Image> icon)
        {
            return All<Button>(b => b.Image == icon(Globals.AppIcons)).Single();
        }

        public void Click(Func<AppIcons, System.Drawing.Image> icon) => Click(ButtonWith(icon));

        public void Click(Button button) => Do(() => button.PerformClick());

        /// <summary>A click on a control that is not a button, as the user's click raises it.</summary>
        public void ClickControl(Control control) => Do(() => RaiseClick(control));

        /// <summary>Raises the control's Click as the user's click does; runs on the UI thread.</summary>
        public static void RaiseClick(Control control)
        {
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(control, new object[] { EventArgs.Empty });
        }

        public string[] Spoken()
        {
            string dir = Path.Combine(Dir, "speech");
            return Directory.Exists(dir)
                ? Directory.GetFiles(dir, "*.txt").OrderBy(f => f).Select(File.ReadAllText).ToArray()
                : new string[0];
        }

        public void Dispose()
        {
            try
            {
                if (!Closed)
                    Do(() => Form.Close());
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            WaitFor(() => Closed);
            Environment.CurrentDirectory = _savedDirectory;
        }
    }
}
