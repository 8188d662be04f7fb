/*
 * Starts the program and checks its first behaviour. StartTests run Program.Main by reflection on
 * a thread of their own and check that start shows DemoForm when the working folder has no licence
 * or a tampered one, that a licence with a later Date in the Downloads folder replaces the working
 * folder's licence, and that the tables are seeded up to the licence. MainWindowTests build a
 * ProgramSession and check the window's 16:10 shape, the licensed class buttons, reopening the
 * last class, F12, the credits and the exit question. Keys, typing and clicks go through the
 * xdotool command on the X display, after the pointer is moved over the target.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.Sqlite;
using QuadernoElettronico.Common;
using QuadernoElettronico.storage;
using QuadernoElettronico.ui;
using Xunit;

namespace QuadernoElettronico.Tests
{
    public class StartTests
    {
        /// <summary>Runs Program.Main as the user starts it and returns the form it shows.</summary>
        private static Form RunMain(out Thread thread)
        {
            // Program and its Main are not public, so Main is found by name through reflection on
            // the assembly that holds AppGlobals.
            MethodInfo main = typeof(AppGlobals).Assembly.GetType("QuadernoElettronico.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            // The empty call runs UiThread's static start, so the shared UI thread exists before
            // Main starts a UI thread of its own.
            UiThread.Do(() => { });
            // Main takes no arguments, so Invoke is given null for them.
            thread = new Thread(() => main.Invoke(null, null));
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Waits up to 60 s for any open form and takes the first as the one Main showed.
            Wait.For(() => Application.OpenForms.Count > 0, 60000);
            return Application.OpenForms.Cast<Form>().First();
        }

        private static void AssertStartShowsDemoForm(string dir)
        {
            Form form = RunMain(out Thread thread);
            try
            {
                Assert.IsType<DemoForm>(form);
                // The demo form's single text box is read on the form's own thread through Invoke.
                string shownId = (string)form.Invoke(new Func<string>(() =>
                    ProgramSession.Descendants(form).OfType<TextBox>().Single().Text));
                Assert.Equal(Licence.GetMachineId(), shownId);
            }
            finally
            {
                // Closing the form ends Main's message loop so its thread can be joined, for up to
                // 15 s.
                form.Invoke(new Action(form.Close));
                thread.Join(15000);
            }
            // Even with the demo form shown, start has created the database file in the working
            // folder.
            Assert.True(File.Exists(Path.Combine(dir, Constants.DB_FILENAME)));
        }

        [Fact]
        public void StartWithoutLicenceOpensDemoForm()
        {
            // NewWorkingDir changes the current directory, so the saved one is restored in
            // finally.
            string saved = Environment.CurrentDirectory;
            try
            {
                AssertStartShowsDemoForm(ProgramSession.NewWorkingDir());
            }
            finally
            {
                Environment.CurrentDirectory = saved;
            }
        }

        [Fact]
        public void StartWithTamperedLicenceOpensDemoForm()
        {
            string saved = Environment.CurrentDirectory;
            try
            {
                string dir = ProgramSession.NewWorkingDir();
                // A licence for this machine's id whose Signature is a byte array the test fills
                // itself; start must still show the demo form.
                var forged = new Licence { MaxNotebooks = 99, Classe1 = true, Date = DateTime.Now,
                    MachineId = Licence.GetMachineId(), Signature = new byte[64] };
                File.WriteAllText(Path.Combine(dir, Licence.LICENCE_FILENAME), forged.ToJson());
                AssertStartShowsDemoForm(dir);
            }
            finally
            {
                Environment.CurrentDirectory = saved;
            }
        }

        [Fact]
        public void NewerLicenceInDownloadsIsTakenAtStart()
        {
            string saved = Environment.CurrentDirectory;
            // The current user's Downloads folder through Syroot's KnownFolders; the file written
            // there lies outside the test folder, so finally deletes it.
            string downloaded = Path.Combine(Syroot.Windows.IO.KnownFolders.Downloads.ExpandedPath, Licence.LICENCE_FILENAME);
            try
            {
                string dir = ProgramSession.NewWorkingDir();
                // Two licences that differ in MaxPages and Date; the one in Downloads has the
                // later Date.
                File.WriteAllText(Path.Combine(dir, Licence.LICENCE_FILENAME),
                    new Licence { MaxPages = 1, Date = new DateTime(2025, 1, 1) }.ToJson());
                File.WriteAllText(downloaded, new Licence { MaxPages = 7, Date = new DateTime(2026, 1, 1) }.ToJson());

                // Building AppGlobals alone is enough for the licence to be picked up; no form is
                // shown.
                var globals = new AppGlobals(dir);

                Assert.Equal(7, globals.Licence.MaxPages);
                // The newer licence has also replaced the working folder's file, as GetLicence
                // reads back.
                Assert.Equal(7, Licence.GetLicence(Path.Combine(dir, Licence.LICENCE_FILENAME)).MaxPages);
            }
            finally
            {
                File.Delete(downloaded);
                Environment.CurrentDirectory = saved;
            }
        }

        [Fact]
        public void TablesAreSeededWithClassesAndDefaultNotebooksUpToTheLicence()
        {
            // With three notebooks allowed, each of the five classes gets exactly three default
            // notebooks and a valid signature.
            using (var session = new ProgramSession(ProgramSession.NewLicence(maxNotebooks: 3)))
            {
                var classes = session.Globals.Storage.GetClasses().ToList();
                Assert.Equal(5, classes.Count);
                Assert.All(classes, c => Assert.True(c.HasValidSignature()));
                Assert.All(classes, c => Assert.Equal(3, session.Globals.Storage.GetNotebooksFromClassId(c.Id).Count()));
                Assert.Equal("quaderno", session.Globals.AppOptions.AdminPassword);
            }
        }
    }

    public class MainWindowTests
    {
        /// <summary>
        /// A real key press on the X display, through xdotool. With no window manager the keys go
        /// to the window under the pointer, so the pointer is moved over the target first.
        /// </summary>
        internal static void Key(Control target, string key)
        {
            PointAt(target);
            Xdotool("key " + key);
        }

        /// <summary>Real typing on the X display, through xdotool, into the target window.</summary>
        internal static void Type(Control target, string text)
        {
            PointAt(target);
            Xdotool("type \"" + text + "\"");
        }

        /// <summary>Clicks the target with the pointer and waits until it has the focus.</summary>
        internal static void ClickToFocus(Control target)
        {
            PointAt(target);
            Xdotool("click 1");
            // Polls Focused on the UI thread until the click has given the target the focus.
            Wait.For(() => UiThread.Get(() => target.Focused));
        }

        internal static void Xdotool(string arguments)
        {
            // Blocks until xdotool exits, so the key or click has been issued before the caller
            // goes on.
            System.Diagnostics.Process.Start("xdotool", arguments).WaitForExit();
        }

        internal static void PointAt(Control target)
        {
            // Client area in screen coordinates, read on the UI thread; the pointer goes to its
            // centre, e.g. a 100 by 40 area at (200, 300) gives (250, 320).
            System.Drawing.Rectangle area = UiThread.Get(() => target.RectangleToScreen(target.ClientRectangle));
            ControlTests.MovePointer(new System.Drawing.Point(area.X + area.Width / 2, area.Y + area.Height / 2));
        }

        [Fact]
        public void MainWindowIs16By10AndOpensTheClassList()
        {
            using (var session = new ProgramSession(ProgramSession.NewLicence()))
            {
                System.Drawing.Size size = session.Globals.MainControlSize;
                // Width over height must be 1.6 to two decimals, as 1280 by 800 gives.
                Assert.Equal(1.6, (double)size.Width / size.Height, 2);
                Assert.IsType<ClassListControl>(session.Screen);
            }
        }

        [Fact]
        public void ClassListEnablesOnlyLicensedClassesAndOpensTheirNotebooks()
        {
            using (var session = new ProgramSession(ProgramSession.NewLicence()))
            {
                // Five class buttons; the default licence sets Classe1 to Classe4, so the fifth is
                // disabled.
                var buttons = session.All<Button>(b => b.Text.StartsWith("CLASSE"));
                Assert.Equal(5, buttons.Count);
                Assert.False(session.Get(() => buttons.Single(b => b.Text == Common.Constants.CLASSE_QUINTA).Enabled));

                session.Click(buttons.Single(b => b.Text == Common.Constants.CLASSE_SECONDA));
                Assert.IsType<NotebookListControl>(session.Screen);
            }
        }

        [Fact]
        public void LastClassVisitedIsReopenedAtTheNextStart()
        {
            string dir;
            using (var session = new ProgramSession(ProgramSession.NewLicence()))
            {
                dir = session.Dir;
                session.Click(session.All<Button>(b => b.Text == Common.Constants.CLASSE_TERZA).Single());
            }
            // The second session reuses the first one's folder, so it reads the stored last class
            // and opens straight at its notebook list.
            using (var session = new ProgramSession(ProgramSession.NewLicence(), dir))
            {
                Assert.IsType<NotebookListControl>(session.Screen);
                Assert.Contains(session.All<Label>(), l => l.Text == Common.Constants.CLASSE_TERZA);
            }
        }

        [Fact]
        public void F12ClosesTheMainWindow()
        {
            using (var session = new ProgramSession(ProgramSession.NewLicence()))
            {
                // The form is activated and Key moves the pointer over it, so the F12 press
                // reaches this window.
                session.Do(() => session.Form.Activate());
                Key(session.Form, "F12");
                session.WaitFor(() => session.Closed);
            }
        }

        [Fact]
        public void CreditsAndExitQuestion()
        {
            using (var session = new ProgramSession(ProgramSession.NewLicence()))
            {
                session.Click(a => a.Book);
                Assert.IsType<CreditsControl>(session.Screen);
                // Book opens the credits, which name NAudio; BookcaseSmall goes back to the class
                // list.
                Assert.Contains(session.All<Label>(), l => l.Text.Contains("NAudio"));
                session.Click(a => a.BookcaseSmall);
                Assert.IsType<ClassListControl>(session.Screen);

                session.Click(a => a.Exit);
                Assert.IsType<YesNoDialog>(session.Screen);
                // The exit question is also spoken: a speech file holds exactly EXIT_QUESTION.
                session.WaitFor(() => session.Spoken().Contains(Constants.EXIT_QUESTION));
                session.Click(session.All<Button>(b => b.Text == "Sì").Single());
                session.WaitFor(() => session.Closed);
            }
        }
    }
}
