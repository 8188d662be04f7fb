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
    /// The program as Program.Main joins it behind the licence check: AppGlobals built in a new
    /// working folder, a Licence object set by the test, tables populated, MainForm run on its
    /// own UI thread. Steps run on that thread through Do/Get.
    /// </summary>
    internal sealed class ProgramSession : IDisposable
    {
        private readonly Thread _ui;
        private readonly string _savedDirectory = Environment.CurrentDirectory;
        private Exception _error;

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
            var shown = new ManualResetEventSlim();
            _ui = new Thread(() =>
            {
                try
                {
                    Globals = new AppGlobals(Dir);
                    Globals.Licence = licence;
                    Globals.PopulateTables();
                    Form = new MainForm(Globals);
                    Form.Shown += (s, e) => shown.Set();
                    Application.Run(Form);
                }
                catch (Exception e)
                {
                    _error = e;
                    shown.Set();
                }
            });
            _ui.SetApartmentState(ApartmentState.STA);
            _ui.Start();
            shown.Wait(60000);
            if (_error != null)
                throw new Exception("program failed", _error);
        }

        public void Do(Action action) => Form.Invoke(action);

        public T Get<T>(Func<T> func) => (T)Form.Invoke(func);

        public bool Closed => Form.IsDisposed || !_ui.IsAlive;

        public void WaitFor(Func<bool> condition, int timeoutMs = 15000)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.ElapsedMilliseconds > timeoutMs)
                    throw new TimeoutException("condition not met");
                Thread.Sleep(50);
            }
        }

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
        public void ClickControl(Control control)
        {
            Do(() => typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(control, new object[] { EventArgs.Empty }));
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
            _ui.Join(15000);
            Environment.CurrentDirectory = _savedDirectory;
        }
    }
}
